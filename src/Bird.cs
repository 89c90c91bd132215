/*
 * Hides this object as soon as it starts, then shows it again after m_SpawnTime seconds.
 */
using UnityEngine;

public class Bird : MonoBehaviour
{
    [SerializeField]
    private float m_SpawnTime = 0.2f;

    void Start()
    {
        gameObject.SetActive(false);
        Invoke("Appear", m_SpawnTime);
    }

    void Appear()
    {
        gameObject.SetActive(true);
    }
}
