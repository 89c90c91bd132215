/*
 * Runs the meaning quiz. Each question shows a kanji with four answer texts, one of them correct.
 * OnNext fills these from GameLogic and stores the slot of the correct answer. OnAnswerButtonTap
 * compares the tapped slot with that stored slot, places the O or X marker and the frame, then
 * reports a correct answer or a time-up to the base controller. SetData shuffles the words in
 * normal mode on a first play.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using SS.Scene;

public class GameMeanController : GameController
{
	public const string GAMEMEAN_SCENE_NAME = "GameMean";

	[SerializeField]
	private TextMeshProUGUI m_Kanji;

	[SerializeField]
	private TextMeshProUGUI[] m_AnswerButtonTexts;

	[SerializeField]
	private Transform m_O;

	[SerializeField]
	private Transform m_X;

	[SerializeField]
	private Transform m_Frame;

	private int m_CorrectIndex;

	public override string SceneName() {
		return GAMEMEAN_SCENE_NAME;
	}

	protected override void SetData(Data data)
	{
		base.SetData (data);
		// The words are shuffled only when revived is 0, so a revived run keeps its order and
		// index; challenge mode is not shuffled here.
		if (m_Data.revived == 0)
		{
			switch (m_Data.gameMode)
			{
				case GameMode.NORMAL:	
					m_Data.words = SortRandom(m_Data.words);
					break;
			}
		}
	}

	protected override int GetBossId()
	{
		return 1;
	}

	protected override float GetAnswerMaxTime()
	{
		return GameLogic.GetAnswerDurationOfMeaningMode();
	}

	// callbacks
	public void OnAnswerButtonTap(int index)
	{
		// Taps are ignored in the DECIDED state, so one question can't be answered twice.
		if (m_State == State.DECIDED)
			return;

		if (index == m_CorrectIndex)
		{
			m_O.gameObject.SetActive(true);
			m_O.position = m_AnswerButtonTexts[index].transform.position;
			m_Frame.gameObject.SetActive(true);
			m_Frame.position = m_AnswerButtonTexts[index].transform.position;
			OnCorrectAnswer();

			AudioManager.instance.PlaySfx("sfx_true", 1f);
		}
		else
		{
			m_X.gameObject.SetActive(true);
			m_X.position = m_AnswerButtonTexts[index].transform.position;
			m_Frame.gameObject.SetActive(true);
			// The frame marks the correct answer rather than the tapped one, and a wrong answer
			// goes through the same OnTimeUp path as running out of time.
			m_Frame.position = m_AnswerButtonTexts[m_CorrectIndex].transform.position;
			OnTimeUp();

			AudioManager.instance.PlaySfx("sfx_false", 1f);
		}
	}
	
	
	protected override void OnNext()
	{
		m_Kanji.text = m_Data.words[m_Data.index].kanji;
		string[] answers = null;
		GameLogic.GetFourAnswersOfMeaningMode(m_Data.words, m_Data.index, out m_CorrectIndex, out answers);
		// The loop runs over the button count, so answers must hold at least that many strings.
		for (var i = 0; i < m_AnswerButtonTexts.Length; ++i) {
			m_AnswerButtonTexts[i].text = answers[i];
		}
		
		// Markers and frame are hidden so the previous question's result doesn't show on the new
		// one.
		m_O.gameObject.SetActive(false);
		m_X.gameObject.SetActive(false);
		m_Frame.gameObject.SetActive(false);
	}
}
