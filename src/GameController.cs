/*
 * Runs one quiz battle against a monster. OnActive builds the session data, spawns the monster,
 * loads HP and damage, sets up the UI and music, then CoStart plays the entrance and calls Next.
 * Each word ends through OnCorrectAnswer, which is protected and so reached from derived classes,
 * or through the Timer's onTimeUp callback. m_State lets only the first of the two count, and Next
 * sets it back to PLAYING. The battle ends in Win when the words run out, or in Lose when HP
 * reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;
using TMPro;

public class GameController : SS.Scene.Controller {
	[SerializeField]
	protected GameObject m_MonsterObject = null;
	[SerializeField]
	protected GameObject m_Hit = null;
	[SerializeField]
	protected GameObject m_Appear = null;
	[SerializeField]
	protected ShadowManager m_Shadows = null;
	[SerializeField]
	protected Slider m_MonsterHP = null;
	[SerializeField]
	protected Slider m_PlayerHP = null;
	[SerializeField]
	protected Slider m_PlayerExp = null;
	[SerializeField]
	protected Timer m_Timer = null;
	[SerializeField]
	protected Camera m_GameCamera = null;
	[SerializeField]
	protected Rigidbody m_Stone = null;
	[SerializeField]
	protected SpriteRenderer m_StoneRenderer = null;
	[SerializeField]
	protected SkeletonManager m_SkeletonManager = null;
	[SerializeField]
	protected TextMeshProUGUI m_KanjiCounter = null;
	[SerializeField]
	protected TextMeshProUGUI m_PlayerLevelText = null;
	[SerializeField]
	protected TextMeshProUGUI m_PlayerHpText = null;
	[SerializeField]
	protected RectTransform m_ExpText = null;
	[SerializeField]
	protected RectTransform m_DamageText = null;
	[SerializeField]
	protected RectTransform m_LevelUpText = null;
	[SerializeField]
	protected Sprite m_BallSprite = null;
	[SerializeField]
	protected GameObject m_CrackGlass = null;

	protected SkeletonAnimation m_Monster;
	protected State m_State;
	protected int m_Hp;
	protected int m_Damage = 160;

	protected Vector3 m_StoneForce = new Vector3(0f, 200f, 500f);
	protected Vector3 m_StoneTorque = new Vector3(0f, 0f, 30f);
	protected Vector3 m_StonePos;
	/// <summary>
	/// Total throw time: CoCorrectAnswer plays the attack sound at 0.15 s and shows the hit at 0.25
	/// s.
	/// </summary>
	protected float m_StoneDuration = 0.25f;

	/// <summary>
	/// Anchored positions for the monster HP slider, chosen in SetUI: normal or football in map
	/// mode, boss in challenge mode.
	/// </summary>
	protected Vector2 m_MonsterHpNormal = new Vector2(0f, 450f);
	protected Vector2 m_MonsterHpFootball = new Vector2(9f, 470f);
	protected Vector2 m_MonsterHpBoss = new Vector2(0f, 510f);

	protected GameData m_Data;
	protected float m_StartTime;

	/// <summary>
	/// Static, so the setting outlives the scene; when true, the stone shows the ball sprite and
	/// the HP slider uses the football position.
	/// </summary>
	public static bool footballMode = false;

	public GameController() {
	}

	public override string SceneName() {
		return string.Empty;
	}

	public override void OnActive(SS.Scene.Data data) {
		// Order matters: SetMonster reads m_Data, and SetUI writes the damage text from m_Damage,
		// which SetProperties loads.
		SetData(data);
		SetMonster();
		SetProperties(data);
		SetUI();
		SetBGM();
		SetFootballMode();

		StartCoroutine(CoStart());

		if (AdsWrapper.instance != null) {
			AdsWrapper.instance.RequestInterstitial();
		}
	}
	
	protected virtual void SetData(SS.Scene.Data data) {
		// No data means a default writing map stage, level 5 unit 1, with that unit's word list.
		if (data == null) {
			m_Data = new GameData(5, 1, MapMode.WRITING);
			m_Data.words =
				new List<KanjiData>(Kanjis.levelDict[m_Data.level][m_Data.unit]);
		}else {
			m_Data = (GameData)data;

			// don't swap list when go to Lose or Win screens
			if (m_Data.revived == 0) {
				switch (m_Data.gameMode) {
				case GameMode.MAP:
					m_Data.words = new List<KanjiData>(Kanjis.levelDict[m_Data.level][m_Data.unit]);

					break;
				case GameMode.CHALLENGE:
					m_Data.words = SortRandom(new List<KanjiData>(Kanjis.rawData));

					break;
				}
			}else {
				// cannot finish ontimeup function
				// so the index should be subtracted 1
				m_Data.index--;
			}
		}
	}

	/// <summary>
	/// Returns a shuffled copy: each pass moves one random remaining item to the output, so every
	/// input item appears once and the input list is left unchanged.
	/// </summary>
	protected List<KanjiData> SortRandom(List<KanjiData> words) {
		List<KanjiData> temp = new List<KanjiData>(words);
		List<KanjiData> output = new List<KanjiData>();

		while (temp.Count > 0) {
			int index = Random.Range(0, temp.Count);
			output.Add(temp[index]);
			temp.RemoveAt(index);
		}

		return output;
	}

	protected virtual void SetMonster() {
		switch (m_Data.gameMode) {
		case GameMode.MAP:

			// Map battles pick the monster by level; challenge battles pick a boss through
			// GetBossId, which derived classes can override.
			m_Monster = SkeletonAnimation.AddToGameObject(m_MonsterObject, m_SkeletonManager.GetMonsterSkeleton(m_Data.level));

			break;
		case GameMode.CHALLENGE:

			m_Monster = SkeletonAnimation.AddToGameObject(m_MonsterObject, m_SkeletonManager.GetBossSkeleton(GetBossId()));

			break;
		}
	}

	protected virtual int GetBossId() {
		return 0;
	}

	protected virtual void SetProperties(SS.Scene.Data data) {
		m_Hp = UserLogic.GetMaxHp();

		m_Timer.onTimeUp = OnTimeUp;
		m_StonePos = m_Stone.transform.position;
		// Damage comes from the Monsters entry keyed by the map mode's name and the level; it
		// replaces the field's initial 160.
		m_Damage = Monsters.Get(m_Data.mapMode.ToString(), m_Data.level).damage;
		m_StartTime = Time.realtimeSinceStartup;
		RefreshHp();
		RefreshExp();
		RefreshLevel();
	}

	protected virtual void SetUI() {
		m_MonsterHP.value = 1f;
		m_PlayerHP.value = 1f;
		m_KanjiCounter.text = string.Empty;
		m_DamageText.GetComponent<TextMeshProUGUI>().text = string.Format("-{0} HP", m_Damage);

		Vector2 pos = Vector2.zero;

		switch (m_Data.gameMode) {
		case GameMode.MAP:
			pos = footballMode ? m_MonsterHpFootball : m_MonsterHpNormal;

			break;
		case GameMode.CHALLENGE:
			pos = m_MonsterHpBoss;

			break;
		}

		m_MonsterHP.GetComponent<RectTransform>().anchoredPosition = pos;
	}

	protected virtual void SetBGM() {
		switch (m_Data.gameMode) {
		case GameMode.MAP:
			AudioManager.instance.PlayBgm(Const.BGM_GAME_MAP, Const.GAME_BGM_VOLUME_SCALE);
			break;
		case GameMode.CHALLENGE:
			AudioManager.instance.PlayBgm(Const.BGM_GAME_BOSS, Const.GAME_BGM_VOLUME_SCALE);
			break;
		}
	}

	protected virtual void SetFootballMode() {
		if (footballMode) {
			m_StoneRenderer.sprite = m_BallSprite;
		}
	}

	protected virtual IEnumerator CoStart() {
		Transform child = m_Monster.transform;
		Vector3 monsterPos = child.position;
		// The monster is moved away while hidden and put back one frame after the Appear animation
		// starts.
		child.position = new Vector3(0f, 5f, 0f);

		m_MonsterHP.gameObject.SetActive(false);
		m_Timer.gameObject.SetActive(false);

		yield return new WaitForSeconds(1f);

		PlayAnim(Const.APPEAR, false);

		yield return 0;

		child.position = monsterPos;
		AudioManager.instance.PlaySfx("sfx_appear");
		m_Shadows.shadow.transform.DOScale(Vector3.one, 0.04f);

		yield return new WaitForSeconds(0.04f);

		m_MonsterHP.gameObject.SetActive(true);
		m_Timer.gameObject.SetActive(true);
		ShakeCamera();
		m_Appear.SetActive(true);

		Next();
	}

	public override void OnKeyBack() {
		// Pauses by setting Time.timeScale to zero, which also stalls the WaitForSeconds steps in
		// this class's coroutines; PauseController.OnHidden restores both the speed and the shield
		// colour.
		SS.Scene.SceneManager.ShieldColor = Const.SHIELD_COLOR_PAUSE;
		SS.Scene.SceneManager.Popup(PauseController.PAUSE_SCENE_NAME, m_Data);
		Time.timeScale = 0f;
	}

	protected virtual void OnCorrectAnswer() {
		// Ignores a second decision on the same word, such as a time-out that arrived first.
		if (m_State == State.DECIDED) {
			return;
		}
		m_State = State.DECIDED;

        m_Data.timeBonus += m_Timer.GetTime();
		StartCoroutine(CoCorrectAnswer());
	}

	protected virtual void RefreshLevel() {
		m_PlayerLevelText.text = UserLogic.user.level.ToString();
	}

	protected virtual void RefreshExp() {
		m_PlayerExp.value = UserLogic.ExpProgress();
	}

	protected virtual void RefreshHp() {
		m_PlayerHpText.text = m_Hp.ToString();
	}

	protected virtual IEnumerator CoCorrectAnswer() {
		m_Stone.position = m_StonePos;
		m_Stone.rotation = Quaternion.identity;
		// The last throw's motion is dropped, so each throw starts from rest.
		m_Stone.velocity = Vector3.zero;
		m_Stone.angularVelocity = Vector3.zero;
		m_Stone.AddForce(m_StoneForce);
		m_Stone.AddTorque(m_StoneTorque);

        // Completes any leftover fade from the previous throw, then makes the stone opaque again,
        // since each throw ends by fading it to zero.
        m_StoneRenderer.DOKill(true);
		m_StoneRenderer.color = Color.white;

        yield return new WaitForSeconds(m_StoneDuration - 0.1f);

		AudioManager.instance.PlaySfx("sfx_attack");

		yield return new WaitForSeconds(0.1f);

		m_Hit.SetActive(true);
		PlayAnim(Const.HIT, false);

		// The monster bar drops to the share of words still ahead: with 10 words, index 0 gives
		// 0.9 and the last word gives 0.
		m_MonsterHP.value = (float)(m_Data.words.Count - 1 - m_Data.index) / m_Data.words.Count;

		m_Timer.Pause();

		// A true result means a level-up, which refills HP to the maximum UserLogic now reports.
		if (UserLogic.AddExp()) {
			m_Hp = UserLogic.GetMaxHp();
			AudioManager.instance.PlaySfx("sfx_level_up");

			RefreshExp();
			RefreshLevel();
			RefreshHp();

			FlyText(m_LevelUpText);

			yield return new WaitForSeconds(0.667f);

			HideText(m_LevelUpText);
		}else {
			RefreshExp();
			FlyText(m_ExpText);

			yield return new WaitForSeconds(0.667f);

			HideText(m_ExpText);
		}

		m_Hit.SetActive(false);
		m_StoneRenderer.DOFade(0f, 0.3f);

		// Next returns false after the last word, which ends the battle in a win.
		if (!Next()) {
			Win();
		}
	}

	/// <summary>
	/// Puts the label back at its anchor origin at full opacity, which undoes the last HideText
	/// fade, and slides it up 60 units over 0.667 s.
	/// </summary>
	protected void FlyText(RectTransform t) {
		TextMeshProUGUI tmpText = t.GetComponent<TextMeshProUGUI>();

		t.anchoredPosition = Vector2.zero;
		t.DOAnchorPosY(60f, 0.667f).SetEase(Ease.OutExpo);
		tmpText.alpha = 1f;
	}

	protected void HideText(RectTransform t) {
		t.GetComponent<TextMeshProUGUI>().DOFade(0f, 0.3f).SetEase(Ease.OutExpo);
	}

	protected bool Next() {
		// index starts at -1, so the first call shows word 0; an empty list makes the first call
		// return false.
		if (m_Data.index < m_Data.words.Count - 1) {
            m_Data.index++;

            m_State = State.PLAYING;
            // Subclasses prepare the new word in OnNext before the timer is reset; OnLateNext runs
            // after the counter and the idle animation are set.
            OnNext();

			m_Timer.SetTime(GetAnswerMaxTime());
            m_KanjiCounter.text = string.Format("{0}/{1}", m_Data.index + 1, m_Data.words.Count);

			PlayAnim(Const.IDLE, true);

            OnLateNext();

			return true;
		}else {
			return false;
		}
	}

	protected virtual void OnNext() {
	}

    protected virtual void OnLateNext() {
    }

	protected virtual float GetAnswerMaxTime() {
		return 6f;
	}

	protected virtual void OnTimeUp() {
		if (m_State == State.DECIDED) {
			return;
		}

        m_Data.wrong++;
		m_State = State.DECIDED;

		StartCoroutine(CoTimeUp());
	}

	protected virtual IEnumerator CoTimeUp() {
		PlayAnim(Const.ATTACK, false);

		m_Timer.Pause();
		AudioManager.instance.PlaySfx("sfx_glass_crack");

		yield return new WaitForSeconds(0.04f);

		m_CrackGlass.SetActive(true);
		ShakeCamera();

		DecreasePlayerHp();

		FlyText(m_DamageText);

		yield return new WaitForSeconds(0.3f);

		m_CrackGlass.SetActive(false);

		yield return new WaitForSeconds(0.5f);

		HideText(m_DamageText);

        // HP is checked before advancing, so a time-out on the last word still wins when HP
        // remains.
        if (m_Hp == 0) {
			Lose();
		}else if (!Next()) {
			Win();
		}
	}

	protected void DecreasePlayerHp() {
		// Clamped at zero: 100 HP minus 160 damage leaves 0, which CoTimeUp reads as a loss.
		m_Hp -= m_Damage;
		if (m_Hp < 0) {
			m_Hp = 0;
		}

		RefreshHp();

		m_PlayerHP.GetComponent<Animation>().Play();
		// The slider eases to the remaining share of max HP; OnPlayerHpDecreased stops the bar's
		// Animation when the tween completes.
		m_PlayerHP.DOValue((float)m_Hp / UserLogic.GetMaxHp(), 0.3f).SetEase(Ease.OutExpo).OnComplete(OnPlayerHpDecreased);
	}

	protected void OnPlayerHpDecreased() {
		m_PlayerHP.GetComponent<Animation>().Stop();
	}

	protected void GetPlayTime() {
		// Adds the real time elapsed since SetProperties to a static total; paused time counts
		// because realtimeSinceStartup ignores timeScale.
		BaseResultController.PlayTime += Time.realtimeSinceStartup - m_StartTime;
	}

	protected void Win() {
		GetPlayTime();
		
		PlayAnim(Const.DEATH, true);
		AudioManager.instance.PlaySfx("sfx_yeah");

		OnWin();
	}

	protected void Lose() {
		GetPlayTime();

		PlayAnim(Const.IDLE, true);
		AudioManager.instance.PlaySfx("sfx_cartoon_laugh");

		OnLose();
	}

	protected virtual void OnWin() {
		switch (m_Data.gameMode) {
		case GameMode.MAP:

			SS.Scene.SceneManager.LoadScene(WinController.WIN_SCENE_NAME, m_Data);

			break;
		case GameMode.CHALLENGE:

			SS.Scene.SceneManager.LoadScene("ChallengeWin", m_Data);

			break;
		}
	}

	protected virtual void OnLose() {
		switch (m_Data.gameMode) {
		case GameMode.MAP:

			SS.Scene.SceneManager.LoadScene("Lose", m_Data);

			break;
		case GameMode.CHALLENGE:

			SS.Scene.SceneManager.LoadScene("ChallengeLose", m_Data);

			break;
		}
	}

	protected void PlayAnim(string anim, bool loop) {
        // loop is set first because assigning AnimationName starts the clip with the component's
        // current loop flag.
        m_Monster.loop = loop;
        m_Monster.AnimationName = anim;
	}

	protected void ShakeCamera() {
		m_GameCamera.transform.DOShakePosition(0.5f, new Vector3(0.2f, 0.2f, 0f), 10, 90, false, true);
	}

	/// <summary>
	/// PLAYING accepts one decision for the current word; DECIDED ignores further answers and
	/// time-outs until Next.
	/// </summary>
	protected enum State {
		PLAYING,
		DECIDED
	}

}
