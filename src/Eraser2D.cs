/*
 * Paints an Alpha8 mask texture, shown through a RawImage's material, by stamping a brush shape
 * along the pointer path while it is pressed. Each stroke gets its own int layer on a stack,
 * paired with its mode. A pixel shows the mode of the topmost layer that marks it: Erase writes
 * white and Recover writes clear. Init runs on the first Update, and OnPressed and OnReleased are
 * driven by UI event triggers. Undo pops a layer and redraws from the stack, Clear pushes a full
 * Recover layer, and ResetAll starts over.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Eraser2D : MonoBehaviour
{
    //マスク描画
    //stackを扱う場合、先入後出
    //バッファの最大数はstackListの数で制御する

    public struct Point
    {
        public int X;
        public int Y;
        public Point(int x, int y)
        {
            this.X = x;
            this.Y = y;
        }
    }

    /// <summary>
    /// A pixel that no layer marks counts as Recover, so it shows as clear.
    /// </summary>
    public enum Mode
    {
        Erase,
        Recover
    }

    /// <summary>
    /// The stack holds the base layer plus at most this many strokes. Before a fifth entry would be
    /// pushed, layer 1 is merged into layer 0, so only the last three strokes can be undone.
    /// </summary>
    const int MAX_UNDO = 3;

    /// <summary>
    /// 描画するマスク
    /// </summary>
    [SerializeField]
    private RawImage m_MaskTexture;  //描画先のRawImage

    /// <summary>
    /// 映るマスク(画素数は奇数がベスト)
    /// </summary>
    [SerializeField]
    private Texture2D m_MaskShape;

    /// <summary>
    /// マスク描画に適用するライトカメラ
    /// </summary>
    [SerializeField]
    private Camera m_Camera2D;

    /// <summary>
    /// 実行中フラグ
    /// </summary>
    private bool m_bPressed = false;

    /// <summary>
    /// マウスのワールド座標
    /// </summary>
    private Vector3 m_PrevMouse = Vector3.zero;

    /// <summary>
    /// マスク用テクスチャ
    /// </summary>
    private Texture2D m_Mask;

    /// <summary>
    /// m_MaskTextureのTransform
    /// </summary>
    private Transform m_MaskParent;

    //ブラシサイズとか格納
    private int m_nDiameter;    //ブラシ径
    /// <summary>
    /// This is half the diameter, rounded down. An odd width such as 31 gives a radius of 15, so
    /// the stamp reaches 15 pixels to each side of the centre.
    /// </summary>
    private int m_nRadius;      //ブラシ半径

    /// <summary>
    /// 使うスプライトによって指定
    /// </summary>
    private int m_nWidth;
    private int m_nHeight;

    /// <summary>
    /// スプライトから取得するマスクの2Dブロック
    /// </summary>
    private int[,] m_MaskBlock;

    /// <summary>
    /// 現在のマスク画面の2Dマップ
    /// </summary>
    private int[,] m_CurrentMaskBuffer;

    /// <summary>
    /// Colorたち
    /// </summary>
    private Color m_White;
    private Color m_Clear;
    /// <summary>
    /// m_ProcessedColorBlock is sized for a full brush, but after clipping only its first w*h
    /// entries are used. m_FullscreenBlock covers the whole texture and is used for redraws.
    /// </summary>
    private Color[] m_MaskColorBlock;
    private Color[] m_ProcessedColorBlock;
    private Color[] m_FullscreenBlock;

    /// <summary>
    /// 現在のモード
    /// </summary>
    private Mode m_CurrentMode = Mode.Erase;

    //stackリストは、添え字1から使う、添え字0は最初から最後まで、修復は最初から最初まで

    /// <summary>
    /// 上から順にRecoverになったり、Eraseになったり
    /// </summary>
    private List<int[,]> m_BufferStack = new List<int[,]>();
    /// <summary>
    /// Entry i holds the mode that buffer i was drawn with. Index 0 is always Erase.
    /// </summary>
    private List<Mode> m_ModeStack = new List<Mode>();
    /// <summary>
    /// Counts down in Update, and Init runs when it reaches 0. OnPressed ignores input until then.
    /// </summary>
    private int m_nInited = 1;

    //直前がClearならばtrueになる
    //CurrentMaskBuffer1が作られていないと、これが作られても意味がないので、ここにこれを置いている
    private bool m_bJustCleared = false;
    /// <summary>
    /// Spacing, in screen pixels, between stamps along a dragged segment. Larger values draw fewer
    /// stamps.
    /// </summary>
    [SerializeField]
    private int m_PixelStep = 1;   //１pxで書くか何pxはじかれ

    private void Init()
    {
        //スプライトの色配列
        m_nDiameter = m_MaskShape.width;
        m_nRadius = m_nDiameter / 2;
        m_White = Color.white;
        m_Clear = Color.clear;
        m_MaskColorBlock = m_MaskShape.GetPixels();

        // SetMaskBlock reads the brush as a square with side m_nDiameter, so the shape texture's
        // height is taken to equal its width.
        SetMaskBlock();

        m_ProcessedColorBlock = new Color[m_MaskColorBlock.Length];

        //マスクテクスチャの生成（幅を指定 高さは画面の比率で算出する）
        m_nWidth = 640;
        // For example, a 1920x1080 screen gives 640*1080/1920 = 360 rows, and a 1080x1920 screen
        // gives 1137.8, rounded to 1138.
        m_nHeight = Mathf.RoundToInt((float)m_nWidth * Screen.height / Screen.width);

        m_FullscreenBlock = new Color[m_nWidth * m_nHeight];

        // Creates the empty Erase base layer at index 0 before any stroke can be pushed. Undo
        // never pops this layer.
        CreateFirstMaskBuffer();

        // Alpha8 keeps only alpha, so white is stored as 1 and clear as 0.
        m_Mask = new Texture2D(m_nWidth, m_nHeight, TextureFormat.Alpha8, false);
        m_MaskTexture.material.mainTexture = m_Mask;

        // SetPixelsMask converts pointer positions into this parent's local space.
        m_MaskParent = m_MaskTexture.transform.parent;
    }

    void Update()
    {
        if (m_nInited > 0)
        {
            m_nInited -= 1;
            if (m_nInited == 0) Init();       //遅らせてInitしないと、RectTransformが上手く更新されなかった
        }
        // m_CurrentMaskBuffer is null after Undo, so dragging draws nothing until the next
        // OnPressed starts a new layer.
        if (m_nInited == 0 && m_bPressed && m_CurrentMaskBuffer != null)
        {
            //マスク描画フラグが立ちかつバッファが存在していればマスク描画してみる
            Vector3 pos = Input.mousePosition;
            // Stamps only when the pointer has moved since the last stamp. ApplyMasks fills the
            // gap from m_PrevMouse to the new position.
            if (m_PrevMouse != pos) ApplyMasks(pos);
        }
    }

    private void OnDestroy()
    {
        // Textures created with new stay in memory until they are destroyed explicitly.
        if (m_Mask != null)
        {
            Destroy(m_Mask);
            m_Mask = null;
        }
    }

    private void SetMaskBlock()
    {
        m_MaskBlock = new int[m_nDiameter, m_nDiameter];
        for (int y = 0; y < m_nDiameter; y++)
        {
            for (int x = 0; x < m_nDiameter; x++)
            {
                // The cast truncates, so only fully opaque brush pixels (alpha 1) join the brush.
                // Partly transparent pixels stay 0.
                if ((int) m_MaskColorBlock[x + y * m_nDiameter].a == 1) m_MaskBlock[x, y] = 1;
            }
        }
    }

    /// <summary>
    /// 最初のマスクバッファを作成
    /// </summary>
    private void CreateFirstMaskBuffer()
    {
        m_CurrentMaskBuffer = new int[m_nWidth, m_nHeight];
        m_BufferStack.Add(m_CurrentMaskBuffer);
        m_ModeStack.Add(Mode.Erase);
    }

    /// <summary>
    /// マスク描画を指定先に適用
    /// </summary>
    /// <param name="mousePosition">描画位置</param>
    private void ApplyMask(Vector3 mousePosition)
    {
        //pixels配列に直接代入、後過程で一括Applyする
        SetPixelsMask(mousePosition);

        // SetPixels changes only the CPU copy; Apply uploads the changes so they become visible.
        m_Mask.Apply();

        // The next drag segment starts from this point.
        m_PrevMouse = mousePosition;
    }

    private void ApplyMasks(Vector3 mousePosition)
    {
        //x-など書き過ぎでキモいので、先にとっておく
        int x1 = (int)m_PrevMouse.x;
        int y1 = (int)m_PrevMouse.y;
        int x2 = (int)mousePosition.x;
        int y2 = (int)mousePosition.y;

        //dx,dyはint型
        int dx = x2 - x1;
        int dy = y2 - y1;


        // Steps along the longer axis, so consecutive stamps are at most m_PixelStep apart along
        // it and the line has no gaps. The divisor in DrawByX or DrawByY is never zero.
        if (dx == 0 && dy == 0)
        {
            //何もしない
            return;
        }
        else if (dx != 0 && dy == 0)
        {
            //x軸方向に塗りつぶす
            DrawByX(x1, y1, x2, y2, dx, dy);
        }
        else if (dx == 0 && dy != 0)
        {
            //y軸方向に塗りつぶす
            DrawByY(x1, y1, x2, y2, dx, dy);
        }
        else if (Mathf.Abs(dx) > Mathf.Abs(dy))
        {
            //x軸方向に塗りつぶす
            DrawByX(x1, y1, x2, y2, dx, dy);
        }
        else
        {
            //y軸方向に塗りつぶす
            DrawByY(x1, y1, x2, y2, dx, dy);
        }

        // One upload for the whole segment rather than one per stamp.
        m_Mask.Apply();

        m_PrevMouse = mousePosition;
    }

    /// <summary>
    /// 2点間をX方向で塗りつぶす
    /// </summary>
    /// <param name="x1">X1</param>
    /// <param name="y1">Y1</param>
    /// <param name="x2">X2</param>
    /// <param name="y2">Y2</param>
    /// <param name="dx">X2-X1</param>
    /// <param name="dy">Y2-Y1</param>
    private void DrawByX(int x1, int y1, int x2, int y2, int dx, int dy)
    {
        float x, y;
        // dx / |dx| is integer division and gives +1 or -1, which is then scaled by m_PixelStep.
        // For example, with dx -7 and step 2: stepSign is -2 and steps is 3, so x1, x1-2, x1-4 and
        // x1-6 are stamped. The end point itself is reached only when dx divides evenly.
        int stepSign = (int) (dx / Mathf.Abs(dx) * this.m_PixelStep);
        int steps = dx / stepSign;
        for (int i = 0; i <= steps; i++)
        {
            x = x1 + i * stepSign;
            // x is a float here, so the interpolation divides in floating point before rounding.
            y = Mathf.RoundToInt(y1 + (dy * (x - x1) / dx));

            SetPixelsMask(new Vector3(x, y, 0));
        }
    }

    /// <summary>
    /// 2点間をY方向で塗りつぶす
    /// </summary>
    /// <param name="x1">X1</param>
    /// <param name="y1">Y1</param>
    /// <param name="x2">X2</param>
    /// <param name="y2">Y2</param>
    /// <param name="dx">X2-X1</param>
    /// <param name="dy">Y2-Y1</param>
    private void DrawByY(int x1, int y1, int x2, int y2, int dx, int dy)
    {
        float x, y;
        // Same stepping as DrawByX, with the roles of x and y swapped.
        int stepSign = (int) (dy / Mathf.Abs(dy) * this.m_PixelStep);
        int steps = dy / stepSign;
        for (int i = 0; i <= steps; i++)
        {
            y = y1 + i * stepSign;
            x = Mathf.RoundToInt(x1 + (dx * (y - y1) / dy));

            SetPixelsMask(new Vector3(x, y, 0));
        }
    }

    /// <summary>
    /// マスクのピクセル値を書き換える
    /// </summary>
    /// <param name="mousePosition">書き換え先</param>
    private void SetPixelsMask(Vector3 mousePosition)
    {
        //プレイヤー位置から反映
        Vector3 worldMousePosition = m_Camera2D.ScreenToWorldPoint(mousePosition);
        // The screen position goes through the 2D camera into world space, then into the mask
        // parent's local space.
        Vector3 localMousePosition = m_MaskParent.InverseTransformPoint(worldMousePosition);

        // Adding half the texture size moves the origin from the centre to the bottom-left texel.
        // For example, local (0,0) on a 640x360 mask becomes texel (320,180). Local units are
        // treated as texels.
        Point nowCenter = new Point((int)( localMousePosition.x + (m_nWidth/2) ), (int)( localMousePosition.y + (m_nHeight/2) ));

        //generate x and y
        int x = (nowCenter.X - m_nRadius);
        // Bottom-left corner of the brush square.
        int y = (nowCenter.Y - m_nRadius);

        //generate width and height
        int w = m_nDiameter;
        int h = m_nDiameter; 

        //filter
        // The part of the brush past the left or bottom edge is cut off, and the brush is read
        // from that offset, so the stamp stays centred on the pointer.
        int offsetX = x < 0 ? -x : 0;
        int offsetY = y < 0 ? -y : 0;
        // For example, radius 15 centred at x 5 gives x -10. Then offsetX is 10, x becomes 0 and w
        // becomes 21, so brush columns 10 to 30 are used.
        x += offsetX;
        y += offsetY;
        w -= offsetX;
        h -= offsetY;

        // For example, diameter 31 centred at x 635 on a 640-wide mask gives x 620, and w shrinks
        // from 31 to 20.
        if (x + w >= m_nWidth)
        {
            w = m_nWidth - x;
        }

        if (y + h >= m_nHeight)
        {
            h = m_nHeight - y;
        }

        // A brush wholly outside the texture draws nothing.
        if (w <= 0 || h <= 0) return;

        // Fills m_ProcessedColorBlock row by row with stride w, the layout SetPixels reads for a w
        // by h block.
        this.ProcessColorBlock(x, y, w, h, offsetX, offsetY);
        m_Mask.SetPixels(x, y, w, h, m_ProcessedColorBlock);
    }

    /// <summary>
    /// ColorBlockをモードに応じて書換え
    /// </summary>
    private void ProcessColorBlock(int x, int y, int w, int h, int offsetX, int offsetY)
    {
        for (int j = 0; j < h; j++)
        {
            for (int i = 0; i < w; i++)
            {

                int bufferIndexX = i + x;
                int bufferIndexY = j + y;
                // A pixel already marked earlier in this stroke belongs to the top layer, so it
                // takes the current mode without searching the stack.
                if (m_CurrentMaskBuffer[bufferIndexX, bufferIndexY] == 1)
                {
                    //現在の描画で書き換え済みなら適当に処理
                    m_ProcessedColorBlock[i + j * w] = (m_CurrentMode == Mode.Erase) ? m_White : m_Clear;
                    continue;
                }
                else
                {
                    //書き換え開始
                    m_CurrentMaskBuffer[bufferIndexX, bufferIndexY] = m_MaskBlock[i + offsetX, j + offsetY];
                }

                // If the brush bit just copied was 0, the current layer stays unmarked here. A
                // lower layer's mode then decides, and the pixel keeps its earlier look.
                switch (this.TopModeAt(bufferIndexX, bufferIndexY))
                {
                    //stackListの上の色で描く
                    case Mode.Erase:
                        m_ProcessedColorBlock[i + j * w] = this.m_White;
                        break;
                    case Mode.Recover:
                        m_ProcessedColorBlock[i + j * w] = this.m_Clear;
                        break;
                }

                //ここでprocessedMaskを弄っていかないと、stackに積んである画像を変えてしまって
                //UndoとかResetとかが動かなくなる
            }
        }
    }

    /// <summary>
    /// ある座標にたいして、stackListの一番上の色を出す（現在のバッファも含む）
    /// </summary>
    private Mode TopModeAt(int x, int y)
    {
        // Scans from the newest layer down, and the first layer that marks the pixel decides.
        for (int i = m_BufferStack.Count - 1; i >= 0; i--)
        {
            //一番上にあるmaskと色を調べ返す
            if (m_BufferStack[i][x, y] == 1) return m_ModeStack[i];
        }

        //起こり得ないけど
        return Mode.Recover;
    }

    /// <summary>
    /// BufferStackの1番目を0番目にマージしてBuffer1を返す
    /// </summary>
    /// <param name="fillBuffer1">返すbuffer1を全部1にするかどうか</param>
    /// <returns>buffer1(0番、1番つながった後のやつ)</returns>
    private int[,] MixBuffer1ToBuffer0_ReturnBuffer1(bool fillBuffer1 = false)
    {
        // Folds the oldest stroke into the base. Layer 0 is always Erase, so an Erase stroke sets
        // base pixels to 1 and a Recover stroke sets them to 0. What TopModeAt returns stays the
        // same for every pixel.
        int[,] buffer0 = m_BufferStack[0], buffer1 = m_BufferStack[1];
        Mode mode0 = m_ModeStack[0], mode1 = m_ModeStack[1];
        for (int j = 0; j < m_nHeight; j++)
        {
            for (int i = 0; i < m_nWidth; i++)
            {
                if (buffer1[i, j] == 1)
                {
                    buffer0[i, j] = (mode0 == mode1) ? 1 : 0;
                }
                // buffer1 is reset because its array is reused as the new current layer: all 1 for
                // Clear, all 0 otherwise.
                buffer1[i, j] = (fillBuffer1) ? 1 : 0;
            }
        }

        return buffer1;
    }

    /// <summary>
    /// Used by ResetAll and Clear, which both show a fully clear mask.
    /// </summary>
    private void ClearFullScreenBlock()
    {
        for (int j = 0; j < m_nHeight; j++)
        {
            for (int i = 0; i < m_nWidth; i++)
            {
                m_FullscreenBlock[i + j * m_nWidth] = m_Clear;
            }
        }
    }

    private void SetCurrentFullScreenBlock()
    {
        // Rebuilds every texel from the stack. The cost is width × height × stack depth checks,
        // for example 640×360×4.
        for (int j = 0; j < m_nHeight; j++)
        {
            for (int i = 0; i < m_nWidth; i++)
            {
                //stackListの上の色で描く
                switch (TopModeAt(i, j))
                {
                    case Mode.Erase:
                        m_FullscreenBlock[i + j * m_nWidth] = m_White;
                        break;
                    case Mode.Recover:
                        m_FullscreenBlock[i + j * m_nWidth] = m_Clear;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// BufferStackの数を管理する
    /// </summary>
    /// <param name="fillBuffer">追加先のバッファの中身を1で埋めるかどうか</param>
    private void CreateNewOrReuseBuffer1(bool fillBuffer = false)
    {
        //createの前にbuffer1が埋まっていなければならない

        if (m_BufferStack.Count > MAX_UNDO)
        {
            //リークしないように再利用する
            m_CurrentMaskBuffer = MixBuffer1ToBuffer0_ReturnBuffer1(fillBuffer);
            // For example, [b0,b1,b2,b3] becomes [b0,b2,b3]. The caller then pushes the reused
            // array, giving [b0,b2,b3,b1].
            m_BufferStack.RemoveAt(1);
            m_ModeStack.RemoveAt(1);
        }
        else
        {
            // Below the cap a new array is allocated. C# fills it with 0, and Clear asks for all
            // 1.
            m_CurrentMaskBuffer = new int[m_nWidth, m_nHeight];
            if (fillBuffer)
            {
                for (int j = 0; j < m_nHeight; j++)
                {
                    for (int i = 0; i < m_nWidth; i++)
                    {
                        m_CurrentMaskBuffer[i, j] = 1;
                    }
                }
            }
        }
    }

    //OnMouseDownがTextureにスルーされてしまうので、UIで使ってるイベントトリガを使う

    /// <summary>
    /// UIのイベントトリガでここを呼び出してもらう
    /// </summary>
    public virtual void OnPressed()
    {
        // Before Init neither the stack nor the texture exists, so presses are ignored.
        if (this.m_nInited == 0)
        {
            //0より大きい数はInitだから何もしない

            //実行中フラグを立てる
            m_bPressed = true;

            //現在のマウスの位置を取得する
            Vector3 pos = Input.mousePosition;

            //createの前にbuffer1が埋まっていなければならない
            //現在Bufferの用意
            CreateNewOrReuseBuffer1();


            //bufferと色をstackに積む
            m_BufferStack.Add(m_CurrentMaskBuffer);
            // The layer is pushed before the first stamp so that TopModeAt finds it on top.
            m_ModeStack.Add(m_CurrentMode);

            //マスク描画
            ApplyMask(pos);
            // Drawing after a Clear lets a later Clear push another layer.
            m_bJustCleared = false;
        }
    }

    /// <summary>
    /// UIのイベントトリガでここを呼び出してもらう
    /// </summary>
    public void OnReleased()
    {
        m_bPressed = false;
    }

    /// <summary>
    /// 書いた画が一枚も無ければ戻すことに失敗する
    /// </summary>
    /// <returns>バッファStackが残っていればTrue, 空ならFalse</returns>
    public bool Undo()
    {
        // Index 0 is the base layer and is never popped.
        if (m_BufferStack.Count > 1)
        {
            //最初のバッファは絶対に残す
            int index = m_BufferStack.Count - 1;
            m_BufferStack.RemoveAt(index);
            m_ModeStack.RemoveAt(index);

            //色配列作成
            SetCurrentFullScreenBlock();


            //現在の配列で色書き換え
            m_Mask.SetPixels(m_FullscreenBlock);
            m_Mask.Apply();
            // Dragging stays off until OnPressed creates a new layer.
            m_CurrentMaskBuffer = null;

            //GCする
            System.GC.Collect();

            m_bJustCleared = false;

            // Returns true while more strokes remain to undo. Popping a Clear's Recover layer
            // brings back what was under it.
            return m_BufferStack.Count > 1;
        }
        return false;
    }

    /// <summary>
    /// Drops every layer and shows an all-clear mask. It then rebuilds the single empty base layer
    /// so drawing can continue.
    /// </summary>
    public void ResetAll()
    {
        //色配列作成
        ClearFullScreenBlock();

        //初期配列で色書き換え
        m_Mask.SetPixels(m_FullscreenBlock);
        m_Mask.Apply();

        //現在のバッファを捨て、stackを捨て、GCする
        m_CurrentMaskBuffer = null;
        m_BufferStack.Clear();
        m_ModeStack.Clear();
        System.GC.Collect();

        //直前がClearかどうかは初期化
        m_bJustCleared = false;

        //ここからの描き初めは1番のバッファと何も無い色で開始
        CreateFirstMaskBuffer();
    }

    public void Clear()
    {
        // Count is 0 only before Init. m_bJustCleared stops repeated Clears from stacking
        // identical full layers.
        if (m_BufferStack.Count > 0 && !m_bJustCleared)
        {
            //バッファの用意、ひもも含む全部1で
            CreateNewOrReuseBuffer1(true);

            //bufferと色をstackに積む
            m_BufferStack.Add(m_CurrentMaskBuffer);
            // An all-1 Recover layer on top makes every pixel read as Recover. The clear texture
            // then matches the stack, and Undo can remove the layer.
            m_ModeStack.Add(Mode.Recover);

            //初期配列に置き換え
            this.ClearFullScreenBlock();
            m_Mask.SetPixels(m_FullscreenBlock);
            m_Mask.Apply();

            //直前がcraer
            m_bJustCleared = true;
        }
    }

    /// <summary>
    /// Toggles the mode and returns the new one. OnPressed records the mode on the stack when a
    /// stroke starts.
    /// </summary>
    public Mode SwitchMode()
    {
        switch (m_CurrentMode)
        {
            case Mode.Erase:
                m_CurrentMode = Mode.Recover;
                break;
            case Mode.Recover:
                m_CurrentMode = Mode.Erase;
                break;
            default:
                break;
        }
        return m_CurrentMode;
    }
}
