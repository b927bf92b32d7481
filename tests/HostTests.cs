using UnityEngine;
using Xunit;

// The start as a player uses it: the host's scenes, loaded and run by the driver, with clicks as the host passes them.
public class HostTests
{
    [Fact]
    public void TheMenuStartsANormalRunAndTheGameSceneRunsWithNoExceptionFromTheGamesCode()
    {
        Player.StartFresh();
        Driver.Step(300);
        Program.Click("MenuScreenController.StartGameNormal", null);
        Driver.Step(1800);

        Assert.Equal(1, Driver.LoadedScene);
        Assert.Equal(GameMode.Normal, ApplicationModel.CurrentGameMode);
        Assert.NotEmpty(GameController.Instance.AliveEnemies);
        Assert.Empty(Driver.Exceptions);
    }
}
