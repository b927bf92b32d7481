// Placeholder for the outside namespace MEC: the scripts import it and use none of its members.
namespace MEC
{
}
