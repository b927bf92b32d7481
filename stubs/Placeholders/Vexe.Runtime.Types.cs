// Placeholder for the outside namespace Vexe.Runtime.Types: the scripts import it and use none of its members.
namespace Vexe.Runtime.Types
{
}
