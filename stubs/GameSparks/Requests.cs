// Stand-in for the GameSparks SDK's requests: fluent setters fill the request's fields, Send hands
// it to the in-process game server, whose answer comes on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

namespace GameSparks.Api.Requests
{
    public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
    {
        // The device's id: made once and kept in the data folder, so that each folder is one phone.
        public DeviceAuthenticationRequest() : base(".DeviceAuthenticationRequest")
        {
            // Unlike the real SDK, which takes the device id from the platform, the id here lives
            // in this file. Removing the file makes the next DeviceAuthenticationRequest create a
            // new player on the server, which finds players by this id.
            string path = Path.Combine(Application.persistentDataPath, "device_id.txt");
            if (!File.Exists(path)) File.WriteAllText(path, Guid.NewGuid().ToString("N"));
            Set("deviceId", File.ReadAllText(path));
        }
        public DeviceAuthenticationRequest SetDisplayName(string v) { return Set("displayName", v); }
    }

    public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, AuthenticationResponse>
    {
        public FacebookConnectRequest() : base(".FacebookConnectRequest") { }
        public FacebookConnectRequest SetAccessToken(string v) { return Set("accessToken", v); }
        /// <summary>
        /// The in-process server never reads this flag or the two below. FacebookConnect links,
        /// switches and renames the same way whatever they hold, while the real service honours
        /// each of them.
        /// </summary>
        public FacebookConnectRequest SetSyncDisplayName(bool v) { return Set("syncDisplayName", v); }
        public FacebookConnectRequest SetDoNotLinkToCurrentPlayer(bool v) { return Set("doNotLinkToCurrentPlayer", v); }
        public FacebookConnectRequest SetSwitchIfPossible(bool v) { return Set("switchIfPossible", v); }
    }

    public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse>
    {
        public AccountDetailsRequest() : base(".AccountDetailsRequest") { }
    }

    public class ListGameFriendsRequest : GSTypedRequest<ListGameFriendsRequest, ListGameFriendsResponse>
    {
        public ListGameFriendsRequest() : base(".ListGameFriendsRequest") { }
    }

    public class ListAchievementsRequest : GSTypedRequest<ListAchievementsRequest, ListAchievementsResponse>
    {
        public ListAchievementsRequest() : base(".ListAchievementsRequest") { }
    }

    public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
    {
        public LogEventRequest() : base(".LogEventRequest") { }
        public LogEventRequest SetEventKey(string v) { return Set("eventKey", v); }
        public LogEventRequest SetEventAttribute(string key, object v) { return Set(key, v); }
    }

    public class BuyVirtualGoodsRequest : GSTypedRequest<BuyVirtualGoodsRequest, BuyVirtualGoodResponse>
    {
        public BuyVirtualGoodsRequest() : base(".BuyVirtualGoodsRequest") { }
        /// <summary>
        /// The in-process server ignores this value: Buy always charges the price from
        /// GameSparksCatalogue.goodPrices in gems. The real service pays with the currency named
        /// here.
        /// </summary>
        public BuyVirtualGoodsRequest SetCurrencyShortCode(string v) { return Set("currencyShortCode", v); }
        public BuyVirtualGoodsRequest SetShortCode(string v) { return Set("shortCode", v); }
        public BuyVirtualGoodsRequest SetQuantity(long v) { return Set("quantity", v); }
    }

    public class LeaderboardDataRequest : GSTypedRequest<LeaderboardDataRequest, LeaderboardDataResponse>
    {
        public LeaderboardDataRequest() : base(".LeaderboardDataRequest") { }
        public LeaderboardDataRequest SetLeaderboardShortCode(string v) { return Set("leaderboardShortCode", v); }
        public LeaderboardDataRequest SetEntryCount(long v) { return Set("entryCount", v); }
        public LeaderboardDataRequest SetSocial(bool v) { return Set("social", v); }
    }

    public class GetLeaderboardEntriesRequest : GSTypedRequest<GetLeaderboardEntriesRequest, GetLeaderboardEntriesResponse>
    {
        public GetLeaderboardEntriesRequest() : base(".GetLeaderboardEntriesRequest") { }
        public GetLeaderboardEntriesRequest SetLeaderboards(List<string> v) { return Set("leaderboards", v); }
        public GetLeaderboardEntriesRequest SetSocial(bool v) { return Set("social", v); }
    }

    public class GetDownloadableRequest : GSTypedRequest<GetDownloadableRequest, GetDownloadableResponse>
    {
        public GetDownloadableRequest() : base(".GetDownloadableRequest") { }
        public GetDownloadableRequest SetShortCode(string v) { return Set("shortCode", v); }
    }
}
