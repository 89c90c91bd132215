/*
 * Shows the result screen after a lost game. It displays the kanji at the current index and its
 * meaning, plays its stroke animation and, in normal game mode, sets a title for the map mode.
 * Retry starts a new game with fresh GameData, and back returns to the map. Revive works once:
 * after a rewarded video plays to the end, it raises revived, lowers wrong and reloads the same
 * game scene with the same data. m_Data and m_Title come from ResultController.
 */
using SS.Scene;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Advertisements;

public class LoseController : ResultController
{
    public const string LOSE_SCENE_NAME = "Lose";

    [SerializeField]
    private TextMeshProUGUI m_Kanji;
    [SerializeField]
    private TextMeshProUGUI m_KanjiMean;
    [SerializeField]
    private KanjiRenderer m_KanjiRenderer;
    [SerializeField]
    private Button m_ReviveButton;
    [SerializeField]
    private FullScreen m_KanjiRendererImage;


    public override string SceneName()
    {
        return LOSE_SCENE_NAME;
    }

    public override void OnActive(Data data)
    {
        base.OnActive(data);

        // After any revive the button is disabled and dimmed, so only one revive is possible per
        // run of this data.
        if (m_Data.revived > 0)
        {
            m_ReviveButton.interactable = false;
            m_ReviveButton.GetComponent<CanvasGroup>().alpha = 0.5f;
        }

        m_Kanji.text = m_Data.words[m_Data.index].kanji;
        m_KanjiMean.text = m_Data.words[m_Data.index].chineseVietnamese;

        // The renderer gets the same kanji string as the label, so the animation matches the text.
        m_KanjiRenderer.SetKanji(m_Kanji.text);
        m_KanjiRenderer.Play();

        // In other game modes the title keeps whatever the base class set.
        if (m_Data.gameMode == GameMode.NORMAL)
        {
            switch (m_Data.mapMode)
            {
                case MapMode.WRITING:
                    m_Title.text = Localizes.GetString("RESULT_LOSE_WRITING");
                    break;
                case MapMode.MEANING:
                    m_Title.text = Localizes.GetString("RESULT_LOSE_MEANING");
                    break;
            }
        }
    }

    public override void OnShown()
    {
        base.OnShown();

        m_KanjiRendererImage.Center();
        // The rendered image is turned on only after it is centred in OnShown.
        m_KanjiRendererImage.GetComponent<RawImage>().enabled = true;
    }

    public override void OnKeyBack()
    {
        AudioManager.instance.PlayBgm("bgm_POL-wonder-place-short", Const.GAME_BGM_VOLUME_SCALE);
        SceneManager.LoadScene(MapController.MAP_SCENE_NAME, new MapData(m_Data.mapMode));
    }

    public void OnRetryButtonTap()
    {
        switch (m_Data.mapMode)
        {
            case MapMode.WRITING:
                // Retry builds new GameData, so the counters start again; Revive passes the
                // existing data instead.
                SceneManager.LoadScene("GameWrite", new GameData(m_Data.level, m_Data.unit, m_Data.mapMode));
                break;
            case MapMode.MEANING:
                SceneManager.LoadScene("GameMean", new GameData(m_Data.level, m_Data.unit, m_Data.mapMode));
                break;
        }
    }

    public void OnReviveButtonTap()
    {
        ShowUnSkipableUnityVideoAds();
    }

    public void ShowUnSkipableUnityVideoAds()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = AdCallbackhandler;

        // If no ad is ready, the tap does nothing.
        if (Advertisement.IsReady())
        {
            Advertisement.Show("rewardedVideo", options);
        }
    }

    void AdCallbackhandler(ShowResult result)
    {

        switch (result)
        {
            // Only a completed video revives; a skipped or failed video leaves the screen as it
            // is.
            case ShowResult.Finished:
                Revive();
                break;
        }
    }

    private void Revive()
    {
        // Raising revived makes OnActive disable the button if this data reaches the lose screen
        // again; lowering wrong takes back one mistake.
        m_Data.revived++;
        m_Data.wrong--;

        switch (m_Data.mapMode)
        {
            case MapMode.WRITING:
                // The same data object is passed on, so the game continues with its word list,
                // index and updated counters.
                SceneManager.LoadScene("GameWrite", m_Data);
                break;
            case MapMode.MEANING:
                SceneManager.LoadScene("GameMean", m_Data);
                break;
        }
    }
}
