// Stand-in for Firebase Analytics: prints each logged event.
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventLogin = "login";

        public static void LogEvent(string name, string parameterName, long parameterValue)
        {
            Debug.Log("[Analytics] " + name + " " + parameterName + "=" + parameterValue);
        }
    }
}
