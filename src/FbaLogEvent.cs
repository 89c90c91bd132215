/*
 * Static wrappers that send Firebase Analytics events. Each method that logs sends a fixed event
 * name, uses the passed string as the parameter name, and gives it the value 1.
 */
using Firebase.Analytics;

public class FbaLogEvent
{
    #region Battle
    public static void Revive()
    {
    }

    public static void Result(string type)
    {
    }
    #endregion
    public static void Login(string type)
    {
        // Uses Firebase's predefined login event name instead of a custom one.
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin, type, 1);
    }


    public static void Mode(string type)
    {
        FirebaseAnalytics.LogEvent("GameMode", type, 1);
    }

    public static void FirstButton(string type)
    {
        FirebaseAnalytics.LogEvent("FirstButton", type, 1);
    }

    public static void WrongKanji(string kanji)
    {
        FirebaseAnalytics.LogEvent("WrongKanji", kanji, 1);
    }

    public static void FirstStrokeDone(string mode)
    {
        FirebaseAnalytics.LogEvent("FirstStrokeDone", mode, 1);
    }
}
