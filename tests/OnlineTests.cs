/*
 * Exercises online features against the game's GameSparks server class, reached by reflection and
 * seeded with players. It covers leaderboard ranks after Facebook login, merging of device and
 * server progress, the daily login calendar, behaviour without a network and friends' avatars on
 * the stage map. WithSave starts a host on a new temp folder holding a given UserData.json. Saved
 * and Scores read that file back after the game writes it, Row builds the expected text of a
 * leaderboard row, and Active lists components of the top scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

public class OnlineTests
{
    const string Server = "GameSparks.GameSparksServer";

    /// <summary>
    /// Adds a server player with the given Facebook id, null for none, and returns it for dynamic
    /// use of its board, Set and Get.
    /// </summary>
    static dynamic Player(TestHost g, string fbId, string name) => g.Call(Server, "AddPlayer", fbId, name);
    static dynamic Field(TestHost g, object o, string f) => g.Call("Build", "Get", o, f);
    static string L(TestHost g, string key) => (string)g.Call("Localizes", "GetString", key);

    static TestHost WithSave(string userData, string server = null, string facebook = null)
    {
        // A new folder per host keeps tests from sharing saves.
        string dir = Path.Combine(Path.GetTempPath(), "kanji-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "UserData.json"), userData);
        return new TestHost(dataDir: dir, server: server, facebook: facebook);
    }

    static JsonElement Saved(TestHost g) => JsonDocument.Parse(File.ReadAllText(Path.Combine(g.dataDir, "UserData.json"))).RootElement;

    /// <summary>
    /// Lists a save table as sorted "key=value" pairs: {"5.3":1,"5.1":4} gives "5.1=4 5.3=1".
    /// </summary>
    static string Scores(TestHost g, string table) =>
        string.Join(" ", Saved(g).GetProperty(table).EnumerateObject().Select(p => p.Name + "=" + p.Value).OrderBy(s => s));

    /// <summary>
    /// Without fbId the row has no PlayerImage line, as for a player with no Facebook id.
    /// </summary>
    static string Row(int rank, string name, int score, string medal, string fbId = null) =>
        "PlayerName: " + name + "\n  Score: " + score + "\n  Rank: " + rank + (fbId == null ? "" : "\n  PlayerImage: picture " + fbId) + "\n  Medal: " + medal;

    // The active components of that type in the top scene.
    static IEnumerable<dynamic> Active(TestHost g, string type)
    {
        var stack = (IList)g.Call("Host", "SceneStack");
        var active = g.Type("Host").GetMethod("Active").MakeGenericMethod(g.Type(type));
        // The last entry of SceneStack is the top scene, passed to Host.Active<T> built for the
        // named type.
        return (IEnumerable<object>)active.Invoke(null, new[] { stack[stack.Count - 1] });
    }

    [Fact]
    public void FacebookLoginFromLeaderBoardShowsRankRowsAndFriends()
    {
        var game = WithSave("{\"meaningLastScores\":{\"5.1\":12}}");
        game.Run("wait 5", "back");
        // With the save's 12 on stage 5.1, the board holds 50, 30 and the local 12, which rank 1
        // to 3 as gold, silver and bronze once logged in.
        Player(game, null, "Stranger").board["SCORE_MEANING"] = 50L;
        Player(game, "20002", "Ann").board["SCORE_MEANING"] = 30L;
        string screen = game.Screen("popup LeaderBoard", "wait 1");
        Assert.Contains("LoginHelpText: " + L(game, "LOGIN_FACEBOOK_FOR_RANK"), screen);
        Assert.DoesNotContain("RankLabel", screen);
        Assert.Contains("FbName: YOU", screen);

        screen = game.Screen("tap FbLogin", "wait 1");
        Assert.Contains("RankLabel: " + L(game, "YOUR_RANK") + "\n  [ ] FriendToggle\n  Rank: 3\n  Medal: bronze\n", screen);
        Assert.Contains(Row(1, "Stranger", 50, "gold") + "\n  " + Row(2, "Ann", 30, "silver", "20002") + "\n  " + Row(3, "Local Player", 12, "bronze", "10001"), screen);
        Assert.Contains("CurrentScore: 12", screen);
        Assert.Contains("FbName: Local Player", screen);
        Assert.DoesNotContain("[FbLogin]", screen);
        string today = DateTime.Now.ToString("yyyyMMdd");
        // Pictures are cached under the Facebook id, the size and today's date.
        Assert.True(File.Exists(Path.Combine(game.dataDir, "cache", "10001_148x148_" + today + ".jpg")));
        Assert.True(File.Exists(Path.Combine(game.dataDir, "cache", "20002_50x50_" + today + ".jpg")));

        screen = game.Screen("tap FriendToggle", "wait 1");
        // Friends only drops Stranger, so Ann moves to first and the local player to second.
        Assert.Contains("[x] FriendToggle\n  Rank: 2\n  Medal: silver\n", screen);
        Assert.Contains(Row(1, "Ann", 30, "gold", "20002") + "\n  " + Row(2, "Local Player", 12, "silver", "10001"), screen);
        Assert.DoesNotContain("Stranger", screen);

        // After a restart the login and the progress are kept.
        var again = game.Restart();
        screen = again.Screen("wait 5", "back", "popup LeaderBoard", "wait 1");
        Assert.Contains("FbName: Local Player", screen);
        Assert.Contains("RankLabel", screen);
        Assert.Contains("CurrentScore: 12", screen);

        // No entry on the board: no rank.
        ((dynamic)((IList)again.Get(Server, "players"))[0]).board.Clear();
        Assert.Contains("\n  Rank: -\n", again.Screen("back", "popup LeaderBoard", "wait 1"));
    }

    [Fact]
    public void LoginMergesDeviceProgressAndFacebookSwitchOverwritesIt()
    {
        var game = WithSave("{\"writingScores\":{\"5.1\":3,\"5.3\":1},\"writingLastScores\":{\"5.1\":20},\"writingChallengeScore\":7}");
        dynamic mine = Player(game, null, "Unknown");
        File.WriteAllText(Path.Combine(game.dataDir, "device_id.txt"), mine.deviceId = "phone-1");
        mine.Set("score.writing.5.1", 4L);
        mine.Set("score.writing.5.2", 2L);
        mine.Set("score.challenge.writing", 5L);
        ((dynamic)game.Get("GameSparks.GameSparksCatalogue", "metaCollections"))["football_trigger"][0]["football_mode"] = true;
        // The device has 5.1=3 and 5.3=1, while the server player linked through the device id in
        // device_id.txt has 5.1=4, 5.2=2 and challenge 5. The merge keeps the higher score per
        // key, so the save ends with 5.1=4, 5.2=2, 5.3=1 and challenge 7. The server gains 5.3,
        // the last score 20 and challenge 7.
        game.Run("wait 5");
        Assert.Equal("5.1=4 5.2=2 5.3=1", Scores(game, "writingScores"));
        Assert.Equal(7, Saved(game).GetProperty("writingChallengeScore").GetInt32());
        Assert.Equal(4L, (long)mine.Get("score.writing.5.1"));
        Assert.Equal(1L, (long)mine.Get("score.writing.5.3"));
        Assert.Equal(20L, (long)mine.Get("last_score.writing.5.1"));
        Assert.Equal(7L, (long)mine.Get("score.challenge.writing"));
        Assert.True((bool)game.Get("GameController", "footballMode"));

        // A Facebook login that belongs to another player: the server's progress replaces ours.
        dynamic other = Player(game, "10001", "Me elsewhere");
        other.Set("score.writing.5.1", 1L);
        other.Set("last_score.writing.5.1", 9L);
        game.Run("back", "popup LeaderBoard", "tap FbLogin", "wait 1");
        Assert.Equal("5.1=1", Scores(game, "writingScores"));
        Assert.Equal("5.1=9", Scores(game, "writingLastScores"));
        // Nothing from this device is pushed to the other player, so 5.3 stays unset there.
        Assert.Null(other.Get("score.writing.5.3"));
    }

    [Fact]
    public void DailyCalendarShowsOnceADayAndAgainOnResumeNextDay()
    {
        var game = new TestHost();
        var shift = game.Type(Server).GetField("clockShift");
        // clockShift moves the server's clock, here to noon UTC on the tenth of a month, so day 10
        // is checked on a 30-day calendar.
        shift.SetValue(null, new DateTime(2030, 3, 10, 12, 0, 0, DateTimeKind.Utc) - DateTime.UtcNow);
        string day = L(game, "DAY");
        string screen = game.Screen("wait 5");
        Assert.Contains("--- DailyLogin", screen);
        Assert.Equal(30, screen.Split('\n').Count(l => l.StartsWith("  Day: ")));
        Assert.Contains("Day: " + string.Format(day, 10) + "\n  Check: ✓", screen);
        Assert.DoesNotContain("Day: " + string.Format(day, 9) + "\n  Check", screen);
        // Days before the tenth are dimmed to alpha 0.5, and the rest stay at 1.
        Assert.Equal(Enumerable.Range(1, 30).Select(d => d < 10 ? 0.5f : 1f), Active(game, "UnityEngine.CanvasGroup").Select(c => (float)c.alpha));

        // A pause and resume on the same day brings no calendar.
        Assert.DoesNotContain("DailyLogin", game.Screen("back", "pause", "resume", "wait 1"));

        // Two days later a resume shows the calendar again: day 12 is checked, while day 11,
        // missed, stays unchecked and dimmed.
        shift.SetValue(null, new DateTime(2030, 3, 12, 12, 0, 0, DateTimeKind.Utc) - DateTime.UtcNow);
        screen = game.Screen("pause", "resume", "wait 1");
        Assert.Contains("Day: " + string.Format(day, 10) + "\n  Check: ✓", screen);
        Assert.DoesNotContain("Day: " + string.Format(day, 11) + "\n  Check", screen);
        Assert.Contains("Day: " + string.Format(day, 12) + "\n  Check: ✓", screen);
        Assert.Equal(Enumerable.Range(1, 30).Select(d => d < 10 || d == 11 ? 0.5f : 1f), Active(game, "UnityEngine.CanvasGroup").Select(c => (float)c.alpha));
    }

    [Fact]
    public void WithoutNetworkNoLoadingStaysAndFacebookLoginAsksForTheInternet()
    {
        var game = new TestHost(offline: true);
        string screen = game.Screen("wait 20");
        // Offline, Top is reached within 20 seconds with no loading popup left, and Facebook login
        // then asks for a connection.
        Assert.StartsWith("Scenes: Top", screen);
        Assert.DoesNotContain("Loading", screen);
        screen = game.Screen("back", "popup LeaderBoard", "tap FbLogin");
        Assert.Contains("Scenes: Top > LeaderBoard (popup) > Popup (popup)", screen);
        Assert.Contains("Text: " + L(game, "INTERNET_REQUIRED_TO_CONNECT_FB"), screen);
    }

    [Fact]
    public void ServerKeepsPlayersAcrossStartsAndAFriendOnAnotherDeviceShowsOnTheMap()
    {
        string[] login = { "tap MeaningTrain", "wait 1", "tap Ranking", "wait 1", "tap FbLogin", "wait 1", "back", "wait 1" };
        var me = WithSave("{\"meaningScores\":{\"5.1\":4,\"5.2\":3}}");
        me.AtTop().Run(login);
        // Ann logs in on a second device with her own Facebook id and plays stage 1 of the meaning
        // map.
        var ann = me.Device("20002:Ann").AtTop();
        ann.Run(login);
        ann.Run("tap Stage1", "tap Play", "wait 1.5");
        GamesTests.Answers(ann, true, true, true, true, true);

        // The same day: no calendar; my picture comes from the cache, Ann's from the server.
        var again = me.Restart();
        Assert.StartsWith("Scenes: Top\n", again.Screen("wait 5"));
        string screen = again.Screen("tap MeaningTrain", "wait 1");
        Assert.Contains("StageText: 1\n  Avatar: picture 20002\n", screen);
        // Ann's avatar shows on stage 1, where she played, and mine on stage 2, the last in my
        // save.
        Assert.Contains("StageText: 2\n  Avatar: picture 10001\n", screen);
    }

    [Fact]
    public void MapShowsMyAvatarOnMyLastStageAndFriendsOnTheirs()
    {
        var game = WithSave("{\"writingScores\":{\"5.1\":4,\"5.2\":3}}");
        game.AtTop();
        // Friends' last scores are on stages 4.4, 5.2 and 5.1, and my save reaches 5.2.
        Player(game, "20002", "Ann").Set("last_score.writing.4.4", 7L);
        Player(game, "20003", "Bob").Set("last_score.writing.5.2", 9L);
        Player(game, "20004", "Cy").Set("last_score.writing.5.1", 2L);
        Assert.Contains("TitleText: " + L(game, "LEADERBOARD_WRITING_TITLE"), game.Screen("tap WritingTrain", "wait 1", "tap Ranking"));
        game.Run("tap FbLogin", "wait 1", "back", "wait 1");
        string avatars = string.Join(" ", Active(game, "MapStage").Where(s => Field(game, s, "m_Avatar").gameObject.activeSelf).Select(s => Field(game, s, "m_StagePath")));
        Assert.Equal("5.1 5.2 4.4", avatars);
    }
}
