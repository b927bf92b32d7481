// Placeholder for the outside namespace Assets.Scripts.Game.Actors.StaticActor.Enemies.Config: the scripts import it and use none of its members.
namespace Assets.Scripts.Game.Actors.StaticActor.Enemies.Config
{
}
