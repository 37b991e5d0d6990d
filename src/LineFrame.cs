/*
 * Draws a rectangular outline around its object using four child LineRenderers, one per edge, and
 * can show a hinge axis sprite. Callers first set the four corner points with a SetFramePos
 * overload, then call CreateLine. The first CreateLine call builds the child renderers and later
 * calls only move them. ChangeLineColor switches between the normal and selected colors, and
 * GetFrameWorldPos reads the corners back in world space.
 */
using UnityEngine;
using System.Collections.Generic;
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.define;

public class LineFrame : MonoBehaviour
{
    // ラインサイズ
    private const float LINE_SIZE = 0.02f;

    /** フレームの種類 */
    public const int FRAME_LT = 0;
    /// <summary>
    /// Corner indices into m_FramePos and m_FrameLineList, running left-top, left-bottom,
    /// right-bottom, right-top; FRAME_NUM sizes both arrays.
    /// </summary>
    public const int FRAME_LB = 1;
    public const int FRAME_RB = 2;
    public const int FRAME_RT = 3;
    public const int FRAME_NUM = 4;
    /// <summary>
    /// Serialized flag that makes CreateLine reposition the existing renderers instead of adding
    /// new children.
    /// </summary>
    [SerializeField]
    private bool m_IsFrameCreated;

    // ヒンジ軸画像
    private SpriteRenderer m_HingeAxis = null;

    public Color m_LineColor = new Color(0.0f, 0.5f, 0.5f);  // ラインの色情報 通常時の色
    public Color m_LineColorSelect = new Color(0.0f, 1.0f, 1.0f);  // ラインの色情報 選択時の色
    [SerializeField]
    private Vector2[] m_FramePos = new Vector2[FRAME_NUM];   // フレームのポジション
    [SerializeField]
    private LineRenderer[] m_FrameLineList = new LineRenderer[FRAME_NUM];  // ラインデータ

    /** フレームのポジション情報 */
    public Vector2[] FramePos
    {
        get { return m_FramePos; }
    }

    /** ライン情報の取得 */
    public LineRenderer[] FrameLineList
    {
        get { return m_FrameLineList; }
    }

    /** ポジション情報の設定 */
    public void SetFramePos(float _x, float _y)
    {
        SetFramePos(Vector2.zero, _x, _y);
    }

    /** ポジション情報の設定 */
    public void SetFramePos(Vector2 _center, float _x, float _y)
    {
        // _x and _y are half extents, and each corner is pushed out by LINE_SIZE so the lines sit
        // outside the area: with center (0,0), _x 1 and _y 0.5, LT is (-1.02, 0.52) and RB is
        // (1.02, -0.52).
        SetFramePos(FRAME_LT, -(_x + LINE_SIZE) + _center.x, _y + LINE_SIZE + _center.y);
        SetFramePos(FRAME_LB, -(_x + LINE_SIZE) + _center.x, -(_y + LINE_SIZE) + _center.y);
        SetFramePos(FRAME_RB, _x + LINE_SIZE + _center.x, -(_y + LINE_SIZE) + _center.y);
        SetFramePos(FRAME_RT, _x + LINE_SIZE + _center.x, _y + LINE_SIZE + _center.y);
    }

    /** ポジション情報の設定 */
    public void SetFramePos(int _index, float _x, float _y)
    {
        SetFramePos(_index, new Vector2(_x, _y));
    }

    /** ポジション情報の設定 */
    public void SetFramePos(int _index, Vector2 _pos)
    {
        // The index must be 0 to 3 or the array access throws; this only stores the point, so
        // CreateLine must run afterward to move the lines.
        FramePos[_index] = _pos;
    }
    

    /** ライン情報の設定 */
    public void CreateLine(Vector3 _scale)
    {
        // ls is half the line width divided by the x scale: LINE_SIZE 0.02 with scale.x 2 gives
        // 0.005. The top and bottom edges use it as an offset, which stretches each of them by ls
        // at both ends so they cover the corners where the vertical edges stop.
        float ls = LINE_SIZE / 2.0f / _scale.x;
        if (m_IsFrameCreated)
        {
            UpDataLine(FRAME_LB, m_FramePos[FRAME_LB], m_FramePos[FRAME_LT], Vector3.zero);
            UpDataLine(FRAME_LT, m_FramePos[FRAME_LT], m_FramePos[FRAME_RT], new Vector3( - ls, 0.0f));
            UpDataLine(FRAME_RT, m_FramePos[FRAME_RT], m_FramePos[FRAME_RB], Vector3.zero);
            UpDataLine(FRAME_RB, m_FramePos[FRAME_RB], m_FramePos[FRAME_LB], new Vector3(ls, 0.0f));
        }
        else
        {
            // Each slot holds the edge that starts at its corner, as the update branch writes them.
            m_FrameLineList[FRAME_LB] = CreateLine(m_FramePos[FRAME_LB], m_FramePos[FRAME_LT], Vector3.zero);
            m_FrameLineList[FRAME_LT] = CreateLine(m_FramePos[FRAME_LT], m_FramePos[FRAME_RT], new Vector3(-ls, 0.0f));
            m_FrameLineList[FRAME_RT] = CreateLine(m_FramePos[FRAME_RT], m_FramePos[FRAME_RB], Vector3.zero);
            m_FrameLineList[FRAME_RB] = CreateLine(m_FramePos[FRAME_RB], m_FramePos[FRAME_LB], new Vector3(ls, 0.0f));
            m_IsFrameCreated = true;
            PartsManager.SetNameToLayerAll(gameObject, Layer.LINE_FRAME_LAYER);
        }
    }

