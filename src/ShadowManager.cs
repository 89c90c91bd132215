/*
 * Chooses in Awake which serialized shadow object the shadow property exposes, using the goal
 * variant in football mode.
 */
using UnityEngine;

public class ShadowManager : MonoBehaviour
{
    [SerializeField] GameObject m_Shadow;
    [SerializeField] GameObject m_ShadowGoal;

    public GameObject shadow { get; protected set; }

    void Awake()
    {
        if (GameController.footballMode)
        {
            shadow = m_ShadowGoal;
        }
        else
        {
            shadow = m_Shadow;
        }
    }
}
