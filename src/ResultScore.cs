/*
 * Shows the result score and the remaining time bonus. After a 1.5-second delay, Update moves the
 * bonus into the score at Speed units per second and refreshes the texts each frame. SetStar
 * lights a share of the stars matching WordScore over MaxWordScore.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResultScore : MonoBehaviour {
    [SerializeField]
    private GameObject[] m_Stars;
    [SerializeField]
    private TextMeshProUGUI m_Score;
    [SerializeField]
    private TextMeshProUGUI m_TimeBonus;

    private float m_WaitingTime = 1.5f;

    private float _wordScore = 0;
    private int _maxWordScore = 0;
    private float _timeBonus = 0;
    private float _speed = 0;

    public float WordScore
    {
        get => _wordScore;
        set => _wordScore = value;
    }

    public int MaxWordScore
    {
        get => _maxWordScore;
        set => _maxWordScore = value;
    }

    public float TimeBonus
    {
        get => _timeBonus;
        set => _timeBonus = value;
    }

    public float Speed
    {
        get => _speed;
        set => _speed = value;
    }

    private void Update() {
        m_WaitingTime -= Time.deltaTime;
        // Draining stops once the bonus is no longer positive.
        if (_timeBonus > 0 & m_WaitingTime < 0) {
            _timeBonus -= Time.deltaTime * _speed;
            _wordScore += Time.deltaTime * _speed;
            SetUI();
        }
    }

    public void SetUI() {
        if (m_TimeBonus != null) {
            // Clamps a bonus that went below zero in the last drain step, so it shows 0.
            if (_timeBonus < 0) _timeBonus = 0;
            m_TimeBonus.text = string.Format("<#FF6040FF>THƯỞNG THỜI GIAN:</color> {0}<size=20>s</size>",
                                             Mathf.RoundToInt(_timeBonus));
        }

        if (m_Score != null) {
            m_Score.text = Mathf.RoundToInt(_wordScore)+"";
        }
    }

    public void SetStar() {
        if (m_Stars.Length > 0) {
            // The cast truncates; e.g. score 70 of 100 with 3 stars gives 0.7 × 3 = 2.1, so 2
            // stars are lit.
            int number = (int)((_wordScore / _maxWordScore) * m_Stars.Length);
            for (int i = 0; i < m_Stars.Length; i++) {
                m_Stars[i].SetActive(i < number);
            }
        }
    }
}
