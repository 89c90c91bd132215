/*
 * Shared constants read across scenes: shield colours, time scales, Spine animation names, audio
 * volume scales, background track names, store and social links, and ad unit ids. Controllers read
 * these instead of literals, so changing a value here changes every scene that uses it.
 */
using UnityEngine;

public class Const {

	// Release content
	public const int VERSION_CODE = 1;

	// Color of Shield Layer
	public static Color SHIELD_COLOR_DEFAULT = new Color(0.235f, 0.235f, 0.235f, 0.9f);
	/// <summary>
	/// Same grey as the default but nearly opaque; GameController.OnKeyBack sets it before the
	/// pause popup, and PauseController.OnHidden sets the default back.
	/// </summary>
	public static Color SHIELD_COLOR_PAUSE = new Color(0.235f, 0.235f, 0.235f, 0.96875f);

	public static readonly int[] SUPPORTED_LEVELS = {5, 4, 3, 2};
	public static readonly int[] SUPPORTED_DATA = {30, 23, 15, 18};

	// Speed of game time
	public const float GAME_NORMAL_SPEED = 1f;
	public const float GAME_RUN_SPEED = 5f;

	// Reward items
	public const string COIN = "COIN";
	public const string GEM = "GEM";
	public const string CHEST = "CHEST";

	// Animation name
	public const string APPEAR = "Appear";
	public const string IDLE = "Idle";
	public const string ATTACK = "Attack";
	public const string HIT = "Hit";
	/// <summary>
	/// The DEATH name plays the Stun clip; GameController.Win loops it on the beaten monster.
	/// </summary>
	public const string DEATH = "Stun";

	// Sound effect
	public const float GAME_SFX_VOLUME_SCALE = 0.2f;

	// BGM - Background Music
	public const float GAME_BGM_VOLUME_SCALE = 0.1f;

	// Link
	public const string APP_URL = "https://play.google.com/store/apps/details?id=com.galrovel.kanjihero";
	public const string IOS_URL = "https://itunes.apple.com/us/app/kanji-hero/idAPP_STORE_ID?ls=1&mt=8";
	public const string ANDROID_URL = "https://play.google.com/store/apps/details?id=com.galrovel.kanjihero";
	public const string HOME_PAGE = "http://galrovel.example";
	public const string FANPAGE = "http://facebook.com/galrovel";
	public const string YOUTUBE_CHANNEL = "https://www.youtube.com/channel/YOUTUBE_CHANNEL_ID";
	public const string TWITTER = "https://twitter.com/galrovel";
	public const string MORE_GAMES = "http://galrovel.example"; // Link to company Products
	public const string VERSION_CHECK_URL = "https://raw.githubusercontent.com/MelviTix/belroro_japanese/master/kanjihero/version.txt";

	// Ads id
	public const string ADMOB_BANNER_ID = "ca-app-pub-ADMOB_PUBLISHER_ID/ADMOB_BANNER_UNIT_ID";
	public const string ADMOB_VIDEO_ID = "ca-app-pub-ADMOB_PUBLISHER_ID/ADMOB_VIDEO_UNIT_ID";
	public const string ADMOB_CENTER_INTERSTITIAL_ID = "ca-app-pub-ADMOB_PUBLISHER_ID/ADMOB_INTERSTITIAL_UNIT_ID";

	// bgm
	public const string BGM_COMMON = "bgm_POL-wonder-place-short";
	/// <summary>
	/// GAME_MAP plays in map-mode games and GAME_BOSS in challenge games; BGM_COMMON plays again
	/// when the player leaves a game.
	/// </summary>
	public const string BGM_GAME_MAP = "bgm_POL-doggo-brothers-short";
	public const string BGM_GAME_BOSS = "bgm_POL-road-duel-short";
}
