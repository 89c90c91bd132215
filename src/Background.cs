/*
 * Scales every scroller by one speed factor and remembers that factor, so Resume can restore the
 * speeds after Pause sets them to zero.
 */
using UnityEngine;

public class Background : MonoBehaviour
{
    [SerializeField]
    private Scroller[] m_Scrollers;

    private float m_Speed;

	public void SetSpeed(float speed)
	{
		m_Speed  = speed;
		for (int i = 0; i < m_Scrollers.Length; i++)
		{
			m_Scrollers[i].speed = speed * m_Scrollers[i].baseSpeed;
		}
	}

	public void Pause()
	{
		for (int i = 0; i < m_Scrollers.Length; i++)
		{
			m_Scrollers[i].speed = 0;
		}
	}

	public void Resume()
	{
		SetSpeed(m_Speed);
	}
}
