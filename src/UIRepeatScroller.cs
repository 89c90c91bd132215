/*
 * Loops two UI parts horizontally by moving both left along their own axes each frame. When the
 * watched part's local x falls below minus the spacing, it is placed at plus the spacing, and
 * watching switches to the other part.
 */
using UnityEngine;

public class UIRepeatScroller : MonoBehaviour
{
    [SerializeField]
    private RectTransform[] m_Parts;
    private float m_Distance;
    private int m_CurrentIndex;
    [SerializeField]
    private float m_Speed = 1;

    private void Start()
    {
        m_Distance = m_Parts[1].localPosition.x - m_Parts[0].localPosition.x;
        m_CurrentIndex = 0;
    }

    private void Update()
    {
        m_Parts[0].Translate(-m_Speed * Time.deltaTime, 0, 0);
        m_Parts[1].Translate(-m_Speed * Time.deltaTime, 0, 0);

        if (m_Parts[m_CurrentIndex].localPosition.x < -m_Distance)
        {
            // With a distance of 500, a part at -501 is set to x 500 with its y kept and its z set
            // to 0.
            m_Parts[m_CurrentIndex].transform.localPosition = new Vector3(m_Distance, m_Parts[m_CurrentIndex].transform.localPosition.y, 0);
            m_CurrentIndex = 1 - m_CurrentIndex;
        }
    }
}
