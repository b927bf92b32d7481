extern alias backend;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;
using Server = backend::Server;

// The game's server calls (BackendService, HttpService, UserService, HighScoreService, CardsService) against the
// server stand-in on localhost:8888.
public class ServerTests
{
    static KeyValuePair<int, BackendService.ErrorType> Register(string name)
    {
        var answer = new KeyValuePair<int, BackendService.ErrorType>(0, BackendService.ErrorType.ServerError);
        UserService.Instance.SaveUserInfo(name, UserInfo.LoginMode.Manual, name, (id, error) => answer = new KeyValuePair<int, BackendService.ErrorType>(id, error));
        Driver.Step(200);
        return answer;
    }

    static List<ScoreData> Scores(string mode, int page, UserInfo friendsOf = null)
    {
        List<ScoreData> scores = null;
        if (friendsOf == null) HighScoreService.Instance.GetHighScore(mode, page, (ok, list) => scores = list);
        else HighScoreService.Instance.GetFriendsHighScore(friendsOf.UserName, friendsOf.Mode, new IUserProfile[0], mode, page, (ok, list) => scores = list);
        Driver.Step(200);
        return scores;
    }

    [Fact]
    public void ANewNameGetsAUserIDATakenNameTheExistsErrorAndNoServerAnUnknownError()
    {
        Player.StartFresh();
        using (new Server())
        {
            var bob = Register("bob");
            Assert.Equal(BackendService.ErrorType.OK, bob.Value);
            Assert.True(bob.Key > 0);
            Assert.NotEqual(bob.Key, Register("amy").Key);
            Assert.Equal(new KeyValuePair<int, BackendService.ErrorType>(-1, BackendService.ErrorType.UserExists), Register("bob"));
        }
        Assert.Equal(new KeyValuePair<int, BackendService.ErrorType>(-1, BackendService.ErrorType.Unknown), Register("eve"));
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void AddedScoresComeBackByPagesBestFirstAndTheFriendsPageKeepsOnlyFriends()
    {
        Player.StartFresh();
        using (new Server())
        {
            int bob = Register("bob").Key, amy = Register("amy").Key;
            bool sent = false;
            HighScoreService.Instance.AddScore(bob, 300, ok => sent = ok);
            HighScoreService.Instance.AddScore(amy, 900, ok => { });
            HighScoreService.Instance.AddScore(bob, 500, ok => { });
            Driver.Step(2);
            Assert.True(sent);
            Assert.Equal(new[] { "amy:900", "bob:500" }, Scores("daily", 1).Select(s => s.Alias + ":" + s.Points));
            Assert.Equal(bob, Scores("general", 1)[1].UserID);
            Assert.Empty(Scores("general", 2));
            Assert.Equal(new[] { "bob:500" }, Scores("general", 1, new UserInfo(bob, "bob", UserInfo.LoginMode.Manual, "bob", true)).Select(s => s.Alias + ":" + s.Points));
        }
        Assert.Empty(Scores("general", 1));
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void FoundCardsAreSavedEncryptedKeptOverARestartAndSyncedWithTheHigherCountPerCard()
    {
        Player.StartFresh();
        using (new Server())
        {
            UserInfo bob = new UserInfo(Register("bob").Key, "bob", UserInfo.LoginMode.Manual, "bob", true);
            Player.Restart();
            CardsService.Init(bob, false);
            CardsService.Instance.CardFound("c01");
            CardsService.Instance.CardFound("c01");
            Driver.Step(2);
            string file = Path.Combine(Player.Folder, "playerCards_" + bob.UserID + ".txt");
            Assert.DoesNotContain("c01", File.ReadAllText(file));

            Player.Restart();
            CardsService.Init(bob, false);
            CardsService.Instance.CardFound("c02");
            Assert.Equal(new[] { 2, 1, 0, 0 }, CardsService.Instance.GetMyCards().Select(c => c.FoundCount));

            File.Delete(file);
            Player.Restart();
            CardsService.Init(bob, false);
            bool synced = false;
            CardsService.Instance.Sync(ok => synced = ok);
            Driver.Step(2);
            Assert.True(synced);
            Assert.Equal(new[] { 2, 1, 0, 0 }, CardsService.Instance.GetMyCards().Select(c => c.FoundCount));
        }
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void TheLocalHighScoresAreWrittenAndReadBackAfterARestart()
    {
        Player.StartFresh();
        HighScoreService.Instance.AddLocalScore(300);
        HighScoreService.Instance.AddLocalScore(500);
        Player.Restart();
        Assert.Equal(new[] { 300, 500 }, HighScoreService.Instance.GetLocalHighScores());
    }
}
