/*
 * Plays whole stages through a TestHost that takes text commands, returns what they log and dumps
 * the screen as indented "Name: value" lines. Text reads one such value, Write replays the stroke
 * points a writing screen lists, and Answer looks the shown kanji up in the meanings table to tap
 * the right or a wrong button. Each test starts its own host at the top menu and takes a mode to a
 * win, loss, revive or retry. Along the way it checks counters, HP, stars, the saved score and the
 * score the server holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class GamesTests
{
    // The meaning the games show for each kanji: the first of its readings in the data.
    static readonly Dictionary<string, string> meanings = Regex.Matches(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "Kanjis.json")),
        "\"kanji\":\"(.)\",\"chinese_vietnamese\":\"([^\"/]*)").ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);

    /// <summary>
    /// Returns the rest of the indented line that starts with name and then ": " or " = " (the
    /// slider form), or "" when nothing matches, so "\n  KanjiCounter: 2/5" gives "2/5". The name
    /// goes into the pattern unescaped, so it must hold no regex characters.
    /// </summary>
    static string Text(string screen, string name)
    {
        return Regex.Match(screen, "\n  " + name + "(?:: | = )(.*)").Groups[1].Value;
    }

    static TestHost Start()
    {
        return new TestHost().AtTop();
    }

    // Traces each stroke shown through its points, then
    // waits for the answer to play out.
    static string Write(TestHost game)
    {
        string all = "";
        // The captured points keep their leading space, so "stroke 1: 215,562 425,574" becomes
        // "draw 215,562 425,574". All draw outputs are joined so callers can find sounds anywhere
        // in them.
        foreach (Match m in Regex.Matches(game.Screen(), @"stroke \d+:((?: \d+,\d+)+)"))
        {
            all += game.Run("draw" + m.Groups[1].Value);
        }
        return all + game.Run("wait 1.2");
    }

    // Taps the right meaning, or a wrong one, of the kanji shown: what the tap shows, then what follows.
    static string Answer(TestHost game, bool right)
    {
        string screen = game.Screen();
        string meaning = meanings[Text(screen, "Kanji")];
        // With right false this takes the first answer whose text differs from the meaning. First
        // throws if no button fits, and the meanings lookup throws if the kanji is not in the
        // table.
        Match answer = Regex.Matches(screen, @"(Answer\d): (.*)").First(m => (m.Groups[2].Value == meaning) == right);
        return game.Run("tap " + answer.Groups[1].Value, "wait 1.2");
    }

    /// <summary>
    /// Answers one kanji per flag, in order: Answers(game, false, true) taps a wrong button, then a
    /// right one. It is internal so other test classes can play a stage.
    /// </summary>
    internal static string Answers(TestHost game, params bool[] right)
    {
        return string.Concat(right.Select(r => Answer(game, r)));
    }

    [Fact]
    public void WritingStageDrawnToWinWithTutorialPauseAndTimeUp()
    {
        var game = Start();
        // A phone whose decimal separator is a comma reads the fractions of the stroke files all the same.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        string s = game.Screen("tap WritingTrain", "tap Stage1", "tap Play", "wait 1.5");
        // The culture is put back before any assertion, so the float.Parse of slider values
        // further down uses the culture the test began with.
        CultureInfo.CurrentCulture = culture;
        Assert.StartsWith("Scenes: GameWrite", s);
        Assert.Contains("ChineseVietnamese: NHẤT", s);
        Assert.Contains("Kanji 一 stroke 1: 215,562 425,574 (start)", s);
        Assert.Contains("Finger: Tap here", s);
        Assert.Equal("4", Text(game.Screen("wait 5"), "ClockText"));

        string all = Write(game);
        Assert.Contains("[Sound] sfx_stroke_true", all);
        Assert.Contains("[Sound] sfx_attack", all);
        s = game.Screen();
        Assert.DoesNotContain("Finger", s);
        // After one kanji the counter reads 2/5 and the monster's bar has dropped from 1 to 0.8.
        Assert.Equal(("NHỊ", "2/5", "0.8", "0.1", "5"), (Text(s, "ChineseVietnamese"), Text(s, "KanjiCounter"), Text(s, "MonsterHP"), Text(s, "PlayerExp"), Text(s, "ClockText")));
        Assert.Contains("[Sound] sfx_stroke_false", game.Run("draw 100,100 120,120 140,140"));

        s = game.Screen("back", "wait 3");
        Assert.Contains("> Pause (popup)", s);
        string time = Text(s, "Slider");
        // Two seconds of pause leave the slider unchanged, so the clock is stopped.
        Assert.Equal(time, Text(game.Screen("wait 2"), "Slider"));
        s = game.Screen("tap Resume", "wait 1");
        Assert.StartsWith("Scenes: GameWrite\n", s);
        Assert.True(float.Parse(Text(s, "Slider")) < float.Parse(time) - 0.9f);
        // Five more seconds run out NHỊ's time: the crack plays, HP drops to 330 and TAM comes
        // next.
        all = game.Run("wait 5");
        Assert.Contains("[Sound] sfx_glass_crack", all);
        Assert.Equal(("330", "TAM"), (Text(game.Screen(), "PlayerHpText"), Text(game.Screen(), "ChineseVietnamese")));

        // Writing TAM and the two kanji after it leaves four of five right, with NHỊ lost to the
        // clock.
        for (int i = 0; i < 3; i++) Write(game);
        s = game.Screen("wait 5");
        Assert.StartsWith("Scenes: Win", s);
        Assert.Contains("Title: Viết: qua màn!", s);
        Assert.NotEqual("", Text(s, "Kotowaza"));
        Assert.NotEqual("", Text(s, "Mean"));
        Assert.Contains("Star2: ★", s);
        // 4 right of 5 with one miss scores 4, and the time left on each right answer comes on top.
        int score = int.Parse(Text(s, "Score"));
        Assert.True(score > 4);
        // The score is saved under the stage key "5.1" and reaches the server, whose stored values
        // come back as long.
        Assert.Contains("\"5.1\":" + score, File.ReadAllText(Path.Combine(game.dataDir, "UserData.json")));
        dynamic player = ((IList)game.Get("GameSparks.GameSparksServer", "players"))[0];
        Assert.Equal(score, (int)(long)player.Get("last_score.writing.5.1"));

        s = game.Screen("back");
        Assert.StartsWith("Scenes: Map", s);
        Assert.Contains("[Stage2]\n", s);
    }

    [Fact]
    public void MeaningStageLostRevivedOnceRetriedAndQuit()
    {
        var game = Start();
        game.Run("tap MeaningTrain", "tap Stage1", "tap Play", "wait 1.5");
        string all = Answer(game, false);
        Assert.Contains("X: X", all);
        Assert.Contains("[Sound] sfx_false", all);
        string s = game.Screen();
        // A wrong answer still moves the counter on but leaves the monster's bar full, and HP
        // drops to 300.
        Assert.Equal(("300", "2/5", "1"), (Text(s, "PlayerHpText"), Text(s, "KanjiCounter"), Text(s, "MonsterHP")));
        Answer(game, false);
        // Read before the third miss, because the Lose screen names the kanji that lost the stage.
        string kanji = Text(game.Screen(), "Kanji");
        all = Answer(game, false) + game.Run("wait 2");
        s = game.Screen();
        Assert.StartsWith("Scenes: Lose", s);
        Assert.Equal(("Nghĩa: thua màn", kanji, meanings[kanji]), (Text(s, "Title"), Text(s, "Kanji"), Text(s, "KanjiMean")));
        Assert.Contains("Kanji " + kanji + " stroke 1:", s);
        Assert.Contains("[Ads] banner shown", all);
        // The first loss shows only a banner; the interstitial comes with the second.
        Assert.DoesNotContain("interstitial shown", all);

        all = game.Run("tap Revive", "wait 1.5");
        Assert.Contains("[Ads] video shown", all);
        s = game.Screen();
        // After the video, the revive resumes at the failed kanji, 3/5, with HP back at 500.
        Assert.Equal(("3/5", kanji, "500"), (Text(s, "KanjiCounter"), Text(s, "Kanji"), Text(s, "PlayerHpText")));
        // Time in the pause counts as play.
        game.Run("back", "wait 120", "tap Resume");
        all = Answers(game, false, false, false) + game.Run("wait 2");
        s = game.Screen();
        Assert.StartsWith("Scenes: Lose", s);
        // Three more misses lose again, and Revive is now off after its one use.
        Assert.Contains("[Revive] [off]", s);
        Assert.Contains("[Ads] interstitial shown", all);
        Assert.Contains("[Ads] interstitial closed", all);

        s = game.Screen("tap Retry", "wait 1.5");
        Assert.Equal(("1/5", "500"), (Text(s, "KanjiCounter"), Text(s, "PlayerHpText")));
        Assert.StartsWith("Scenes: Map", game.Screen("back", "tap Quit"));
    }

    [Fact]
    public void MeaningStagesWonOnToTheLastWithLevelUpAndRating()
    {
        var game = Start();
        game.Run("tap MeaningTrain", "tap Stage1", "tap Play", "wait 1.5");
        string all = Answer(game, true);
        Assert.Contains("O: O", all);
        Assert.Contains("[Sound] sfx_true", all);
        string s = game.Screen();
        Assert.Equal(("2/5", "0.8", "0.1"), (Text(s, "KanjiCounter"), Text(s, "MonsterHP"), Text(s, "PlayerExp")));
        // Each throw of the stone starts from rest: the second flies as the first.
        dynamic stone = game.Type("Host").GetMethod("Find").MakeGenericMethod(game.Type("UnityEngine.Rigidbody")).Invoke(null, new object[] { null });
        float thrown = stone.velocity.z;
        Answers(game, true);
        Assert.Equal(thrown, (float)stone.velocity.z);
        Answers(game, true, true, true);
        s = game.Screen("wait 3");
        Assert.Equal(("Nghĩa: qua màn!", "★"), (Text(s, "Title"), Text(s, "Star3")));

        game.Run("tap Next", "wait 1.5");
        // Four right and one wrong earn two stars, not three.
        Answers(game, true, true, true, true, false);
        s = game.Screen();
        Assert.Equal(("★", ""), (Text(s, "Star2"), Text(s, "Star3")));
        game.Run("tap Next", "wait 1.5");
        Answers(game, false, true);
        s = game.Screen();
        // One wrong and one right answer on the third stage reach level 2, with HP 550.
        Assert.Equal(("2", "550"), (Text(s, "PlayerLevelText"), Text(s, "PlayerHpText")));
        Answers(game, true, true, true);
        s = game.Screen();
        Assert.Contains("Scenes: Win > Popup (popup)", s);
        Assert.Contains("[URL] https://play.google.com", game.Run("tap Yes"));

        // The three stages left have 5, 4 and 4 kanji; after the last, Next opens a popup instead
        // of another stage.
        foreach (int words in new[] { 5, 4, 4 })
        {
            game.Run("tap Next", "wait 1.5");
            Answers(game, Enumerable.Repeat(true, words).ToArray());
        }
        Assert.StartsWith("Scenes: Win\n", game.Screen());
        s = game.Screen("tap Next");
        Assert.Contains("Scenes: Win > Popup (popup)", s);
        Assert.Contains("Text: Chiến thắng!", s);
    }

    [Fact]
    public void ChallengesPlayedToTheirResults()
    {
        var game = Start();
        string s = game.Screen("tap MeaningChallenge", "wait 1.5");
        // The meaning challenge runs 28 kanji and hits for 300; the writing one below hits for
        // 250.
        Assert.Equal(("1/28", "-300 HP"), (Text(s, "KanjiCounter"), Text(s, "DamageText")));
        Answers(game, Enumerable.Repeat(true, 28).ToArray());
        s = game.Screen();
        Assert.StartsWith("Scenes: ChallengeWin", s);
        Assert.Contains("Title: Thử thách nghĩa: kỷ lục mới!", s);
        Assert.Contains("NewRecord: NEW RECORD", s);
        Assert.Contains("> LeaderBoard (popup)", game.Screen("tap LeaderBoard"));
        // Two backs close the leaderboard popup and then the result, ending on Top.
        Assert.StartsWith("Scenes: Top", game.Screen("back", "back"));

        s = game.Screen("tap WritingChallenge", "wait 1.5", "back");
        Assert.Equal(("1/28", "-250 HP"), (Text(s, "KanjiCounter"), Text(s, "DamageText")));
        Assert.StartsWith("Scenes: Top", game.Screen("tap Quit"));
        // Thirty seconds without drawing end the writing challenge in a loss, with no record.
        s = game.Screen("tap WritingChallenge", "wait 30");
        Assert.StartsWith("Scenes: ChallengeLose", s);
        Assert.Equal("Hết thử thách viết", Text(s, "Title"));
        Assert.Equal(meanings[Text(s, "Kanji")], Text(s, "KanjiMean"));
        Assert.DoesNotContain("NewRecord", s);
        Assert.StartsWith("Scenes: GameWrite", game.Screen("tap Retry"));
        Assert.StartsWith("Scenes: Top", game.Screen("wait 30", "back"));
    }
}
