/*
 * Drives the store, screenshot and alphabet popups through TestHost as a user would, and reads
 * game state back by reflection to check gem awards, the banner ad and the no-ads purchase. Each
 * test starts its own host in a fresh data folder, so gems and earned entries always start from
 * nothing. Gems, Store and Earn wrap the reflective read, the popup-and-tab sequence, and the tap,
 * leave and return that some free awards need.
 */
using System.Text.RegularExpressions;
using Xunit;

public class StoreTests
{
    static TestHost Start()
    {
        var game = new TestHost();
        // The wait lets start-up finish before any test taps.
        game.Run("wait 3");
        return game;
    }

    static long Gems(TestHost game)
    {
        object player = game.Get("GameSparks.GameSparksServer", "current");
        // The unboxing cast goes straight to long, so it throws if the gems field holds any other
        // numeric type.
        return (long)player.GetType().GetField("gems").GetValue(player);
    }

    static string Store(TestHost game, string tab)
    {
        return game.Screen("popup Store", "tap " + tab, "wait 1");
    }

    // The banner as a result screen shows it.
    static void ShowBanner(TestHost game)
    {
        object ads = game.Get("AdsWrapper", "instance");
        ads.GetType().GetMethod("ShowBanner").Invoke(ads, new object[] { 0f });
        Assert.Contains("[Ads] banner shown", game.Run("wait 1"));
    }

    static void Earn(TestHost game, string button)
    {
        // Some free entries pay only after the app is paused and resumed, as the first test shows,
        // so this mimics leaving for the linked page and coming back.
        game.Run("tap " + button, "pause", "resume", "wait 1");
    }

    [Fact]
    public void FreeTabAwardsAchievementsAndHidesBanner()
    {
        var game = Start();
        ShowBanner(game);
        string all = game.Run("popup Store");
        Assert.Contains("[Ads] banner hidden", all);
        // BuyGem is the selected tab when the store opens.
        Assert.Contains("[x] BuyGem", all);
        string screen = game.Screen("tap Free", "wait 1");
        foreach (string b in new[] { "Like", "Rate5Stars", "Subscribe", "Share", "Connect" }) Assert.Contains("[" + b + "]", screen);
        long gems = Gems(game);
        Assert.Contains("[URL] http://facebook.com/", game.Run("tap Like"));
        Assert.Contains("[Like]", game.Screen("wait 1"));
        // Tapping Like opens its link but pays nothing, and the entry stays until the app is
        // paused and resumed.
        Assert.Equal(gems, Gems(game));
        Assert.DoesNotContain("[Like]", game.Screen("pause", "resume", "wait 1"));
        Assert.Equal(gems + 5, Gems(game));
        // Coming back again awards nothing more.
        game.Run("pause", "resume", "wait 1");
        Assert.Equal(gems + 5, Gems(game));
        // Connect pays 10 at once with no pause, which takes the total from gems + 5 to gems + 15.
        Assert.DoesNotContain("[Connect]", game.Screen("tap Connect", "wait 1"));
        Assert.Equal(gems + 15, Gems(game));
        Assert.Contains("[Ads] banner shown", game.Run("back", "wait 2"));
        // Earned entries stay hidden when the store opens again.
        screen = Store(game, "Free");
        Assert.Contains("[Rate5Stars]", screen);
        Assert.DoesNotContain("[Like]", screen);
        Assert.DoesNotContain("[Connect]", screen);
    }

    [Fact]
    public void RemoveAdsFailsWithoutGemsThenSucceeds()
    {
        var game = Start();
        Store(game, "Free");
        Earn(game, "Like");
        string screen = game.Screen("tap Item", "wait 1", "tap BuyRemoveAdsPermanently", "wait 1");
        // One Like gives only 5 gems, too few for the permanent no-ads item, so the localized
        // failure text shows and noAds stays false.
        Assert.Contains((string)game.Call("Localizes", "GetString", "NOT_ENOUGH_GEM"), screen);
        Assert.False((bool)game.Get("AdsWrapper", "noAds"));
        game.Run("back", "tap Free", "wait 1");
        Earn(game, "Rate5Stars");
        Earn(game, "Subscribe");
        long gems = Gems(game);
        screen = game.Screen("tap Item", "wait 1", "tap BuyRemoveAdsPermanently", "wait 1");
        Assert.Contains((string)game.Call("Localizes", "GetString", "BUY_REMOVE_ADS_PERMANENTLY_SUCCESS"), screen);
        Assert.True((bool)game.Get("AdsWrapper", "noAds"));
        // After Rate5Stars and Subscribe, the purchase succeeds, sets noAds and spends gems. The
        // item then drops out of the Item tab, and it stays out when the store is reopened.
        Assert.True(Gems(game) < gems);
        Assert.DoesNotContain("[BuyRemoveAdsPermanently]", game.Screen("back", "wait 1"));
        game.Run("back");
        Assert.DoesNotContain("[BuyRemoveAdsPermanently]", Store(game, "Item"));
    }

    [Fact]
    public void ShareAwardsOnlyAfterSharingFromThePopup()
    {
        var game = Start();
        ShowBanner(game);
        string all = game.Run("popup Screenshot");
        Assert.Contains("[Ads] banner hidden", all);
        Assert.Contains("Screenshot (popup)", all);
        Assert.Contains("[Ads] banner shown", game.Run("wait 1"));
        string shared = game.Run("tap Share");
        // The share log carries a store link and the path of a saved screenshot.
        Assert.Matches(new Regex(@"\[Share\] .*https://play\.google\.com\S* \S*screenshot\.jpg"), shared);
        game.Run("back");
        Store(game, "Free");
        long gems = Gems(game);
        Assert.Contains("Screenshot (popup)", game.Screen("tap Share", "wait 1"));
        Assert.Contains("[Share]", game.Screen("back", "wait 1"));
        // Opening the screenshot popup from the Free tab and backing out without sharing pays
        // nothing and leaves the entry.
        Assert.Equal(gems, Gems(game));
        // The first tap opens the popup from the Free tab; the second shares from it, which pays 5
        // and hides the entry.
        Assert.Contains("[Share] ", game.Run("tap Share", "wait 1", "tap Share"));
        Assert.DoesNotContain("[Share]", game.Screen("back", "wait 1"));
        Assert.Equal(gems + 5, Gems(game));
    }

    [Fact]
    public void AlphabetChartsSwitchAndPlayRomaji()
    {
        var game = Start();
        string screen = game.Screen("popup Alphabet");
        Assert.Contains("[x] HiraganaToggle", screen);
        Assert.Contains("[か]", screen);
        // The multiline pattern counts lines that hold only a one-character button, and the second
        // pattern counts cells marked off.
        Assert.Equal(71, Regex.Matches(screen, @"^  \[.\]$", RegexOptions.Multiline).Count);
        Assert.Equal(9, Regex.Matches(screen, @"\] \[off\]").Count);
        Assert.Contains("[Sound] ka", game.Run("tap か"));
        screen = game.Screen("tap KatakanaToggle");
        Assert.DoesNotContain("[か]", screen);
        Assert.Equal(71, Regex.Matches(screen, @"^  \[.\]$", RegexOptions.Multiline).Count);
        // The katakana chart replaces the hiragana one with the same cell count, and tapping a
        // cell still logs its romaji.
        Assert.Contains("[Sound] shi", game.Run("tap シ"));
    }
}
