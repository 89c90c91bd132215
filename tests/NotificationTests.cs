/*
 * Checks, through a TestHost, the reminders scheduled when the app pauses and dropped when it
 * resumes, the first-start notification prompt and its messaging token, and the analytics events
 * for mode, first button, first stroke and missed kanji. It also runs the SDK test scripts. L
 * fetches localized text from the game so expected strings follow its language, and Trace turns a
 * screen's stroke line into a draw command.
 */
using System;
using System.Linq;
using Xunit;

public class NotificationTests
{
    static string L(TestHost game, string key) => (string)game.Call("Localizes", "GetString", key);

    // Traces the stroke whose start node shows (the only one in Learn), as the screen gives its points.
    static string Trace(string screen)
    {
        // Takes the last "  Kanji " line ending in " (start)", or the last Kanji line of all when
        // the screen marks no start, then keeps what follows ": ". So "  Kanji 一 stroke 1: 215,562
        // 425,574 (start)" gives "draw 215,562 425,574". Last throws when no Kanji line is shown.
        string line = screen.Split('\n').Last(l => l.StartsWith("  Kanji ") && (l.EndsWith(" (start)") || !screen.Contains("(start)")));
        return "draw " + line.Substring(line.IndexOf(':') + 2).Replace(" (start)", "");
    }

    [Fact]
    public void RemindersScheduledOncePerPauseAndCancelledOnResume()
    {
        var game = new TestHost();
        game.Run("wait 5");
        string[] texts = { L(game, "NOTI_1"), L(game, "NOTI_2"), L(game, "NOTI_3") };
        // Two pauses in a row yield only nine reminder lines, so the second pause schedules
        // nothing more.
        string[] lines = game.Run("pause", "pause").Split('\n').Where(l => l.StartsWith("[Notification]")).ToArray();
        double[] days = { 0.5, 1, 2, 5, 9, 14, 20, 27, 35 };
        Assert.Equal(9, lines.Length);
        for (int i = 0; i < 9; i++)
        {
            // Reminder ids count up by one, and each delay is days times 86400 seconds, so the
            // first reads "after 43200s". The title is the game name and the body is one of three
            // texts.
            string head = "[Notification] scheduled " + (19881001 + i) + " after " + days[i] * 86400 + "s: " + L(game, "GAME_NAME") + " / ";
            Assert.StartsWith(head, lines[i]);
            Assert.Contains(lines[i].Substring(head.Length), texts);
        }
        string resumed = game.Run("resume");
        Assert.Contains("[Notification] cleared", resumed);
        // Resume cancels each id, and the next pause schedules from the first id again.
        for (int i = 0; i < 9; i++) Assert.Contains("[Notification] cancelled " + (19881001 + i) + "\n", resumed);
        Assert.Contains("[Notification] scheduled 19881001 ", game.Run("pause"));
    }

    [Fact]
    public void FirstStartAsksForNotificationsOnceAndOkHandsAToken()
    {
        var game = new TestHost();
        string question = "Text: " + L(game, "YOU_SHOULD_ACCEPT_NOTIFICATION");
        string first = game.Run("wait 5");
        Assert.Contains(question, first);
        Assert.DoesNotContain("[Messaging]", first);
        // No token is logged until the prompt is accepted with Ok, and after a restart the
        // question is not asked again.
        Assert.Matches(@"\[Messaging\] token \S+", game.Run("back", "tap Ok", "wait 1"));
        Assert.DoesNotContain(question, game.Screen());
        Assert.DoesNotContain(question, game.Restart().Screen("wait 5"));
    }

    [Fact]
    public void ModeAndFirstButtonLoggedOnTap()
    {
        var game = new TestHost();
        string first = game.Run("wait 5", "back", "tap Ok", "tap WritingTrain");
        Assert.Contains("[Analytics] GameMode WritingMap=1", first);
        Assert.Contains("[Analytics] FirstButton WritingMap=1", first);
        // After a restart the mode is still logged, but the first-button event is not.
        string again = game.Restart().AtTop().Run("tap MeaningChallenge");
        Assert.Contains("[Analytics] GameMode MeaningChallenge=1", again);
        Assert.DoesNotContain("FirstButton", again);
    }

    [Fact]
    public void WritingGameLogsTheFirstStrokeOnceAndEachMissedKanji()
    {
        var game = new TestHost();
        string screen = game.Screen("wait 5", "back", "tap Ok", "tap WritingChallenge", "wait 2");
        // Adding 8 skips "  Kanji " to the one-character kanji.
        string kanji = screen.Substring(screen.IndexOf("  Kanji ") + 8, 1);
        Assert.Contains("[Analytics] FirstStrokeDone Play=1", game.Run(Trace(screen)));
        string rest = "";
        while ((screen = game.Screen()).Contains(" (start)") && screen.Contains("Kanji " + kanji)) rest += game.Run(Trace(screen));
        Assert.DoesNotContain("FirstStrokeDone", rest);
        Assert.DoesNotContain("WrongKanji", rest);
        screen = game.Screen("wait 2");
        kanji = screen.Substring(screen.IndexOf("  Kanji ") + 8, 1);
        object data = ((Array)game.Get("Kanjis", "rawData")).Cast<object>().First(d => (string)d.GetType().GetField("kanji").GetValue(d) == kanji);
        // Ten idle seconds lose the next kanji, which is logged with the index field of its entry
        // in Kanjis.rawData.
        Assert.Contains("[Analytics] WrongKanji " + data.GetType().GetField("index").GetValue(data) + "=1", game.Run("wait 10"));
    }

    [Fact]
    public void LearnLogsTheFirstStrokeOncePerInstall()
    {
        string[] learn = { "tap WritingTrain", "wait 1", "tap Stage1", "tap Learn", "wait 2" };
        var game = new TestHost();
        game.Run("wait 5", "back", "tap Ok");
        Assert.Contains("[Analytics] FirstStrokeDone Learn=1", game.Run(Trace(game.Screen(learn))));
        game = game.Restart().AtTop();
        // After a restart, Learn's first stroke is not logged again.
        Assert.DoesNotContain("FirstStrokeDone", game.Run(Trace(game.Screen(learn))));
    }

    [Fact]
    public void SdkTestScriptsShowAdsAndLogTheToken()
    {
        var game = new TestHost();
        game.Run("wait 5");
        Type go = game.Type("UnityEngine.GameObject");
        foreach (string script in new[] { "TestAds", "TestMessenging" })
        {
            // Each script is added as a component to a new GameObject named after it, through the
            // AddComponent(Type) overload called by reflection.
            go.GetMethod("AddComponent", new[] { typeof(Type) }).Invoke(Activator.CreateInstance(go, script, new Type[0]), new object[] { game.Type(script) });
        }
        string all = game.Run("wait 1");
        foreach (string s in new[] { "initialized", "banner loaded", "banner shown", "interstitial loaded", "interstitial shown", "interstitial closed" })
        {
            Assert.Contains("[Ads] " + s, all);
        }
        Assert.Matches(@"Received Registration Token: token-\S+", all);
        // A rewarded video shows once loaded, with or without a banner.
        dynamic ads = game.Get("AdsWrapper", "instance");
        ads.DestroyBanner();
        ads.RequestRewardBasedVideo();
        game.Run("wait 0.1");
        ads.ShowRewardBasedVideo();
        Assert.Contains("[Ads] rewarded video shown", game.Run("wait 0.1"));
    }
}
