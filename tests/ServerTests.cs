/*
 * Calls the game's services directly and records each callback's result in a local variable,
 * stepping frames so that requests finish. A Server in a using block makes the backend reachable,
 * and calls made after it is disposed show how the services behave offline.
 */
extern alias backend;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Server = backend::Server;

// The game's server calls (BackendService, HttpService, UserService, HighScoreService, CardsService) against the
// server stand-in on localhost:8888.
public class ServerTests
{
    static KeyValuePair<int, BackendService.ErrorType> Register(string name)
    {
        // The starting pair is one that no test expects, so a callback that never runs fails the
        // assertion instead of passing unnoticed.
        var answer = new KeyValuePair<int, BackendService.ErrorType>(0, BackendService.ErrorType.ServerError);
        UserService.Instance.SaveUserInfo(name, UserInfo.LoginMode.Manual, name, (id, error) => answer = new KeyValuePair<int, BackendService.ErrorType>(id, error));
        Driver.Step(200);
        return answer;
    }

    static List<ScoreData> Scores(string mode, int page)
    {
        // The list stays null if the callback never runs.
        List<ScoreData> scores = null;
        HighScoreService.Instance.GetHighScore(mode, page, (ok, list) => scores = list);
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
            // Registering a taken name answers with ID -1 and UserExists.
            Assert.Equal(new KeyValuePair<int, BackendService.ErrorType>(-1, BackendService.ErrorType.UserExists), Register("bob"));
        }
        // With no server, registration still calls back, with -1 and Unknown.
        Assert.Equal(new KeyValuePair<int, BackendService.ErrorType>(-1, BackendService.ErrorType.Unknown), Register("eve"));
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void AnAddedScoreComesBackInTheHighScoresAndNoServerGivesAnEmptyList()
    {
        Player.StartFresh();
        using (new Server())
        {
            int bob = Register("bob").Key;
            bool sent = false;
            HighScoreService.Instance.AddScore(bob, 300, ok => sent = ok);
            // Two frames are enough for the send to report success.
            Driver.Step(2);
            Assert.True(sent);
            // Single() also checks that the fresh server holds exactly one daily row.
            ScoreData score = Scores("daily", 1).Single();
            Assert.Equal(new object[] { "bob", 300, bob }, new object[] { score.Alias, score.Points, score.UserID });
        }
        // With the server gone, the high scores come back as an empty list, not null.
        Assert.Empty(Scores("general", 1));
        List<ScoreData> friends = null;
        HighScoreService.Instance.GetFriendsHighScore("bob", UserInfo.LoginMode.Manual, new UnityEngine.SocialPlatforms.IUserProfile[0], "general", 1, (ok, list) => friends = list);
        Driver.Step(200);
        Assert.Empty(friends);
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
            // The file must not contain the card ID in plain text, because it is written
            // encrypted.
            Assert.DoesNotContain("c01", File.ReadAllText(file));

            Player.Restart();
            CardsService.Init(bob, false);
            CardsService.Instance.CardFound("c02");
            // After the restart, c01 keeps both finds and c02 has one, in the order of the four
            // cards.
            Assert.Equal(new[] { 2, 1, 0, 0 }, CardsService.Instance.GetMyCards().Select(c => c.FoundCount));

            // With the local file deleted, the counts after Sync can only come from the server,
            // which must hold both c01 finds and the c02 find.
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
        // Restart clears the in-memory list, so these scores are read back from disk, in the order
        // they were added.
        Assert.Equal(new[] { 300, 500 }, HighScoreService.Instance.GetLocalHighScores());
    }
}
