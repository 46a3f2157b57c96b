using System.Collections.Generic;
using UnityEngine;

/**
 * タッチでドラッグするリストのスクロール
 * 子のアイテムを並べ (SetLayout)、エリア内から始まったドラッグでリスト自体 (このオブジェクト) を動かす。
 * 指を離すと惰性で進む。スクロール位置は 0 (先頭) 〜 1 (末尾) の割合。
 * 指が動き出したらまず Swipe() で判定 (派生クラスが横スワイプなどを拾う)、スクロール方向に動けばスライド開始。
 */
public class CScrollNormal : CScrollBase
{
	public eSCROLL_DIRECTION m_ScrollDirection = eSCROLL_DIRECTION.VERTICAL;   //  スクロールの方向
	public Vector2 m_ItemSpace = new Vector2(120.0f, 120.0f);  //  アイテムの間隔
	public int m_LineItemNum = 1;                              //  スクロールと直角に並べる数
	public Vector2 m_AreaSize = new Vector2(600.0f, 800.0f);   //  表示・タッチエリアの大きさ (静止位置が中心)
	public float m_SlideLength = 10.0f;     //  これ以上動いたらスライド開始
	public float m_Damping = 0.9f;          //  惰性の減衰
	public int m_MoveFrame = 4;             //  惰性の速さを取るフレーム数

	protected bool m_bSwipe;                //  スワイプ判定中 (押してからスライドが始まるまで)
	protected bool m_bSlide;                //  指に合わせてスライド中
	protected bool m_bActive;               //  タッチと惰性が有効

	private const int MOVE_LIST_MAX = 30;

	private List<GameObject> m_List = new List<GameObject>();
	private List<Vector3> m_MoveList = new List<Vector3>();    //  1フレームごとの指の移動
	private Vector3 m_StartPos;             //  スクロール位置 0 の localPosition
	private float m_Offset;                 //  スクロール量
	private float m_ScrollMax;              //  スクロール量の最大
	private float m_Speed;                  //  惰性の速さ
	private bool m_bTouch;                  //  前のフレームで指が触れていたか
	private bool m_bPress;                  //  このリストを押している
	private Vector3 m_PressPos;
	private Vector3 m_PrevPos;
	private float m_PressOffset;

	void Awake()
	{
		m_StartPos = transform.localPosition;
	}

	//  子を登録して並べ、スクロールエリアを作る
	public void Setup()
	{
		SetupLayout();
		CreateScrollArea();
	}

	//  子を登録して並べる
	public void SetupLayout()
	{
		SetupNoLayout();
		SetLayout();
	}

	//  子を登録する (位置はそのまま)
	public void SetupNoLayout()
	{
		m_List.Clear();
		foreach (Transform child in transform)
		{
			m_List.Add(child.gameObject);
		}
	}

	public void AddObject(GameObject _obj)
	{
		m_List.Add(_obj);
	}

	public List<GameObject> GetList()
	{
		return m_List;
	}

	//  表示中のアイテムを詰めて並べる
	public void SetLayout()
	{
		int index = 0;
		foreach (GameObject obj in m_List)
		{
			if (obj.activeSelf == false)
			{
				continue;
			}
			obj.transform.localPosition = GetLayout(index);
			index++;
		}
	}

	//  _index 番目の位置 (先頭はエリアの上端/左端)
	public Vector3 GetLayout(int _index)
	{
		float line = _index / m_LineItemNum;
		float side = _index % m_LineItemNum - (m_LineItemNum - 1) / 2.0f;
		if (m_ScrollDirection == eSCROLL_DIRECTION.HORIZONTAL)
		{
			return new Vector3((m_ItemSpace.x - m_AreaSize.x) / 2 + line * m_ItemSpace.x, -side * m_ItemSpace.y, 0.0f);
		}
		return new Vector3(side * m_ItemSpace.x, (m_AreaSize.y - m_ItemSpace.y) / 2 - line * m_ItemSpace.y, 0.0f);
	}

	//  表示中のアイテム数からスクロールできる量を決め、スクロールを有効にする
	public void CreateScrollArea()
	{
		int count = 0;
		foreach (GameObject obj in m_List)
		{
			if (obj.activeSelf)
			{
				count++;
			}
		}
		int lines = (count + m_LineItemNum - 1) / m_LineItemNum;
		float area = m_ScrollDirection == eSCROLL_DIRECTION.HORIZONTAL ? m_AreaSize.x : m_AreaSize.y;
		float space = m_ScrollDirection == eSCROLL_DIRECTION.HORIZONTAL ? m_ItemSpace.x : m_ItemSpace.y;
		m_ScrollMax = Mathf.Max(0.0f, lines * space - area);
		SetOffset(m_Offset);
		m_bActive = true;
	}

