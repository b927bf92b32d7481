// Placeholder for the outside namespace Assets.Scripts.Networking: the scripts import it and use none of its members.
namespace Assets.Scripts.Networking
{
}
