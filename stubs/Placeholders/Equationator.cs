// Placeholder for the outside namespace Equationator: the scripts import it and use none of its members.
namespace Equationator
{
}
