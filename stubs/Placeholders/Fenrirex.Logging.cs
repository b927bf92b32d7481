// Placeholder for the outside namespace Fenrirex.Logging: the scripts import it and use none of its members.
namespace Fenrirex.Logging
{
}
