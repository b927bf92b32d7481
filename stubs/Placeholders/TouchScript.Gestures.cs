// Placeholder for the outside namespace TouchScript.Gestures: the scripts import it and use none of its members.
namespace TouchScript.Gestures
{
}
