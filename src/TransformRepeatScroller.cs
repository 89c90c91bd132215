/*
 * Loops two parts horizontally while the container scrolls left. When the watched part's world x
 * drops below minus the spacing between the parts, it moves right by twice that spacing, and the
 * other part becomes the one watched.
 */
using UnityEngine;

public class TransformRepeatScroller : TransformScroller
{
    [SerializeField]
    private Transform[] m_Parts;
    private float m_Distance;
    private int m_CurrentIndex;

    protected override void Init()
    {
        if (!m_Inited)
        {
            m_Inited = true;
            m_BaseSpeed = m_Speed;
            // With parts at local x 0 and 10, the distance is 10, so a part at -10.1 moves to 9.9.
            m_Distance = m_Parts[1].localPosition.x - m_Parts[0].localPosition.x;
        }
    }

    protected override void Update()
    {
        base.Update();

        if (m_Parts[m_CurrentIndex].position.x < -m_Distance)
        {
            m_Parts[m_CurrentIndex].Translate(m_Distance * 2, 0, 0, Space.World);
            m_CurrentIndex = 1 - m_CurrentIndex;
        }
    }
}
