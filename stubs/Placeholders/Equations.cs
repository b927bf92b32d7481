// Placeholder for the outside namespace Equations: the scripts import it and use none of its members.
namespace Equations
{
}