    /** ラインの作成 */
    private LineRenderer CreateLine(Vector3 _p1, Vector3 _p2, Vector3 _p3)
    {
        // ラインメモリゲームオブジェクトの作成
        GameObject go = CraftParts.CreateChild("Line",transform);
        // The child sits at the start corner and draws in its own local space, so point 0 is _p3
        // and point 1 lands at _p2 minus _p3; the top edge with _p3 (-ls, 0) therefore runs from
        // LT-ls to RT+ls.
        go.transform.localPosition = _p1;
        // ラインメモリ
        LineRenderer lineComponent = go.AddComponent<LineRenderer>();
        // シャドウキャストをオフに
        lineComponent.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        // シャドウをオフに
        lineComponent.receiveShadows = false;
        // ライトプローブを受け取らない
        lineComponent.useLightProbes = false;
        // ラインレンダラがゲームオブジェクトのローカル空間かワールド空間にラインを描画するか
        lineComponent.useWorldSpace = false;
        // ラインの開始と終了の色を設定
        lineComponent.SetColors(m_LineColor, m_LineColor);
        lineComponent.SetWidth(LINE_SIZE, LINE_SIZE);
        // ラインの位置(ローカル座標)を設定
        lineComponent.SetPosition(0, _p3);
        lineComponent.SetPosition(1, _p2 - _p1 - _p3);
        // マテリアルをラインにつける
        lineComponent.material = Resources.Load("Material/Line") as Material;

        return lineComponent;
    }

    /** ラインの更新 */
    private void UpDataLine(int _index, Vector3 _p1, Vector3 _p2, Vector3 _p3)
    {
        // Requires the renderers from the first CreateLine call; only the child position and the
        // two points change.
        m_FrameLineList[_index].transform.localPosition = _p1;
        m_FrameLineList[_index].SetPosition(0, _p3);
        m_FrameLineList[_index].SetPosition(1, _p2 - _p1 - _p3);
    }

    /** ラインの色変更 */
    public void ChangeLineColor(bool _flag)
    {
        // True picks the selection color, which is applied to all four lines and to the hinge axis
        // sprite when one exists.
        Color lineColor = (!_flag) ? m_LineColor : m_LineColorSelect;

        foreach (LineRenderer lineData in FrameLineList)
        {
            lineData.SetColors(lineColor, lineColor);
        }
        if (m_HingeAxis != null) { m_HingeAxis.color = lineColor; }
    }

    /** フレームの描画 */
    public void SetActive(bool _flag)
    {
        gameObject.SetActive(_flag);
    }

    /** FramePosのワールド座標情報獲得 */
    public List<Vector3> GetFrameWorldPos()
    {
        List<Vector3> list = new List<Vector3>();

        foreach (LineRenderer lineData in m_FrameLineList)
        {
            // Each child sits at its own corner, so the list holds the four corner world positions
            // in LT, LB, RB, RT order with z set to 0.
            list.Add(new Vector3(lineData.transform.position.x, lineData.transform.position.y, 0.0f));
        }
        return list;
    }

    /** ヒンジライン軸設定 */
    public void SetHingeAxis(bool _flag, Vector2 _anchor)
    {
        // A hide request before any axis exists creates nothing; the sprite is made on the first
        // show and repositioned on every call, so a new anchor moves it.
        if (!_flag && m_HingeAxis == null) { return; }
        if (m_HingeAxis == null)
        {
            GameObject go = Instantiate(Resources.Load(CraftPrefabPath.HINGE_AXIS)) as GameObject;
            go.transform.SetParent(gameObject.transform);
            go.transform.localPosition = new Vector3(_anchor.x, _anchor.y, -0.1f);
            go.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            m_HingeAxis = go.GetComponent<SpriteRenderer>();
        }
        m_HingeAxis.transform.localPosition = new Vector3(_anchor.x, _anchor.y, -0.1f);
        m_HingeAxis.gameObject.SetActive(_flag);
    }
}
