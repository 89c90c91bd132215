/*
 * Runs the kanji-writing game scene on top of GameController, and declares two plain data holders,
 * LevelData and MonsterData. For each question, OnNext loads the current word's kanji into the
 * writer and shows its Chinese-Vietnamese text. The answer time limit comes from that kanji's
 * stroke count. Writer events are wired in SetProperties: a finished kanji counts as a correct
 * answer, and each stroke plays a right or wrong sound. Correct answer and time-up both stop
 * painting, and both return early if the state is already DECIDED.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class LevelData
{
    public int level;
    public int exp;
    public int hp;
}

public class MonsterData
{
    public string mode;
    public int level;
    public int damage;
}

public class GameWriteController : GameController
{

    #region Attributes
    public const string GAMEWRITE_SCENE_NAME = "GameWrite";
    [SerializeField] private TextMeshProUGUI m_ChineseVietnamese = null;
    [SerializeField] private WriteController m_Writer = null;
    // UPFT TUTORIAL
    [SerializeField]
    private RectTransform m_Finger = null;
    #endregion

    public override string SceneName()
    {
        return GAMEWRITE_SCENE_NAME;
    }

    protected override void SetData(SS.Scene.Data data)
    {
        base.SetData(data);
    }

    protected override void SetProperties(SS.Scene.Data data)
    {
        base.SetProperties(data);
        // A completed kanji goes straight into OnCorrectAnswer, so finishing the drawing is the
        // only path to a correct answer here.
        m_Writer.onKanjiDone += OnCorrectAnswer;
        m_Writer.onPainterFirstPressed += OnPainterFirstPressed;
        m_Writer.onStrokeTrue += OnStrokeTrue;
        m_Writer.onStrokeFalse += OnStrokeFalse;
    }

    protected override void SetUI()
    {
        base.SetUI();
        m_ChineseVietnamese.text = string.Empty;
    }

    protected override void OnNext()
    {
        m_Writer.SetKanji(m_Data.words[m_Data.index].kanji);
        m_ChineseVietnamese.text = m_Data.words[m_Data.index].chineseVietnamese;
    }

    protected override void OnLateNext()
    {
        // UPFT TUTORIAL
        if (m_Data.level == 5 && m_Data.unit == 1 && m_Data.index == 0)
        {
            // For the tutorial word (level 5, unit 1, first word), the finger hint appears and the
            // timer pauses until the player's first press.
            m_Finger.gameObject.SetActive(true);
            m_Timer.Pause();
        }
    }

    protected override float GetAnswerMaxTime()
    {
        // Reads the stroke count of whatever kanji the writer currently holds.
        return GameLogic.GetAnswerDurationByKanjiStrokeCount(m_Writer.strokeCount);
    }

    protected void OnPainterFirstPressed()
    {
        if (m_State != State.DECIDED)
        {
            // UPFT TUTORIAL
            if (m_Data.level == 5 && m_Data.unit == 1 && m_Data.index == 0 && m_Finger.gameObject.activeInHierarchy)
            {
                // The activeInHierarchy check means the timer is unpaused only while the hint is
                // still showing, so later presses leave the timer alone.
                m_Finger.gameObject.SetActive(false);
                m_Timer.UnPause();
            }
            m_Writer.HideBack();
        }
    }

    protected override void OnCorrectAnswer()
    {
        if (m_State == State.DECIDED)
            return;

        // Painting is switched off before base handling, so the player can draw no more strokes
        // for this word.
        m_Writer.painting = false;
        base.OnCorrectAnswer();
    }

    protected override void OnTimeUp()
    {
        if (m_State == State.DECIDED)
            return;

        m_Writer.painting = false;
        // Logs the word's own index field, not its position m_Data.index in the word list.
        FbaLogEvent.WrongKanji(m_Data.words[m_Data.index].index.ToString());
        base.OnTimeUp();
    }

    protected void OnStrokeTrue()
    {
        AudioManager.instance.PlaySfx("sfx_stroke_true", 1f);

        // First Stroke Plays
        if (PlayerPrefs.GetInt("KEY_FIRST_STROKE_DONE_PLAY", 0) == 0)
        {
            // The saved flag means the FirstStrokeDone event is logged only on the first correct
            // stroke ever recorded in PlayerPrefs.
            PlayerPrefs.SetInt("KEY_FIRST_STROKE_DONE_PLAY", 1);
            PlayerPrefs.Save();
            FbaLogEvent.FirstStrokeDone("Play");
        }
    }

    protected void OnStrokeFalse()
    {
        AudioManager.instance.PlaySfx("sfx_stroke_false", 1f);
    }

    protected override void OnWin()
    {
        base.OnWin();
        m_Writer.ClearNodes();
    }

    protected override void OnLose()
    {
        base.OnLose();
        m_Writer.ClearNodes();
    }
}
