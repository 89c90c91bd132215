/*
 * Checks the training map, the vote button, the mode popup and the lesson cards of the writing and
 * meaning modes by scripting taps and stroke draws through TestHost, then matching the printed
 * screens. Player seeds a save file before the host starts, so every test begins at Top with one
 * known writing score. Text turns a localized string into the form in which the screen prints it.
 */
using System;
using System.IO;
using Xunit;

public class TrainingTests
{
    // A player whose writing score of 2/5 on unit 1 (N5) earns one star; at Top.
    static TestHost Player()
    {
        string dir = Path.Combine(Path.GetTempPath(), "kanji-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        // The file is written before the host is created so the game loads this score at start.
        // The meaning mode gets no score, which is why its map shows 0/5.
        File.WriteAllText(Path.Combine(dir, "UserData.json"), "{\"writingScores\":{\"5.1\":2}}");
        return new TestHost(dataDir: dir).AtTop();
    }

    static string Text(TestHost game, string key)
    {
        // Line breaks become " / " to match how the screen prints multiline text.
        return ((string)game.Call("Localizes", "GetString", key)).Replace("\n", " / ");
    }

    [Fact]
    public void MapShowsScoresStarsAndLocksOfTheMode()
    {
        var game = Player();
        string map = game.Screen("tap WritingTrain", "wait 1");
        Assert.StartsWith("Scenes: Map", map);
        // The star on stage 1 opens stage 2; stage 2 has no star, so stage 3 stays locked.
        Assert.Contains("[Stage1]\n  ScoreText: 2/5\n  StageText: 1\n  Star1: ★\n  [Stage2]\n  ScoreText: 0/5\n  StageText: 2\n  [Stage3] [off]\n", map);
        Assert.DoesNotContain("Star2", map);
        // The first unit of N4 is open though unit 3 has no star.
        Assert.Contains("[Stage4]\n  ScoreText: 0/5\n  StageText: 4\n  [Stage5] [off]\n", map);
        Assert.StartsWith("Scenes: Top", game.Screen("back"));
        map = game.Screen("tap MeaningTrain", "wait 1");
        Assert.Contains("[Stage1]\n  ScoreText: 0/5\n  StageText: 1\n  [Stage2] [off]\n", map);
        Assert.DoesNotContain("Star1", map);
        // Scores and locks are kept per mode: with no meaning score, only stage 1 is open, and a
        // tap on a locked stage is refused.
        Assert.Contains("No active button or toggle named Stage2", game.Run("tap Stage2"));
    }

    [Fact]
    public void MapPagesShowTheVoteButtonFromTheFourthAndVoteIsRemembered()
    {
        var game = Player();
        game.Run("tap WritingTrain", "wait 1");
        Assert.DoesNotContain("[ButtonVote]", game.Screen("tap N3"));
        // Of the three pages tried, only N2 shows the vote button.
        Assert.Contains("[x] N2\n  [ButtonVote]", game.Screen("tap N2"));
        Assert.DoesNotContain("[ButtonVote]", game.Screen("tap N4"));
        string popup = game.Screen("tap N2", "tap ButtonVote");
        Assert.Contains("Text: " + Text(game, "VOTE_CONFIRM_TEXT"), popup);
        Assert.DoesNotContain("[URL]", game.Run("tap No"));
        // Declining opens no link and leaves the vote unrecorded.
        Assert.False((bool)game.Call("VoteButton", "Rated"));
        string all = game.Run("tap ButtonVote", "tap Yes");
        Assert.Contains("[URL] https://play.google.com/store/apps/details?id=com.example.kanjigame", all);
        Assert.Contains("Scenes: Map > LeaderBoard (popup)", game.Screen("tap Ranking"));
        // The restart reuses the data folder, so reading Rated as true there shows that the vote
        // was saved.
        Assert.True((bool)game.Restart().Call("VoteButton", "Rated"));
    }

    [Fact]
    public void ModeOpensTheLessonOrTheGameOfTheStage()
    {
        var game = Player();
        string mode = game.Screen("tap WritingTrain", "wait 1", "tap Stage4");
        Assert.Contains("Scenes: Map > Mode (popup)", mode);
        // Without the Singleline option, the dot matches no line break, so exactly one screen line
        // must sit between Learn and Play.
        Assert.Matches("--- Mode\n  \\[Learn\\]\n.*\n  \\[Play\\]\n", mode);
        string learn = game.Screen("tap Learn");
        Assert.StartsWith("Scenes: Learn", learn);
        Assert.Contains("Kanji 力 stroke 1: 230,613 395,613 386,478 356,454\n  Kanji 力 stroke 2: 314,688 305,568 215,454\n  MeaningFront: LỰC\n", learn);
        Assert.StartsWith("Scenes: GameWrite", game.Screen("back", "wait 1", "tap Stage4", "tap Play"));
        // Play opens the writing game from the writing map and the meaning game, in a fresh
        // Player, from the meaning map.
        Assert.StartsWith("Scenes: GameMean", Player().Screen("tap MeaningTrain", "wait 1", "tap Stage4", "tap Play"));
    }

    [Fact]
    public void LearnCardsFlipAndPageAndBackGoesToTheMapOfTheMode()
    {
        var game = Player();
        // Back on the first card keeps the 一 card in view.
        string front = game.Screen("tap WritingTrain", "wait 1", "tap Stage1", "tap Learn", "tap Back", "wait 1");
        Assert.Contains("Kanji 一 stroke 1: 215,562 425,574\n  MeaningFront: NHẤT\n", front);
        string back = game.Screen("tap Flip", "wait 1");
        Assert.DoesNotContain("Kanji 一", back);
        Assert.DoesNotContain("MeaningFront", back);
        Assert.Contains("On: イチ、イツ\n  Kun: ひと、ひと.つ\n  Meaning: NHẤT\n  KanjiWord1: <#CE1153FF>一</color>人\n  KanjiHiragana1: ひとり <size=21><#CE1153FF>(NHẤT NHÂN)</color></size>\n  KanjiMeaning1: một người - one person\n", back);
        Assert.Contains("KanjiMeaning3: ", back);
        // This card lists three example words, so no fourth entry appears.
        Assert.DoesNotContain("KanjiWord4", back);
        Assert.Contains("MeaningFront: NHẤT", game.Screen("tap Flip", "wait 1"));
        // A tap while the card slides is ignored.
        string next = game.Screen("tap Next", "tap Next", "wait 1");
        // The second Next is dropped, so the lesson lands on the second card, showing its front.
        Assert.Contains("Kanji 二 stroke 2: 215,508 425,508\n  MeaningFront: NHỊ\n", next);
        Assert.DoesNotContain("On: ", next);
        Assert.Contains("MeaningFront: NHẤT", game.Screen("tap Back", "wait 1"));
        string map = game.Screen("back", "wait 1");
        Assert.StartsWith("Scenes: Map", map);
        Assert.Contains("ScoreText: 2/5", map);
    }

    [Fact]
    public void LearnTracesTheKanjiStrokeByStroke()
    {
        var game = Player();
        string card = game.Screen("tap WritingTrain", "wait 1", "tap Stage1", "tap Learn", "tap Next", "wait 1");
        Assert.Contains("Kanji 二 stroke 1: 254,619 386,619\n  Kanji 二 stroke 2: 215,508 425,508\n", card);
        // Clear stays off until the player presses on the card.
        Assert.Contains("[Clear] [off]", card);
        // The press stops the animation and shows the start node; the stroke drawn backwards fails.
        string all = game.Run("draw 386,619 254,619");
        Assert.Contains("stroke 1: 254,619 386,619 (start)\n  Kanji 二 stroke 2: 215,508 425,508\n", all);
        Assert.Contains("  [Clear]\n", all);
        Assert.DoesNotContain("FirstStrokeDone", all);
        // A stroke other than the expected one is rejected, so stroke 1 keeps the start node.
        Assert.Contains("stroke 1: 254,619 386,619 (start)\n", game.Run("draw 215,508 425,508"));
        all = game.Run("draw 254,619 386,619");
        // A correct first stroke logs FirstStrokeDone and moves the start node to stroke 2.
        Assert.Contains("[Analytics] FirstStrokeDone Learn=1", all);
        Assert.Contains("stroke 1: 254,619 386,619\n  Kanji 二 stroke 2: 215,508 425,508 (start)\n", all);
        // Clear plays the animation again; the next press starts over at stroke 1.
        Assert.DoesNotContain("(start)", game.Screen("tap Clear"));
        // A press at any point, here a single one, puts the start node back on stroke 1.
        Assert.Contains("stroke 1: 254,619 386,619 (start)\n", game.Run("wait 1", "draw 300,300"));
        game.Run("draw 254,619 386,619");
        all = game.Run("draw 215,508 425,508");
        Assert.DoesNotContain("(start)", all);
        // Finishing both strokes removes the start node, and FirstStrokeDone is not logged a
        // second time.
        Assert.DoesNotContain("FirstStrokeDone", all);
    }

    [Fact]
    public void NextOnTheLastCardEndsTheLessonIntoTheGame()
    {
        var game = Player();
        game.Run("tap MeaningTrain", "wait 1", "tap Stage1", "tap Learn");
        // Four Next taps reach the fifth and last card.
        for (int i = 0; i < 4; i++) game.Run("tap Next", "wait 1");
        string popup = game.Screen("tap Next");
        Assert.Contains("Scenes: Learn > Popup (popup)", popup);
        Assert.Contains("Text: " + Text(game, "CONGRAT_LESSON_DONE"), popup);
        popup = game.Screen("tap No");
        // Answering No to the congratulation opens a second popup rather than just closing.
        Assert.Contains("Text: " + Text(game, "YOU_SHOULD_ACCEPT_NOTIFICATION"), popup);
        Assert.StartsWith("Scenes: Learn\n", game.Screen("tap Ok"));
        Assert.Contains("Kanji 五", game.Screen());
        // Ok returns to the last card; Next asks again, and Yes starts the meaning game.
        Assert.StartsWith("Scenes: GameMean", game.Screen("tap Next", "tap Yes"));
    }
}
