/*
 * Repeatedly spawns copies of a sparkle image as children at random points within ±m_SizeX by
 * ±m_SizeY, each at a random scale, and destroys each copy after a short random lifetime.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SparkleEffect : MonoBehaviour
{
    [SerializeField] Image m_Sparkle;
    [SerializeField] float m_SizeX;
    [SerializeField] float m_SizeY;

    void Start()
    {
        // The interval is drawn once, so each instance spawns at its own fixed rate.
        InvokeRepeating("CreateSparkle", 0.5f, Random.Range(0.1f, 0.5f));
    }

    void CreateSparkle()
    {
        Image sparkle = Instantiate(m_Sparkle, gameObject.transform);
        RectTransform rt = sparkle.GetComponent<RectTransform>();

        rt.localPosition = new Vector3(Random.Range(-m_SizeX, m_SizeX), Random.Range(-m_SizeY, m_SizeY), 0);
        rt.localScale = Vector3.one * Random.Range(0.1f, 1.2f);

        Destroy(sparkle.gameObject, Random.Range(0.5f, 1.2f));
    }
}
