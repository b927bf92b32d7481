// Placeholder for the outside namespace Equationator.Data: the scripts import it and use none of its members.
namespace Equationator.Data
{
}
