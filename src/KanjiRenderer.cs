/*
 * Loads one character's stroke points from a text asset and draws them with one LineRenderer per
 * stroke, either all at once, one start node at a time, or animated segment by segment. SetKanji
 * fills m_PositionBuffer, which every other path reads, so it must run before Show, ShowNode or
 * Play. Animation runs Play, NextPlay and SetupPlay, then UpdatePlay each frame until a segment is
 * done, when it calls NextPlay again. Pauses between strokes and the loop restart go through
 * Invoke, which ClearFront cancels.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Per-point marker that CreateNode fills with its stroke number, point index and whether it is the
/// stroke's last point.
/// </summary>
public class KanjiNode : MonoBehaviour
{
    public int line { get; set; }
    public int index { get; set; }
    public bool isLast { get; set; }
}

public class KanjiRenderer : MonoBehaviour
{
    // 漢字
    [SerializeField]
    private string m_Kanji;
    // 線表示
    [SerializeField]
    private float m_LineDrawSpeed = 100f;
    // 次の線を呼び出すまでの時間（秒）
    [SerializeField]
    private float m_NextLineDelay = 0.3f;
    /// <summary>
    /// Seconds after the last stroke finishes before Play restarts, used only when m_Loop is set.
    /// </summary>
    [SerializeField]
    private float m_LoopDelay = 0.5f;
    // 背面文字の透明度
    [SerializeField]
    private float m_BehindTextAlpha = 0.2f;
    // 背面文字を表示するか
    [SerializeField]
    private bool m_BehindText = true;
    [SerializeField]
    private bool m_Loop = true;
    /// <summary>
    /// Sort order of faded lines; lines with alpha exactly 1 get one more, so the animated strokes
    /// sort above a faded backing.
    /// </summary>
    [SerializeField]
    private int m_SortingOrder = 1;

    [SerializeField]
    private GameObject m_LinePrefab;     // 線のプレハブ
    [SerializeField]
    private GameObject m_NodePrefab;     // 画の始点のプレハブ
    [SerializeField]
    private Transform m_PaintBrush;      // 筆（追跡アニメーション時に現れるハンドル）

    // 線を引く座標情報
    private List<List<Vector3>> m_PositionBuffer = new List<List<Vector3>>();
    // 追跡アニメーション用の線リスト
    private List<LineRenderer> m_FrontLines = new List<LineRenderer>();
    // 背面文字用の線リスト
    private List<LineRenderer> m_BackLines = new List<LineRenderer>();
    // 始点のリスト
    private Dictionary<int, List<KanjiNode>> m_NodeList = new Dictionary<int, List<KanjiNode>>();

    private State m_State = State.CLEAR;
    private int m_CurrentLine = 0;
    /// <summary>
    /// Index of the current segment's start point within its stroke; -1 means no segment has
    /// started, so the next NextPlay begins at point 0.
    /// </summary>
    private int m_CurrentPos = -1;
    private float m_Distance;
    /// <summary>
    /// Distance drawn along the current segment, compared with m_Distance to decide when the
    /// segment is done.
    /// </summary>
    private float m_Counter;
    private Vector3 m_Point1;
    private Vector3 m_Point2;
    /// <summary>
    /// While this is true, a delayed NextPlay is pending, and UpdatePlay must not call NextPlay
    /// again.
    /// </summary>
    private bool m_WaitingNextLine = false;

    // 漢字
    public string kanji { get; protected set; }
    // 現在処理中の線番号
    public int currentLine { get { return m_CurrentLine; } }
    // 漢字を構成している線の本数
    public int strokeCount { get { return m_PositionBuffer.Count; } }

    private enum State
    {
        CLEAR,   // 何も描かれていない状態
        SHOW,    // 全画表示
        NODE,    // 始点だけ表示して、引く順序待ち
        PLAY,    // アニメーション再生中
    }

    /// <summary>
    /// アニメーション再生開始
    /// </summary>
    public void Play()
    {
        if (m_BehindText)
        {
            Show(m_BehindTextAlpha);
        }
        else
        {
            Clear();
        }

        // Front lines get no positions here; SetupPlay adds them one segment at a time. Create
        // also resets m_CurrentPos to -1, so NextPlay below starts at the first segment of stroke
        // 0.
        CreateFront(1, true);

        m_CurrentLine = 0;
        NextPlay();

        m_State = State.PLAY;

        ShowPaintBrush(true);
    }

    public void Show(float alpha = 1f)
    {
        Clear();
        CreateBack(alpha);

        // Setting the line past the end makes UpdatePlay return at once and currentLine report
        // every stroke as drawn.
        m_CurrentLine = m_PositionBuffer.Count;
        m_State = State.SHOW;

        ShowPaintBrush(false);
    }

    public void ShowNode(float alpha = 1f)
    {
        Clear();
        CreateBack(alpha);
        // Front lines are built complete and then hidden; NextNode reactivates one stroke at a
        // time.
        CreateFront(1, false);

        HideFront();

        m_CurrentLine = 0;
        ShowNode(m_CurrentLine, 0, true);

        m_State = State.NODE;

        ShowPaintBrush(false);
    }

    /// <summary>
    /// Needs ShowNode first, since it indexes m_FrontLines and m_NodeList by m_CurrentLine. It
    /// hides the current start node, keeps that stroke visible and moves on; with 3 strokes, calls
    /// made at stroke 0 and 1 return true, and the call at stroke 2 returns false without
    /// advancing.
    /// </summary>
    public bool NextNode()
    {
        ShowNode(m_CurrentLine, 0, false);
        m_FrontLines[m_CurrentLine].gameObject.SetActive(true);  // 一度引いた線は残しておく

        if (m_CurrentLine < m_PositionBuffer.Count - 1)
        {
            m_CurrentLine++;
            ShowNode(m_CurrentLine, 0, true);
            return true;
        }

        return false;
    }

    /// <summary>
    /// クリア
    /// すべてのパーツを削除
    /// </summary>
    public void Clear()
    {
        m_State = State.CLEAR;

        ClearNodes();
        ClearBack();
        ClearFront();
    }

    public void ClearBack()
    {
        for (var i = 0; i < m_BackLines.Count; i++)
        {
            Destroy(m_BackLines[i].gameObject);
        }

        m_BackLines.Clear();
    }

    public void ClearFront()
    {
        for (var i = 0; i < m_FrontLines.Count; i++)
        {
            Destroy(m_FrontLines[i].gameObject);
        }

        m_FrontLines.Clear();

        // With the line past the end, UpdatePlay does nothing until Play resets it to 0.
        m_CurrentLine = m_PositionBuffer.Count;
        m_WaitingNextLine = false;

        // This drops a pending NextPlay or looped Play, so cleared lines are not drawn again.
        CancelInvoke();

        ShowPaintBrush(false);
    }

    public void SetKanji(string kanji)
    {
        Read(kanji);
        Clear();
    }

    public void SetKanji()
    {
        SetKanji(m_Kanji);
    }

    public void HideFront()
    {
        for (var i = 0; i < m_FrontLines.Count; i++)
        {
            m_FrontLines[i].gameObject.SetActive(false);  // 再度表示しやすいようにDestroyしない
        }
    }

    public void HideBack()
    {
        for (var i = 0; i < m_BackLines.Count; i++)
        {
            m_BackLines[i].gameObject.SetActive(false);  // 再度表示しやすいようにDestroyしない
        }
    }

    public void ClearNodes()
    {
        foreach (KeyValuePair<int, List<KanjiNode>> node in m_NodeList)
        {
            foreach (KanjiNode n in node.Value)
            {
                Destroy(n.gameObject);
            }
        }
        m_NodeList.Clear();
    }

    private void ShowNode(int line, int index, bool show)
    {
        // Nodes exist only after CreateBack, the one caller of Create that builds them.
        m_NodeList[line][index].GetComponent<MeshRenderer>().enabled = show;
    }

    /// <summary>
    /// 漢字の形状情報を読み込む
    /// </summary>
    private void Read(string kanji)
    {
        m_PositionBuffer.Clear();

        // The asset name is the first character's code as five lowercase hex digits, e.g. 一
        // (U+4E00) loads Kanji/04e00; other characters in the string are ignored. An empty string
        // or a missing asset throws here.
        string text = Resources.Load<TextAsset>(string.Format("Kanji/{0}", GetEscapeSequence(kanji[0]))).text;

        // Strokes split on blank lines and points on single line breaks, both built from
        // Environment.NewLine, so the file's line endings must match the platform's.
        var lines = text.Split(new string[] { Environment.NewLine + Environment.NewLine }, StringSplitOptions.None);
        for (var i = 0; i < lines.Length; i++)
        {
            m_PositionBuffer.Add(new List<Vector3>());

            var vertexes = lines[i].Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

            for (var k = 0; k < vertexes.Length; k++)
            {
                var pos = vertexes[k].Split(new char[] { ' ' });
                // Each point is "x y" in invariant culture; z stays 0.
                m_PositionBuffer[i].Add(new Vector3(float.Parse(pos[0], CultureInfo.InvariantCulture), float.Parse(pos[1], CultureInfo.InvariantCulture)));
            }
        }

        this.kanji = kanji;
    }

    private void CreateBack(float alpha)
    {
        Create(ref m_BackLines, alpha, false, true);
    }

    private void CreateFront(float alpha, bool anim)
    {
        Create(ref m_FrontLines, alpha, anim, false);
    }

    /// <summary>
    /// 線を生成
    /// </summary>
    private void Create(ref List<LineRenderer> lines, float alpha, bool anim, bool node)
    {
        var line = 0;

        foreach (var points in m_PositionBuffer)
        {
            // Each stroke gets its own child line object, reset to an identity local transform.
            var inst = Instantiate(m_LinePrefab, transform);
            inst.transform.localPosition = Vector3.zero;
            inst.transform.localRotation = Quaternion.identity;
            inst.transform.localScale = Vector3.one;

            LineRenderer line_r = inst.GetComponent<LineRenderer>();
            line_r.sortingOrder = alpha == 1 ? m_SortingOrder + 1 : m_SortingOrder;
            lines.Add(line_r);

            var c1 = line_r.startColor;
            c1.a = alpha;
            line_r.startColor = c1;

            var c2 = line_r.endColor;
            c2.a = alpha;
            line_r.endColor = c2;

            // アニメーションの場合は、描画中に座標を設定するのでここでは何もしない
            if (!anim)
            {
                line_r.positionCount = points.Count;
                line_r.SetPositions(points.ToArray());
            }

            // Only back lines get nodes: one per point, grouped by stroke in m_NodeList.
            if (node)
            {
                for (var i = 0; i < points.Count; i++)
                {
                    CreateNode(line, i, (i == points.Count - 1), points[i]);
                }
            }

            line++;
        }

        m_CurrentPos = -1;
    }

    private void CreateNode(int line, int index, bool isLast, Vector3 pos)
    {
        var node_inst = Instantiate(m_NodePrefab, transform);
        node_inst.transform.position = pos;
        KanjiNode node = node_inst.GetComponent<KanjiNode>();
        node.line = line;
        node.index = index;
        node.isLast = isLast;

        if (!m_NodeList.ContainsKey(line))
        {
            m_NodeList.Add(line, new List<KanjiNode>());
        }

        m_NodeList[line].Add(node);
    }

    private void Awake()
    {
        // Caps the frame rate at 60; UpdatePlay scales by Time.deltaTime, so drawing speed holds
        // either way.
        Application.targetFrameRate = 60;

        // A character set in the inspector is loaded and shown in full on start.
        if (!string.IsNullOrEmpty(m_Kanji))
        {
            SetKanji();
            Show();
        }
    }

    private void Update()
    {
        switch (m_State)
        {
            case State.NODE:
                UpdateNode();
                break;

            case State.PLAY:
                UpdatePlay();
                break;
        }
    }

    private void UpdateNode()
    {

    }

    private void UpdatePlay()
    {
        if (m_CurrentLine >= m_PositionBuffer.Count)
        {
            return;
        }

        // Each frame the counter grows by m_LineDrawSpeed times deltaTime; speed 100 at 60 fps
        // adds about 1.67, so a 50-unit segment takes about 30 frames. Lerp clamps the fraction to
        // 1, so the tip stops at m_Point2.
        if (m_Counter <= m_Distance)
        {
            m_Counter += m_LineDrawSpeed * Time.deltaTime;

            var p = Vector3.Lerp(m_Point1, m_Point2, m_Counter / m_Distance);
            // The line's last two positions are the segment start and the moving tip; earlier
            // positions keep their finished points.
            m_FrontLines[m_CurrentLine].SetPosition(m_CurrentPos, m_Point1);
            m_FrontLines[m_CurrentLine].SetPosition(m_CurrentPos + 1, p);

            if (m_PaintBrush != null)
            {
                m_PaintBrush.position = p;
            }
        }
        else
        {
            // Segment done: advance unless a delayed NextPlay is already scheduled.
            if (!m_WaitingNextLine)
            {
                NextPlay();
            }
        }
    }

    private void ShowPaintBrush(bool show)
    {
        if (m_PaintBrush != null)
        {
            m_PaintBrush.gameObject.SetActive(show);
        }
    }

    /// <summary>
    /// アニメーションの再生状態を設定
    /// </summary>
    private void NextPlay()
    {
        m_CurrentPos++;

        // No next point means the stroke is done; with 3 points, positions 0 and 1 start segments
        // and position 2 ends the stroke.
        if (m_CurrentPos + 1 >= m_PositionBuffer[m_CurrentLine].Count)
        {
            m_CurrentLine++;
            m_CurrentPos = -1;

            m_WaitingNextLine = true;

            // After the last stroke the line index stays past the end, so UpdatePlay stops;
            // without m_Loop nothing restarts it.
            if (m_CurrentLine >= m_PositionBuffer.Count)
            {
                if (m_Loop)
                {
                    // Invoke finds the method by its name string, so renaming Play or NextPlay
                    // breaks the loop and the stroke delay.
                    Invoke("Play", m_LoopDelay);
                }
            }
            else
            {
                Invoke("NextPlay", m_NextLineDelay);
            }
        }
        else
        {
            SetupPlay();
        }
    }

    private void SetupPlay()
    {
        m_WaitingNextLine = false;

        // The first segment needs two positions and each later one adds one, so a stroke of n
        // points ends with n positions.
        if (m_FrontLines[m_CurrentLine].positionCount == 0)
        {
            m_FrontLines[m_CurrentLine].positionCount = 2;
        }
        else
        {
            m_FrontLines[m_CurrentLine].positionCount += 1;
        }

        m_Point1 = m_PositionBuffer[m_CurrentLine][m_CurrentPos];
        m_Point2 = m_PositionBuffer[m_CurrentLine][m_CurrentPos + 1];
        m_Counter = 0f;
        m_Distance = Vector3.Distance(m_Point1, m_Point2);

        // Draws the segment's start right away instead of waiting for the next Update.
        UpdatePlay();
    }

    private string GetEscapeSequence(char c)
    {
        return ((int)c).ToString("X5").ToLower();
    }
}
