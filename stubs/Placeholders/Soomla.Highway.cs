// Placeholder for the outside namespace Soomla.Highway: the scripts import it and use none of its members.
namespace Soomla.Highway
{
}
