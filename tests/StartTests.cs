using Xunit;

public class StartTests
{
    [Fact]
    public void StartReachesTopOnline()
    {
        var game = new TestHost();
        string all = game.Run("wait 5");
        System.Console.WriteLine(all);
        Assert.Contains("[Sound] bgm_POL-wonder-place-short", all);
        Assert.Contains("[Analytics] login Device=1", all);
        string screen = game.Screen("back");
        Assert.StartsWith("Scenes: Top", screen);
        Assert.Contains("[WritingTrain]", screen);
    }
}
