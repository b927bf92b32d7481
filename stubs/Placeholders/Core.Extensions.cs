// Placeholder for the outside namespace Core.Extensions: the scripts import it and use none of its members.
namespace Core.Extensions
{
}
