// Placeholder for the outside namespace Holoville.HOTween: the scripts import it and use none of its members.
namespace Holoville.HOTween
{
}
