// Stand-in for the GameSparks SDK's responses and messages: typed views over the answer's GSData,
// with the fields the scripts read.
using System;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class AuthenticationResponse : GSTypedResponse
    {
        public string UserId { get { return BaseData.GetString("userId"); } }
        public string DisplayName { get { return BaseData.GetString("displayName"); } }
    }

    /// <summary>
    /// These responses add no typed getters here, unlike the SDK, where for instance
    /// AccountDetailsResponse has DisplayName. Their fields are read through BaseData, JSONData or
    /// ScriptData.
    /// </summary>
    public class AccountDetailsResponse : GSTypedResponse { }
    public class LogEventResponse : GSTypedResponse { }
    public class BuyVirtualGoodResponse : GSTypedResponse { }
    public class GetLeaderboardEntriesResponse : GSTypedResponse { }

    public class GetDownloadableResponse : GSTypedResponse
    {
        public string Url { get { return BaseData.GetString("url"); } }
    }

    public class ListGameFriendsResponse : GSTypedResponse
    {
        public GSEnumerable<_Player> Friends { get { return List<_Player>("friends"); } }

        public class _Player : GSTypedResponse
        {
            public string Id { get { return BaseData.GetString("id"); } }
            public string DisplayName { get { return BaseData.GetString("displayName"); } }
            public GSData ExternalIds { get { return BaseData.GetGSData("externalIds"); } }
        }
    }

    public class ListAchievementsResponse : GSTypedResponse
    {
        public GSEnumerable<_Achievement> Achievements { get { return List<_Achievement>("achievements"); } }

        public class _Achievement : GSTypedResponse
        {
            public string ShortCode { get { return BaseData.GetString("shortCode"); } }
            public bool? Earned { get { return BaseData.GetBoolean("earned"); } }
        }
    }

    public class LeaderboardDataResponse : GSTypedResponse
    {
        public GSEnumerable<_LeaderboardData> Data { get { return List<_LeaderboardData>("data"); } }

        public class _LeaderboardData : GSTypedResponse
        {
            public long? Rank { get { return BaseData.GetLong("rank"); } }
            public string UserName { get { return BaseData.GetString("userName"); } }
            public GSData ExternalIds { get { return BaseData.GetGSData("externalIds"); } }
        }
    }
}

namespace GameSparks.Api.Messages
{
    public class AchievementEarnedMessage : GSTypedResponse
    {
        public static Action<AchievementEarnedMessage> Listener;
        public GSData CurrencyAwards { get { return BaseData.GetGSData("currencyAwards"); } }
    }
}
