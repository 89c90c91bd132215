/*
 * Runs a flash-card lesson over the kanji list of one level and unit. The lesson moves between
 * cards with slide tweens, flips a card between its front and back, and lets the user trace
 * strokes on the front. OnActive loads the list, hooks the writer's events, switches the UI camera
 * to perspective (OnDisable switches it back), stops the music and starts the stroke demonstration
 * on the current card. A State field controls the flow: PLAYING while the demonstration runs,
 * TRANING once the user starts painting, NORMAL when the back is showing, and ANIM during slides
 * and flips. Tap handlers ignore input during ANIM and call StopPlayOrTrain before starting any
 * tween.
 */
using DG.Tweening;
using Firebase.Messaging;
using SS.Scene;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LearnController : Controller
{
    /// <summary>
    /// ModeController uses this name to load the scene, and OnStrokeTrue passes it as the scene tag
    /// of its analytics event.
    /// </summary>
    public const string LEARN_SCENE_NAME = "Learn";

    /// <summary>
    /// A slide-out and the slide-in that follows each take this long, so moving one card takes 0.3
    /// s in total.
    /// </summary>
    private const float SLIDE_DURATION = 0.15f;
    /// <summary>
    /// Used for each half of a flip, so a full flip takes 0.3 s.
    /// </summary>
    private const float FLIP_DURATION = 0.15f;
    private enum State
    {
        NORMAL,
        PLAYING,
        TRANING,
        ANIM
    }   

    [SerializeField]
    private Transform m_CardContainer;
    [SerializeField]
    private GameObject m_Front;
    [SerializeField]
    private GameObject m_Back;
    [SerializeField]
    private KanjiCard m_KanjiCard;
    [SerializeField]
    private Button m_ClearButton;
    [SerializeField]
	private WriteController m_Writer;
	
    private LearnData m_Data;
    private System.Collections.Generic.List<KanjiData> m_Words;
    private State m_State;
    /// <summary>
    /// Stays within 0 to m_Words.Count - 1 because Next and Back run only after the range checks in
    /// the tap handlers.
    /// </summary>
    private int m_Index;
    public override string SceneName()
	{
		return LEARN_SCENE_NAME;
	}

    /// <summary>
    /// The order matters: SetCard and StartPlay read m_Words, which SetData fills first.
    /// </summary>
    public override void OnActive(Data data)
    {
        base.OnActive(data);

        SetData(data);
        SetProperties();
        SetCamera();
        SetCard();
        SetBGM();
        StartPlay();
    }

    public override void OnKeyBack()
    {
        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayBgm("bgm_POL-wonder-place-short", Const.GAME_BGM_VOLUME_SCALE);
        }
        // Goes back to the map in the mode the lesson was opened with.
        SceneManager.LoadScene(MapController.MAP_SCENE_NAME, new MapData(m_Data.mapMode));
    }

    public void OnFlipButtonTap()
    {
        if (m_State == State.ANIM)
        {
            // Taps are dropped while a slide or flip is running, so tweens on the container never
            // overlap.
            return;
        }
        StopPlayOrTrain();
        Flip();
    }

    public void OnNextButtonTap()
    {
        if (m_State == State.ANIM)
        {
            return;
        }
        // With 5 words, indices 0 to 3 slide on to the next card; at index 4 the completion popup
        // opens instead.
        if (m_Index < m_Words.Count - 1)
        {
            StopPlayOrTrain();
            // Slides the card out to the left; Next then places it off to the right and slides it
            // back in with the new kanji.
            m_CardContainer.DOLocalMoveX(-640, SLIDE_DURATION).OnComplete(Next);
        }
        else
        {
            // Yes starts the matching game scene and No leads to the notification popup.
            SceneManager.Popup("Popup", new PopupData(Localizes.GetString("CONGRAT_LESSON_DONE"), PopupType.YES_NO, OnLessonDoneYes, OnLessonDoneNo, PopupStyle.TEXT_ONLY, null));
		}
    }

    public void OnBackButtonTap()
    {
        if (m_State == State.ANIM)
        {
            return;
        }
        // On the first card this tap does nothing.
        if (m_Index > 0)
        {
            StopPlayOrTrain();
            m_CardContainer.DOLocalMoveX(640, SLIDE_DURATION).OnComplete(Back);
        }
    }

    public void OnCloseButtonTap()
    {
        OnKeyBack();
    }

    public void OnClearButtonTap()
    {
        // Clear acts only while tracing: it wipes the strokes and restarts the demonstration,
        // which greys the button out again.
        switch (m_State)
        {
            case State.TRANING:
                StopTrain();
                StartPlay();
                break;
        }
    }

    private void SetData(Data data)
    {
        // Null data falls back to level 5, unit 1, writing mode; any other Data subclass fails the
        // cast.
        m_Data = (data != null) ? (LearnData)data : new LearnData(5, 1, MapMode.WRITING);
        m_Words = Kanjis.levelDict[m_Data.level][m_Data.unit];
    }

	private void SetProperties()
    {
		m_Writer.onPainterFirstPressed += OnPainterFirstPressed;
		// The first painter press moves the card from PLAYING to TRANING, and a correct stroke
		// feeds the one-time analytics event.
		m_Writer.onStrokeTrue += OnStrokeTrue;
    }

	private void SetCamera()
    {
        if (SceneManager.CameraUI != null)
        {
            // A perspective camera lets the Z offset and Y rotation in Flip show depth.
            SceneManager.CameraUI.orthographic = false;
        }
    }

    private void SetCard()
    {
		m_KanjiCard.Set(m_Words[m_Index]);
    }

    private void SetBGM()
    {
        if (AudioManager.instance != null)
        {
            // The lesson plays without music; OnKeyBack starts it again.
            AudioManager.instance.StopBgm();
        }
    }

    void OnDisable()
    {
        if (SceneManager.CameraUI != null)
        {
            SceneManager.CameraUI.orthographic = true;
        }
    }

    protected void OnLessonDoneYes(Controller controller)
    {
        // Both cases start a fresh game on the same level and unit; any other mode does nothing.
        switch (m_Data.mapMode)
        {
            case MapMode.WRITING:
                SceneManager.LoadScene("GameWrite", new GameData(m_Data.level, m_Data.unit, m_Data.mapMode));
                break;
            case MapMode.MEANING:
                SceneManager.LoadScene("GameMean", new GameData(m_Data.level, m_Data.unit, m_Data.mapMode));
                break;
        }
	}

    protected void OnLessonDoneNo(Controller controller)
    {
        ShowNotificationPopup();
    }

	protected void OnPainterFirstPressed()
	{
        // Only the first press during the demonstration counts: it ends the animation, shows the
        // nodes and enters training. Presses in any other state are ignored.
        switch (m_State)
        {
            case State.PLAYING:
                StopPlay();
                m_KanjiCard.kanjiRenderer.ShowNode(0.2f);
				StartTrain();
				break;
		}
	}

	protected void OnStrokeTrue()
    {
        // The stored flag makes the event fire only once, for as long as the preference survives
        // on the device.
        if (PlayerPrefs.GetInt("KEY_FIRST_STROKE_DONE_LEARN", 0) == 0)
        {
            PlayerPrefs.SetInt("KEY_FIRST_STROKE_DONE_LEARN", 1);
            PlayerPrefs.Save();
            FbaLogEvent.FirstStrokeDone(LEARN_SCENE_NAME);
        }
	}

    private void Flip()
    {
        // The first half moves the card 295 units along Z and turns it to 90°, where it is edge-on
        // to the camera.
        m_CardContainer.DOLocalMoveZ(-295, FLIP_DURATION).SetEase(Ease.Linear);
        m_CardContainer.DORotate(new Vector3(0, 90, 0), FLIP_DURATION).SetEase(Ease.Linear).OnComplete(OnFlipAHalf);
    }

    private void OnFlipAHalf()
    {
        // The faces are swapped while the card is edge-on, so the swap can't be seen.
        m_Front.SetActive(!m_Front.activeInHierarchy);
        m_Back.SetActive(!m_Back.activeInHierarchy);
        m_CardContainer.DOLocalMoveZ(0, FLIP_DURATION).SetEase(Ease.Linear);
        // Ends at 180° when the back is now active and at 0° when the front is. From the front,
        // the card turns 0→90→180; from the back it turns 180→90→0.
        m_CardContainer.DORotate(new Vector3(0, (m_Back.activeInHierarchy) ? 180 : 0, 0), FLIP_DURATION).SetEase(Ease.Linear).OnComplete(OnFlipped);
    }

    private void OnFlipped()
    {
        // Landing on the front replays the demonstration. Landing on the back leaves painting off
        // and sets NORMAL, which OnPainterFirstPressed ignores.
        if (m_Front.activeInHierarchy)
        {
            StartPlay();
        }
        else
        {
            m_State = State.NORMAL;
        }
    }

    private void OnBack()
    {
        m_State = State.NORMAL;
    }

    private void Next()
    {
        // Puts the card just off the right edge and slides it to the centre; StartPlay at the end
        // of the slide leaves ANIM.
        m_CardContainer.localPosition = new Vector3(640, m_CardContainer.localPosition.y, 0);
        m_CardContainer.DOLocalMoveX(0, SLIDE_DURATION).OnComplete(StartPlay);
        m_Index++;
        SetCard();
        // Front resets a card that left on its back, so the new card always arrives face up.
        Front();
    }

    private void Back()
    {
        // Mirrors Next: the card comes in from the left edge.
        m_CardContainer.localPosition = new Vector3(-640, m_CardContainer.localPosition.y, 0);
        m_CardContainer.DOLocalMoveX(0, SLIDE_DURATION).OnComplete(StartPlay);
        m_Index--;
        SetCard();
        Front();
    }

    private void Front()
    {
        m_Front.SetActive(true);
        m_Back.SetActive(false);
        m_CardContainer.localRotation = Quaternion.identity;
        // Clears any Z offset left by a flip and keeps X and Y.
        m_CardContainer.localPosition = new Vector3(m_CardContainer.localPosition.x, m_CardContainer.localPosition.y, 0);
    }

    /// <summary>
    /// Ends whatever is running and locks input until a later StartPlay or OnFlipped.
    /// </summary>
    private void StopPlayOrTrain()
    {
        switch (m_State)
        {
            case State.PLAYING:
                StopPlay();
                break;
            case State.TRANING:
                StopTrain();
                // Show(1) draws the full kanji, replacing the half-traced state.
                m_KanjiCard.kanjiRenderer.Show(1);
                break;
        }
        // Set in every case, so a card on its back (NORMAL) is also locked during the tween.
        m_State = State.ANIM;
        m_Writer.painting = false;
    }

    private void StopTrain()
    {
        m_Writer.ClearPainter();
    }

    /// <summary>
    /// The clear button can be used only while training.
    /// </summary>
    private void StartTrain()
    {
		m_State = State.TRANING;
		ClearButtonInteractable(true);
    }

    private void StopPlay()
    {
        m_KanjiCard.kanjiRenderer.Show(1);
    }

    /// <summary>
    /// Turns painting on, replays the stroke animation from the start and greys out the clear
    /// button.
    /// </summary>
    private void StartPlay()
    {
        m_Writer.painting = true;
        m_KanjiCard.kanjiRenderer.Play();
		m_State = State.PLAYING;

        ClearButtonInteractable(false);
        
    }

    private void ClearButtonInteractable(bool interactable)
    {
		m_ClearButton.interactable = interactable;
		// Needs a CanvasGroup on the button's object; half alpha marks the button as disabled.
		m_ClearButton.GetComponent<CanvasGroup>().alpha = (interactable) ? 1 : 0.5f;
    }

    private void ShowNotificationPopup()
    {
        SceneManager.Popup("Popup", new PopupData(Localizes.GetString("YOU_SHOULD_ACCEPT_NOTIFICATION"), PopupType.OK, OnNotiPopupYes, null, PopupStyle.TEXT_ONLY, null));
    }

	private void OnTokenReceived(object sender, TokenReceivedEventArgs token)
	{
    }

	private void OnMessageReceived(object sender, MessageReceivedEventArgs e)
	{
	}

	/// <summary>
	/// Only after the user accepts this popup are the handlers for messaging tokens and messages
	/// added.
	/// </summary>
	private void OnNotiPopupYes(Controller controller)
    {
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;
    }
}
