// Stand-in for the game server (GameSparks cloud and its Cloud Code events), in process: its whole
// state (the players) lives in one file, read by Load when the host starts and written after each
// request that changes it, so that it outlives the app and serves every device (data folder) in turn.
// Each request is answered on a later frame from the state earlier requests left.
// Settings: reachable (false: requests time out), clockShift. AddPlayer registers another player
// (a test's friend). A Facebook access token is "token-<fbUserId>|<fbName>".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using GameSparks.Api.Messages;
using GameSparks.Core;
using LitJson;
using UnityEngine;

namespace GameSparks
{
    public static class GameSparksServer
    {
        public static bool reachable = true;
        public static TimeSpan clockShift;
        public static List<Player> players = new List<Player>();
        /// <summary>
        /// The signed-in player for the whole process, replaced by every authentication. Unlike the
        /// real service, where each connection keeps its own session, every later request from any
        /// device acts as whoever authenticated last.
        /// </summary>
        static Player current;
        static string file, saved;
        static readonly JsonSerializerOptions fields = new JsonSerializerOptions { IncludeFields = true };

        public class Player
        {
            public string id, name, deviceId, fbId;
            public long gems;
            public Dictionary<string, object> data = new Dictionary<string, object>();
            public Dictionary<string, long> board = new Dictionary<string, long>();
            public Dictionary<string, long> goods = new Dictionary<string, long>();
            public Dictionary<string, long> logins = new Dictionary<string, long>();
            public HashSet<string> earned = new HashSet<string>();

            public object Get(string path)
            {
                object o = data;
                foreach (string k in path.Split('.'))
                {
                    o = o is Dictionary<string, object> d && d.TryGetValue(k, out object c) ? c : null;
                }
                return path == "" ? data : o;
            }

            public void Set(string path, object value)
            {
                string[] keys = path.Split('.');
                var d = data;
                for (int i = 0; i < keys.Length - 1; i++)
                {
                    if (!(d.TryGetValue(keys[i], out object c) && c is Dictionary<string, object> n))
                    {
                        d[keys[i]] = n = new Dictionary<string, object>();
                    }
                    d = n;
                }
                d[keys[^1]] = value;
            }

            internal bool Max(string path, long value)
            {
                object old = Get(path);
                if (old != null && Convert.ToInt64(old) >= value) return false;
                Set(path, value);
                return true;
            }
        }

        public static Player AddPlayer(string fbId, string name)
        {
            var p = new Player { id = (players.Count + 1).ToString("x24"), name = name, fbId = fbId };
            players.Add(p);
            return p;
        }

        public static void Load(string path)
        {
            file = path;
            if (!File.Exists(file)) return;
            players = JsonSerializer.Deserialize<List<Player>>(saved = File.ReadAllText(file), fields);
            foreach (Player p in players) p.data = p.data.ToDictionary(d => d.Key, d => Plain((JsonElement)d.Value));
        }

        // A document as the requests leave it: objects, long or double numbers, strings, booleans.
        static object Plain(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Plain(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(Plain).ToList();
                case JsonValueKind.Number: return e.TryGetInt64(out long n) ? n : e.GetDouble();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Null: return null;
            }
            return e.GetBoolean();
        }

        internal static void Send(GSData request, Action<GSData> answer)
        {
            // Without a network the request times out with an error.
            var sent = new GSData(new Dictionary<string, object>(request.BaseData));
            SdkLater.Run(() =>
            {
                var data = reachable ? Answer(sent) : Error("error", "timeout");
                string state = JsonSerializer.Serialize(players, fields);
                if (state != saved) File.WriteAllText(file, saved = state);
                answer(GSData.Parse(JsonMapper.ToJson(data)));
            });
        }

        static DateTime Now { get { return DateTime.UtcNow + clockShift; } }

