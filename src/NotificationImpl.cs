/*
 * Schedules nine local notifications through the inherited CreateNotification, all titled with the
 * localized game name. Each gets a randomly picked localized message, and the delays grow from
 * half a day out to 35 days.
 */
using UnityEngine;

public class NotificationImpl : NotificationWrapper
{
    protected override void CreateNotifications()
    {
        string title = Localizes.GetString("GAME_NAME");

        // 24 * 60 * 60 = 86400, so the first delay is 0.5 * 86400, which rounds to 43200.
        const int oneDay = 24 * 60 * 60;
        CreateNotification(title, GetRandomNoti(), Mathf.RoundToInt(0.5f * oneDay));
        CreateNotification(title, GetRandomNoti(), 1 * oneDay);
        CreateNotification(title, GetRandomNoti(), 2 * oneDay);
        CreateNotification(title, GetRandomNoti(), 5 * oneDay);
        CreateNotification(title, GetRandomNoti(), 9 * oneDay);
        CreateNotification(title, GetRandomNoti(), 14 * oneDay);
        CreateNotification(title, GetRandomNoti(), 20 * oneDay);
        CreateNotification(title, GetRandomNoti(), 27 * oneDay);
        CreateNotification(title, GetRandomNoti(), 35 * oneDay);
    }

    string GetRandomNoti()
    {
        // Integer Random.Range excludes its upper bound, so r is 1, 2 or 3.
        int r = Random.Range(1, 4);
        return Localizes.GetString("NOTI_" + r);
    }
}
