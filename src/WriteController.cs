/*
 * Drives kanji stroke tracing: while the button is held, a sphere follows the pointer in 2D world
 * space. On release, the stroke is judged by whether the sphere ended inside the last node.
 * Correct strokes move KanjiRenderer to the next line, or finish the kanji when none remain, and
 * every outcome is reported through the public Action callbacks. Update does nothing until the
 * Painter is painting, which SetKanji turns on after loading a character.
 */
using UnityEngine;

public class WriteController : MonoBehaviour
{
    [SerializeField] protected Painter m_Painter;
    [SerializeField] protected Camera m_Camera2D;
    [SerializeField] protected Transform m_Sphere;
    [SerializeField] protected KanjiRenderer m_KanjiRenderer;

    public System.Action onKanjiDone;
    public System.Action onPainterFirstPressed;
    public System.Action onStrokeTrue;
    public System.Action onStrokeFalse;

    protected KanjiSphere m_KanjiSphere;

    public void SetKanji(string kanji)
    {
        m_KanjiRenderer.SetKanji(kanji);
        m_KanjiRenderer.ShowNode(0.2f);
        // Leftover ink is cleared before painting is enabled, and the painting setter also resets
        // the sphere.
        ClearPainter();
        painting = true;
    }

    public void ClearPainter()
    {
        m_Painter.Clear();
    }

    public void ClearNodes()
    {
        m_KanjiRenderer.ClearNodes();
    }

    public void HideBack()
    {
        m_KanjiRenderer.HideBack();
    }

    public int strokeCount
    {
        get { return m_KanjiRenderer.strokeCount; }
    }

    public bool painting
    {
        get
        {
            return m_Painter.painting;
        }
        set
        {
            m_Painter.painting = value;

            // m_KanjiSphere is null until Awake runs, so the reset is skipped if painting is set
            // before that.
            if (value && m_KanjiSphere != null)
            {
                m_KanjiSphere.ResetAll();
            }
        }
    }

    void OnKanjiDone()
    {
        if (onKanjiDone != null) onKanjiDone();
    }

    void OnPainterFirstPressed()
    {
        if (onPainterFirstPressed != null) onPainterFirstPressed();
    }

    void OnStrokeTrue()
    {
        if (onStrokeTrue != null) onStrokeTrue();
    }

    void OnStrokeFalse()
    {
        if (onStrokeFalse != null) onStrokeFalse();
    }

    void Awake()
    {
        // Only the first-press event comes from the Painter; the stroke and done events are raised
        // from Update.
        m_Painter.onPainterFirstPressed = OnPainterFirstPressed;
        m_KanjiSphere = m_Sphere.GetComponent<KanjiSphere>();
    }

    void Update()
    {
        if (m_Painter.painting)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // A new press restarts node tracking at index 0. Because of the else-if chain, the
                // sphere is not moved on the press frame itself.
                m_KanjiSphere.index = 0;
            }
            else if (Input.GetMouseButton(0))
            {
                Vector3 worldPoint = m_Camera2D.ScreenToWorldPoint(Input.mousePosition);
                // ScreenToWorldPoint keeps the camera's depth, so z is forced to 0 to keep the
                // sphere on the drawing plane.
                m_Sphere.position = new Vector3(worldPoint.x, worldPoint.y, 0);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // Ink is cleared on every release, whether the stroke was right or wrong.
                m_Painter.Clear();

                if (m_KanjiSphere.insideLastNode)
                {
                    OnStrokeTrue();
                    // NextNode returns true while strokes remain. The sphere is then reset and
                    // given the new current line; false means the last stroke was traced.
                    if (m_KanjiRenderer.NextNode())
                    {
                        m_KanjiSphere.ResetAll();
                        m_KanjiSphere.line = m_KanjiRenderer.currentLine;
                    }
                    else
                    {
                        OnKanjiDone();
                    }
                }
                else
                {
                    OnStrokeFalse();
                }
            }
        }
    }
}