        static Dictionary<string, object> D(params object[] kv)
        {
            var d = new Dictionary<string, object>();
            for (int i = 0; i < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
            return d;
        }

        static Dictionary<string, object> Error(string key, string value) { return D("error", D(key, value)); }
        static Dictionary<string, object> Ids(Player p) { return p.fbId == null ? D() : D("FB", p.fbId); }
        /// <summary>
        /// Any two distinct players who have both linked a Facebook id count as friends here,
        /// whereas the real service takes friends from the Facebook friend list. This rule drives
        /// both ListGameFriendsRequest and social leaderboards.
        /// </summary>
        static bool Friend(Player p, Player of) { return p != of && p.fbId != null && of.fbId != null; }

        static Dictionary<string, object> Authenticated(Player p)
        {
            current = p;
            return D("userId", p.id, "displayName", p.name);
        }

        static Dictionary<string, object> Answer(GSData r)
        {
            string type = r.GetString("@class");
            if (type == ".DeviceAuthenticationRequest")
            {
                Player p = players.Find(x => x.deviceId == r.GetString("deviceId"));
                if (p == null)
                {
                    p = AddPlayer(null, r.GetString("displayName"));
                    p.deviceId = r.GetString("deviceId");
                }
                return Authenticated(p);
            }
            if (type == ".FacebookConnectRequest") return FacebookConnect(r);
            if (current == null) return Error("authentication", "NOTAUTHORIZED");
            Player me = current;
            switch (type)
            {
                case ".AccountDetailsRequest":
                    return D("userId", me.id, "displayName", me.name, "currencies", D("gem", me.gems), "externalIds", Ids(me));
                case ".ListGameFriendsRequest":
                    return D("friends", players.Where(x => Friend(x, me))
                        .Select(x => D("id", x.id, "displayName", x.name, "externalIds", Ids(x))).ToList());
                case ".ListAchievementsRequest":
                    return D("achievements", GameSparksCatalogue.achievementGems.Keys
                        .Select(a => D("shortCode", a, "earned", me.earned.Contains(a))).ToList());
                case ".BuyVirtualGoodsRequest":
                    return Buy(me, r.GetString("shortCode"), r.GetLong("quantity").Value);
                case ".LeaderboardDataRequest":
                    string code = r.GetString("leaderboardShortCode");
                    return D("leaderboardShortCode", code, "data", Board(me, code, r.GetBoolean("social") == true)
                        .Take((int)r.GetLong("entryCount")).ToList());
                case ".GetLeaderboardEntriesRequest":
                    var entries = D();
                    // Only the boards that the player has an entry on answer.
                    foreach (string c in (List<string>)r.BaseData["leaderboards"])
                    {
                        var entry = Board(me, c, r.GetBoolean("social") == true).FirstOrDefault(e => (string)e["userId"] == me.id);
                        if (entry != null) entries[c] = entry;
                    }
                    return entries;
                case ".GetDownloadableRequest":
                    string url = GameSparksCatalogue.downloadables.GetValueOrDefault(r.GetString("shortCode"));
                    return url == null ? Error("shortCode", "INVALID") : D("shortCode", r.GetString("shortCode"), "url", url);
                case ".LogEventRequest":
                    object data = Event(me, r);
                    return data is Dictionary<string, object> e && e.ContainsKey("error") ? e : D("scriptData", D("data", data));
            }
            return Error("shortCode", "INVALID");
        }

        // As the wrapper asks (link to the current player, switch if possible, sync the name): the player
        // of that Facebook id, else the current one if it has none yet, else a new one.
        static Dictionary<string, object> FacebookConnect(GSData r)
        {
            string token = r.GetString("accessToken");
            int bar = token.IndexOf('|');
            string fbId = token.Substring(6, bar - 6), name = token.Substring(bar + 1);
            Player p = players.Find(x => x.fbId == fbId);
            if (p == null)
            {
                p = current != null && current.fbId == null ? current : AddPlayer(null, name);
                p.fbId = fbId;
            }
            p.name = name;
            return Authenticated(p);
        }

        static Dictionary<string, object> Buy(Player me, string good, long quantity)
        {
            int price = GameSparksCatalogue.goodPrices[good];
            if (me.gems < price * quantity) return Error("currency1", "INSUFFICIENT_FUNDS");
            me.gems -= price * quantity;
            me.goods[good] = me.goods.GetValueOrDefault(good) + quantity;
            return D("boughtItems", new List<object> { D("shortCode", good, "quantity", quantity) }, "currencyConsumed", price * quantity);
        }

        // Ranks the players who submitted SCORE_X for LEADERBOARD_X (social: the player and friends).
        static IEnumerable<Dictionary<string, object>> Board(Player me, string code, bool social)
        {
            string key = code.Replace("LEADERBOARD_", "SCORE_");
            return players.Where(x => x.board.ContainsKey(key) && (!social || x == me || Friend(x, me)))
                .OrderByDescending(x => x.board[key])
                .Select((x, i) => D("rank", i + 1, "userId", x.id, "userName", x.name, "externalIds", Ids(x), key, x.board[key]));
        }

        static object Event(Player me, GSData r)
        {
            Func<string, long> n = k => r.GetLong(k) ?? 0;
            Func<string, string> s = k => r.GetString(k) ?? "";
            string key = s("eventKey");
            switch (key)
            {
                case "PROGRESS_QUERY": return Query(me, s("PATH"));
                case "PROGRESS_QUERY_BY_ID": return Query(players.Find(x => x.id == s("ID")), s("PATH"));
                case "PROGRESS_UPDATE": me.Set(s("PATH"), n("VAL")); return true;
                case "UPDATE_SCORE":
                case "UPDATE_LAST_SCORE":
                    string table = key == "UPDATE_SCORE" ? "score" : "last_score";
                    // The wrapper's own UpdateScore sends STAGE and no TYPE: only the parts sent make the path.
                    return me.Max(string.Join(".", new object[] { table, r.GetString("TYPE"), n("LEVEL"), n("UNIT"), r.GetLong("STAGE") }.Where(x => x != null)), n("SCORE"));
                case "UPDATE_SCORE_CHALLENGE": return me.Max(s("PATH"), n("SCORE"));
                case "SUBMIT_SCORE":
                    foreach (string k in r.BaseData.Keys.Where(k => k.StartsWith("SCORE_"))) me.board[k] = n(k);
                    return true;
                case "DAILY_LOGIN": return DailyLogin(me);
                case "HAS_VGOODS": return me.goods.GetValueOrDefault(s("GOODS_NAME"));
                case "ADD_GEMS": return me.gems += n("GEM");
                case "SPEND_MONEY":
                    if (me.gems < n("QUANTITY")) return false;
                    me.gems -= n("QUANTITY");
                    return true;
                case "CONSUME_GEM_PACK":
                    string pack = s("GEM_PACK_NAME");
                    if (me.goods.GetValueOrDefault(pack) < 1) return Error("GEM_PACK_NAME", "NOT_OWNED");
                    me.goods[pack]--;
                    return me.gems += n("GEM_PACK_QUANTITY");
                case "AWARD_ACHIEVEMENT": return Award(me, s("ACHIEVEMENT_NAME"));
                case "GET_META_COLLECTION": return GameSparksCatalogue.metaCollections[s("META_COLLECTION")];
                case "GET_SERVER_TIME": return (Now - DateTime.UnixEpoch).TotalMilliseconds;
                case "WATCH_BOX2_INFO":
                    return D("reward", "gem", "quantity", GameSparksCatalogue.box2Gems, "last_opened", me.Get("box2.last_opened") ?? 0L);
                case "OPEN_WATCH_BOX_2":
                    me.gems += GameSparksCatalogue.box2Gems;
                    me.Set("box2.last_opened", (long)(Now - DateTime.UnixEpoch).TotalMilliseconds);
                    return D("reward", "gem", "quantity", GameSparksCatalogue.box2Gems, "last_opened", me.Get("box2.last_opened"));
            }
            return Error("eventKey", "INVALID");
        }

        // The progress document below PATH ("" is the whole); none yet gives an empty list.
        static List<object> Query(Player p, string path)
        {
            object o = p?.Get(path);
            return o is Dictionary<string, object> d && d.Count > 0 ? new List<object> { d } : new List<object>();
        }

        static object DailyLogin(Player me)
        {
            string today = Now.ToString("ddMMyyyy");
            int gems = GameSparksCatalogue.dailyGems[Math.Min(Now.Day, 30) - 1];
            bool newDay = !me.logins.ContainsKey(today);
            if (newDay)
            {
                me.logins[today] = gems;
                me.gems += gems;
            }
            return D("new_day", newDay, "today_reward", "gem", "today_reward_quantity", gems, "today", today,
                "rewarded_dates", new List<object> { D("date", me.logins) },
                "dailylogin_meta", GameSparksCatalogue.dailyGems.Select((g, i) => D("day", i + 1, "reward", "gem", "quantity", g)).ToList());
        }

        static object Award(Player me, string name)
        {
            int gems = GameSparksCatalogue.achievementGems[name];
            if (!me.earned.Add(name)) return false;
            me.gems += gems;
            var message = new AchievementEarnedMessage
            {
                BaseData = GSData.Parse(JsonMapper.ToJson(D("achievementShortCode", name, "currencyAwards", D("gem", gems))))
            };
            Engine.Run(() => AchievementEarnedMessage.Listener?.Invoke(message));
            return true;
        }
    }
}
