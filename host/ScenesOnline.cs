// The online scenes: the leaderboard popup (with the Facebook avatar group) and the daily login calendar.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    static partial void RegisterOnline()
    {
        Engine.RegisterScene("LeaderBoard", LeaderBoard);
        Engine.RegisterScene("DailyLogin", DailyLogin);
    }

    // Medals for ranks 1, 2, 3 and any other rank, hidden until a rank is known; labelled for the screen.
    static GameObject[] Medals(Component parent)
    {
        return new[] { "gold", "silver", "bronze", "ribbon" }.Select(n =>
        {
            TextMeshProUGUI t = Add<TextMeshProUGUI>(parent, "Medal");
            t.text = n;
            t.gameObject.SetActive(false);
            return t.gameObject;
        }).ToArray();
    }

    static void LeaderBoard()
    {
        Scene<LeaderBoardController>(c =>
        {
            var item = (BaseLeaderBoardItem)Get(c, "m_ItemPrefab");
            item.gameObject.SetActive(false);
            Set(item, "m_Medals", Medals(item));
            Set(item, "m_ItemColors", new[] { new Color(1f, 0.9f, 0.6f), new Color(0.8f, 0.9f, 1f) });
            Set(item, "m_ScoreForegroundColor", new[] { new Color(0.9f, 0.5f, 0f), new Color(0.2f, 0.4f, 0.9f) });
            // The rank text sits in a box with the medals; the box hides while not logged in.
            GameObject box = Child(c, "RankBox");
            ((Component)Get(c, "m_Rank")).transform.SetParent(box.transform, false);
            Set(c, "m_Medals", Medals(box.transform));
            ((Toggle)Get(c, "m_FriendToggle")).onValueChanged.AddListener(c.OnFriendToggleChanged);
            // The avatar group's login button is the one for its OnFbLoginButtonTap.
            AvatarGroup avatar = Add<AvatarGroup>(c, "AvatarGroup");
            Object.Destroy(((Button)Get(avatar, "m_LoginButton")).gameObject);
            Set(avatar, "m_LoginButton", avatar.GetComponentsInChildren<Button>(true).First(b => b.name == "FbLogin"));
        });
    }

    static void DailyLogin()
    {
        Scene<BaseDailyLoginController>(c =>
        {
            var prefab = (GameObject)Get(c, "m_ItemPrefab");
            prefab.SetActive(false);
            BaseDailyLoginItem item = Fill(prefab.AddComponent<BaseDailyLoginItem>());
            Set(c, "m_ItemContainer", ((Transform)Get(c, "m_ItemContainer")).gameObject.AddComponent<RectTransform>());
            ((GameObject)Get(item, "m_Check")).AddComponent<TextMeshProUGUI>().text = "✓";
        });
    }
}
