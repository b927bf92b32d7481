// Placeholder for the outside namespace Core.Timer: the scripts import it and use none of its members.
namespace Core.Timer
{
}
