// Placeholder for the outside namespace Assets.Scripts.Json: the scripts import it and use none of its members.
namespace Assets.Scripts.Json
{
}
