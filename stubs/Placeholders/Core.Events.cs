// Placeholder for the outside namespace Core.Events: the scripts import it and use none of its members.
namespace Core.Events
{
}