	public float GetScrollRate()
	{
		return m_ScrollMax > 0.0f ? m_Offset / m_ScrollMax : 0.0f;
	}

	public void SetScrollRate(float _rate)
	{
		m_Speed = 0.0f;
		SetOffset(Mathf.Clamp01(_rate) * m_ScrollMax);
	}

	//  false の間はタッチも惰性も止める
	public void SetActive(bool _flag)
	{
		m_bActive = _flag;
		m_Speed = 0.0f;
	}

	protected override void Update()
	{
		bool press = CInput.Instance.GetTouch().pressStarted;
		Vector3 pos = CInput.Instance.GetPos();

		if (press && m_bTouch == false)
		{
			//  エリア内でタッチ開始
			Vector3 area_pos = transform.position - transform.localPosition + m_StartPos;
			if (m_bActive && IsBoxHit(pos, area_pos, m_AreaSize))
			{
				m_bPress = true;
				m_bSwipe = true;
				m_bSlide = false;
				m_Speed = 0.0f;
				m_PressPos = m_PrevPos = pos;
				m_PressOffset = m_Offset;
				ResetMoveAverage();
			}
		}
		else if (press && m_bPress)
		{
			m_MoveList.Add(pos - m_PrevPos);
			if (m_MoveList.Count > MOVE_LIST_MAX)
			{
				m_MoveList.RemoveAt(0);
			}
			m_PrevPos = pos;
			if (m_bSwipe)
			{
				Swipe();
			}
			if (m_bSlide)
			{
				SetOffset(m_PressOffset + Along(pos - m_PressPos));
			}
		}
		else if (m_bPress)
		{
			//  指を離したら直前の速さで惰性
			m_bPress = false;
			if (m_bSlide && m_bActive)
			{
				m_Speed = Along(GetMoveAverage(m_MoveFrame, m_ScrollDirection));
			}
			m_bSwipe = false;
			m_bSlide = false;
		}
		else if (m_bActive && m_Speed != 0.0f)
		{
			SetOffset(m_Offset + m_Speed);
			m_Speed *= m_Damping;
			if (Mathf.Abs(m_Speed) < 0.1f || m_Offset <= 0.0f || m_Offset >= m_ScrollMax)
			{
				m_Speed = 0.0f;
			}
		}
		m_bTouch = press;
	}

	//  スクロール方向に動いたらスライド開始
	protected virtual void Swipe()
	{
		if (Mathf.Abs(Along(CInput.Instance.GetPos() - m_PressPos)) >= m_SlideLength)
		{
			m_bSwipe = false;
			m_bSlide = true;
		}
	}

	//  直近 _frame フレームの1フレームあたりの移動 (方向に合わせて片方の軸を消す)
	protected Vector3 GetMoveAverage(int _frame, eSCROLL_DIRECTION _direction)
	{
		Vector3 sum = Vector3.zero;
		int count = Mathf.Min(_frame, m_MoveList.Count);
		for (int i = m_MoveList.Count - count; i < m_MoveList.Count; i++)
		{
			sum += m_MoveList[i];
		}
		if (count > 0)
		{
			sum /= count;
		}
		if (_direction == eSCROLL_DIRECTION.HORIZONTAL)
		{
			sum.y = 0.0f;
		}
		if (_direction == eSCROLL_DIRECTION.VERTICAL)
		{
			sum.x = 0.0f;
		}
		return sum;
	}

	protected void ResetMoveAverage()
	{
		m_MoveList.Clear();
	}

	//  指の移動をスクロール量に (縦は上へ、横は左へ動かすと先へ進む)
	private float Along(Vector3 _move)
	{
		return m_ScrollDirection == eSCROLL_DIRECTION.HORIZONTAL ? -_move.x : _move.y;
	}

	private void SetOffset(float _offset)
	{
		m_Offset = Mathf.Clamp(_offset, 0.0f, m_ScrollMax);
		Vector3 pos = m_StartPos;
		if (m_ScrollDirection == eSCROLL_DIRECTION.HORIZONTAL)
		{
			pos.x -= m_Offset;
		}
		else
		{
			pos.y += m_Offset;
		}
		transform.localPosition = pos;
	}
}
