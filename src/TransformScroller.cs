/*
 * Moves the container left by m_Speed world units per second each frame. Init stores the starting
 * speed as the base speed only once, guarded by m_Inited.
 */
using UnityEngine;

public class TransformScroller : Scroller
{
    [SerializeField]
    protected Transform m_Container;

    protected override void Init()
    {
        if (!m_Inited)
        {
            m_Inited = true;
            m_BaseSpeed = m_Speed;
        }
    }

    protected virtual void Update()
    {
        m_Container.Translate(-m_Speed * Time.deltaTime, 0, 0, Space.World);
    }
}
