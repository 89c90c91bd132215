// The scenes, built in code as the scene files would hold them: one builder per scene name.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    /// <summary>The host's --version-url setting: where the Main scene's VersionUpdater asks.</summary>
    public static string versionUrl;

    /// <summary>
    /// Maps each scene name to its builder; the four partial Register calls add the builders kept
    /// in the other Scenes files.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Main", MainScene);
        Engine.RegisterScene("Loading", () => Scene<LoadingController>());
        Engine.RegisterScene("Top", Top);
        Engine.RegisterScene("Setting", Setting);
        Engine.RegisterScene("Popup", () => Scene<PopupController>());
        RegisterTraining();
        RegisterGames();
        RegisterOnline();
        RegisterStore();
    }

    // Each group of scenes registers its builders in a file of its own.
    static partial void RegisterTraining();
    static partial void RegisterGames();
    static partial void RegisterOnline();
    static partial void RegisterStore();

    static void MainScene()
    {
        // These objects are active when their components are added, so each component's Awake has
        // already run before Scene<MainController> activates the controller's root.
        var gameSparks = new GameObject("GameSparks");
        gameSparks.AddComponent<GameSparks.Platforms.GameSparksUnity>();
        gameSparks.AddComponent<GameSparksWrapperImpl>();
        new GameObject("AudioManager").AddComponent<AudioManager>();
        new GameObject("AdsWrapper").AddComponent<AdsWrapper>();
        new GameObject("FriendDownloader").AddComponent<FriendDownloader>();
        new GameObject("NotificationImpl").AddComponent<NotificationImpl>();
        Scene<MainController>(c =>
        {
            // The updater is added in the wire step, while the root is still inactive, so m_Url is
            // set before its Awake runs; without --version-url the updater keeps the value it
            // already holds.
            VersionUpdater updater = c.gameObject.AddComponent<VersionUpdater>();
            if (versionUrl != null) Set(updater, "m_Url", versionUrl);
        });
    }

    static void Top()
    {
        Scene<TopController>();
        new GameObject("NotificationRemote").AddComponent<NotificationRemote>();
        new GameObject("BaseDailyLoginManager").AddComponent<BaseDailyLoginManager>();
    }

    static void Setting()
    {
        // The sliders and the language group are the children Fill made for those fields; their
        // listeners are added here in place of the Inspector's event wiring.
        Scene<SettingController>(c =>
        {
            ((Slider)Get(c, "m_BgmVolumeBar")).onValueChanged.AddListener(c.OnBgmVolumeChanged);
            ((Slider)Get(c, "m_SfxVolumeBar")).onValueChanged.AddListener(c.OnSfxVolumeChanged);
            var group = (ToggleGroup)Get(c, "m_LanguageGroup");
            // m_Languages gets the toggles in this order, Vietnamese then English, each made under
            // the language group and joined to it.
            Set(c, "m_Languages", new[] { "Vietnamese", "English" }.Select(name =>
            {
                Toggle t = Add<Toggle>(group, name);
                t.group = group;
                t.onValueChanged.AddListener(c.OnLanguageToggleChanged);
                return t;
            }).ToArray());
        });
    }
}
