/*
 * A scroll-bar knob linked to a CScrollNormal. While it is pressed it follows the pointer offset
 * from where the press began, is clamped to its track, and sends a 0–1 rate to the scroll.
 * Otherwise it reads the scroll's rate every frame and places itself from it. OnPress switches
 * between these modes and turns off the scroll's automatic movement while the knob is held. The
 * track ends are worked out once in Start, centred on the knob's first position.
 */
using UnityEngine;

public class CScrollBar : CScrollBase {

    public BoxCollider m_TapStartArea;             //  スクロール開始エリア(スクロール位置は左側)
    public BoxCollider m_TapEndArea;               //  スクロール終了エリア(スクロール位置は右側)
    public GameObject m_ObjectBG;                  //  スクロール描画BG画像
    public CScrollNormal m_Scroll;                 //  スクロールスクリプト

    public float m_FrameLength = 0.0f;              //  (タップ開始エリアからタップ終了エリアを引いた)フレーム全体のドット数
    public float m_BarLength = 0.0f;                //  縦スクロールバーの長さ
    public float m_MoveLength = 0.0f;               //  スクロールバーの移動距離

    public eSCROLL_DIRECTION m_ScrollDirection;     //  スクロールの方向

    Vector3 m_ClickPos = new Vector3();                //  クリックした場所を記録する
    Vector3 m_ObjectPos = new Vector3();               //  オブジェクトのもと位置を記録する
    bool m_bClick = false;
    bool m_bSlide = false;
    Vector3 m_StartPos = new Vector3();
    Vector3 m_EndPos = new Vector3();

    // Use this for initialization
    protected override void Start()
    {
        // The knob's travel is the frame length minus its own length, e.g. 400 − 100 = 300. This
        // runs once, so calling Start again would shrink the travel again.
        m_FrameLength -= m_BarLength;

        m_StartPos = m_EndPos = m_ObjectPos = this.transform.localPosition;
        if (m_ScrollDirection == eSCROLL_DIRECTION.HORIZONTAL)
        {
            // With a travel of 300 and a start at x0, the track runs from x0 − 150 to x0 + 150.
            m_StartPos.x -= m_FrameLength / 2;
            m_EndPos.x += m_FrameLength / 2;
        }
        if (m_ScrollDirection == eSCROLL_DIRECTION.VERTICAL)
        {
            // Vertical tracks start at the top, which has the larger y, and end at the bottom.
            m_StartPos.y += m_FrameLength / 2;
            m_EndPos.y -= m_FrameLength / 2;
        }
    }

    // Update is called once per frame
    protected override void Update()
    {
        if (m_bSlide)
        {
            Vector3 move = CInput.Instance.GetPos() - m_ClickPos;
            SetPos(m_ObjectPos + move);
        }
        else
        {
            float f = m_Scroll.GetScrollRate();
            SetValue(f);
        }

    }

    /// <summary>
    /// The position is (m_EndPos − m_StartPos) × (rate − 0.5), centred on the parent origin, and z
    /// becomes 0 through the Vector2 conversion. With a horizontal travel of 300, rate 0 gives x =
    /// −150, rate 0.5 gives 0 and rate 1 gives 150.
    /// </summary>
    public void SetValue(float _rate)
    {
        Vector2 pos = this.transform.localPosition;
        _rate -= 0.5f;
        pos = (m_EndPos - m_StartPos) * _rate;
        transform.localPosition = pos;
    }

    /// <summary>
    /// Clamps the requested position to the track and zeroes the cross axis. The rate is the
    /// distance from m_StartPos to the transform's position before this call, divided by the track
    /// length: start −150, end 150 and current 0 give 150 / 300 = 0.5.
    /// </summary>
    public void SetPos(Vector3 _pos)
    {
        if (m_ScrollDirection == eSCROLL_DIRECTION.HORIZONTAL)
        {
            if (_pos.x < m_StartPos.x)
            {
                _pos.x = m_StartPos.x;
            }
            if (_pos.x > m_EndPos.x)
            {
                _pos.x = m_EndPos.x;
            }
            _pos.y = 0.0f;
            // Zeroing the start's cross axis keeps the distance measured along the scroll axis
            // only.
            m_StartPos.y = 0.0f;
        }
        if (m_ScrollDirection == eSCROLL_DIRECTION.VERTICAL)
        {
            if (_pos.y > m_StartPos.y)
            {
                _pos.y = m_StartPos.y;
            }
            if (_pos.y < m_EndPos.y)
            {
                _pos.y = m_EndPos.y;
            }
            _pos.x = 0.0f;
            m_StartPos.x = 0.0f;
        }

        float len = (m_StartPos - this.transform.localPosition).magnitude;
        float f = (m_StartPos - m_EndPos).magnitude;

        float val = len / f;
        m_Scroll.SetScrollRate(val);

        this.transform.localPosition = _pos;
    }

    //  タップフラグをスクロールに渡す
    public void OnPress(bool _isDown)
    {
        // True on press and false on release. The press point and the knob's position are stored
        // so that dragging moves the knob by the pointer's offset.
        m_bSlide = _isDown;

        if (_isDown)
        {
            m_ClickPos = CInput.Instance.GetPos();
            m_ObjectPos = this.transform.localPosition;
        }
        //  クリックしている間は自動スクロールは切る
        m_Scroll.SetActive( !_isDown );

    }
}
