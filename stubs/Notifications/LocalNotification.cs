// Stand-in for the local notification plug-in (Net.Agasper.Unitynotification): prints what is
// scheduled, cancelled and cleared.
using UnityEngine;

namespace Net.Agasper.Unitynotification
{
    public static class LocalNotification
    {
        /// <summary>
        /// Nothing is scheduled on a device: this stub only prints the id, delay and texts.
        /// </summary>
        public static int SendNotification(int id, long delayMs, string title, string message, Color bgColor, bool sound, bool vibrate, bool lights, string bigIcon)
        {
            Debug.Log("[Notification] scheduled " + id + " after " + delayMs / 1000 + "s: " + title + " / " + message);
            return id;
        }

        public static void CancelNotification(int id)
        {
            Debug.Log("[Notification] cancelled " + id);
        }

        public static void ClearNotifications()
        {
            Debug.Log("[Notification] cleared");
        }
    }
}
