using System;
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

    // T3: the expiry check's date is scene data that is not here, so a test gives it one.
    [Fact]
    public void TheExpiryCheckQuitsTheApplicationPastItsDateOnly()
    {
        Player.StartFresh();
        DateTime tomorrow = DateTime.Now.AddDays(1), yesterday = DateTime.Now.AddDays(-1);
        NCProtector check = new GameObject("NCProtector").AddComponent<NCProtector>();
        check.year = tomorrow.Year; check.month = tomorrow.Month; check.day = tomorrow.Day;
        Driver.Step(1);
        Assert.False(Driver.QuitRequested);

        check = new GameObject("NCProtector").AddComponent<NCProtector>();
        check.year = yesterday.Year; check.month = yesterday.Month; check.day = yesterday.Day;
        Driver.Step(1);
        Assert.True(Driver.QuitRequested);
    }
}
