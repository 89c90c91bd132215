using System;

public class TimeUtils
{
    public static readonly DateTime FirstDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static DateTime ToDateTimeByMilliseconds(double milliseconds)
    {
        return FirstDate.AddMilliseconds(milliseconds);
    }

    /// <summary>
    /// The server's clock, kept as its offset from the local one.
    /// </summary>
    public static class ServerNow
    {
        private static TimeSpan s_Offset;

        public static void SetServerTime(DateTime serverTime)
        {
            s_Offset = serverTime - DateTime.UtcNow;
        }

        public static void SetLocalTime()
        {
            s_Offset = TimeSpan.Zero;
        }
    }
}
