// Stand-in for the game server's fixed data (set up in the GameSparks portal): daily-login gems,
// achievement gem awards, virtual good prices (in gems), meta collections (lists of documents), downloadables.
using System.Collections.Generic;

namespace GameSparks
{
    public static class GameSparksCatalogue
    {
        // Gems for calendar days 1..30 (day 31 gets day 30's).
        public static int[] dailyGems = { 1, 1, 2, 1, 1, 2, 5, 1, 1, 2, 1, 1, 2, 5, 1, 1, 2, 1, 1, 2, 5, 1, 1, 2, 1, 1, 2, 5, 5, 10 };
        public static Dictionary<string, int> achievementGems = new Dictionary<string, int>
        {
            { "LikeFanPage", 5 }, { "Rate5Stars", 10 }, { "Share", 5 }, { "SubscribeYoutube", 5 }, { "ConnectFacebook", 10 }
        };
        public static Dictionary<string, int> goodPrices = new Dictionary<string, int> { { "RemoveAdsPermanently", 20 } };
        public static Dictionary<string, List<object>> metaCollections = new Dictionary<string, List<object>>
        {
            { "football_trigger", new List<object> { new Dictionary<string, object> { { "football_mode", false } } } }
        };
        // Downloadables uploaded to the portal: short code -> the URL the server hands out (none in this game).
        public static Dictionary<string, string> downloadables = new Dictionary<string, string>();
        // Gems in the watch-an-ad box (OPEN_WATCH_BOX_2).
        public static int box2Gems = 1;
    }
}
