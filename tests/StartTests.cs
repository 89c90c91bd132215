/*
 * Checks start-up: reaching Top online, and offline after the loading time-out. It also covers the
 * update popup from the version check, the settings popup's volumes and language across a restart,
 * and logging of only the first mode button.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartReachesTopOnline()
    {
        var game = new TestHost();
        string all = game.Run("wait 5");
        Assert.Contains("[Sound] bgm_POL-wonder-place-short", all);
        Assert.Contains("[Analytics] login Device=1", all);
        string screen = game.Screen("back");
        Assert.StartsWith("Scenes: Top", screen);
        foreach (string button in new[] { "WritingTrain", "WritingChallenge", "MeaningTrain", "MeaningChallenge", "Setting" })
        {
            Assert.Contains("[" + button + "]", screen);
        }
    }

    [Fact]
    public void StartOfflineGoesOnAfterTheTimeOut()
    {
        var game = new TestHost(offline: true);
        // Offline, the loading popup is still up at 14 seconds, and two seconds later the game
        // goes on with an offline login.
        Assert.StartsWith("Scenes: Main > Loading (popup)", game.Screen("wait 14"));
        string all = game.Run("wait 2");
        Assert.Contains("[Analytics] login Offline=1", all);
        Assert.DoesNotContain("Device=1", all);
        Assert.StartsWith("Scenes: Top", game.Screen());
    }

    [Fact]
    public void NewerVersionAsksToUpdate()
    {
        string file = Path.GetTempFileName();
        // A version file reading 2 is newer than the app's, so Main shows a popup with Yes and no
        // Ok.
        File.WriteAllText(file, "2\n");
        var game = new TestHost(versionUrl: "file://" + file);
        string screen = game.Screen("wait 1");
        Assert.Contains("Scenes: Main > Popup (popup)", screen);
        Assert.Contains("[Yes]", screen);
        Assert.DoesNotContain("[Ok]", screen);
        // No goes on to Top without the store; Yes opens it.
        Assert.DoesNotContain("[URL]", game.Run("tap No"));
        Assert.StartsWith("Scenes: Top", game.Screen("wait 2"));
        // A new host is needed, since the first is already past the popup.
        game = new TestHost(versionUrl: "file://" + file);
        Assert.Contains("[URL] https://play.google.com/store/apps/details?id=", game.Run("wait 1", "tap Yes"));
        // The same number asks nothing.
        File.WriteAllText(file, "1");
        Assert.StartsWith("Scenes: Top", new TestHost(versionUrl: "file://" + file).Screen("wait 3"));
    }

    [Fact]
    public void SettingChangesVolumesAndLanguageAndKeepsThem()
    {
        var game = new TestHost();
        string screen = game.AtTop().Screen("tap Setting", "wait 0.1");
        Assert.Contains("BgmVolumeBar = 1", screen);
        Assert.Contains("[x] Vietnamese", screen);
        game.Run("slide BgmVolumeBar 0.3", "slide SfxVolumeBar 0");
        // The slider writes through to AudioManager.BgmVolume.
        Assert.Equal(0.3f, (float)game.Get("AudioManager", "BgmVolume"));
        // No effect sound is heard at volume 0.
        Assert.DoesNotContain("[Sound]", game.Run("tap English"));
        // The language tap takes effect only when the popup is closed with back.
        Assert.Equal("Vietnamese", game.Call("Localizes", "GetLanguage"));
        screen = game.Screen("back");
        Assert.Equal("English", game.Call("Localizes", "GetLanguage"));
        Assert.StartsWith("Scenes: Top", screen);
        Assert.DoesNotContain("Setting (popup)", screen);
        screen = game.Restart().AtTop().Screen("tap Setting", "wait 0.1");
        Assert.Contains("BgmVolumeBar = 0.3", screen);
        Assert.Contains("SfxVolumeBar = 0", screen);
        // The game sets Vietnamese at every start.
        Assert.Contains("[x] Vietnamese", screen);
    }

    [Fact]
    public void FirstModeButtonIsLoggedOnce()
    {
        var game = new TestHost();
        string all = game.AtTop().Run("tap MeaningTrain", "back", "tap WritingTrain");
        // Taps on two mode buttons log a single FirstButton, naming MeaningMap, the one tapped
        // first.
        Assert.Single(Regex.Matches(all, "FirstButton"));
        Assert.Contains("MeaningMap", Regex.Match(all, ".*FirstButton.*").Value);
    }
}
