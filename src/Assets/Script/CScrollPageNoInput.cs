using UnityEngine;

/**
 * タッチを受けないページ送り
 * コードから PageNext / PagePrev で横にページを送る (マイルームのクローゼット: カテゴリ → アイテム一覧)
 */
public class CScrollPageNoInput : MonoBehaviour
{
	public float m_PageWidth = 292.0f;      //  1ページの幅
	public int m_PageMax = 2;               //  ページ数
	public float m_MoveSec = 0.25f;         //  ページ送りにかける秒数

	private Vector3 m_StartPos;             //  1ページ目の位置
	private Vector3 m_MoveStartPos;
	private float m_MoveRate = 1.0f;
	private int m_Page = 0;

	void Awake()
	{
		m_StartPos = transform.localPosition;
	}

	//  今の位置を1ページ目にする
	public void Setup()
	{
		m_StartPos = transform.localPosition;
		m_MoveRate = 1.0f;
		m_Page = 0;
	}

	public void PageNext()
	{
		if (m_Page < m_PageMax - 1)
		{
			Move(m_Page + 1);
		}
	}

	public void PagePrev()
	{
		if (IsPagePrev())
		{
			Move(m_Page - 1);
		}
	}

	//  前のページがあるか
	public bool IsPagePrev()
	{
		return m_Page > 0;
	}

	private void Move(int _page)
	{
		m_Page = _page;
		m_MoveStartPos = transform.localPosition;
		m_MoveRate = 0.0f;
	}

	void Update()
	{
		if (m_MoveRate >= 1.0f)
		{
			return;
		}
		m_MoveRate += Time.deltaTime / m_MoveSec;

		Vector3 target = m_StartPos;
		target.x -= m_Page * m_PageWidth;
		transform.localPosition = Vector3.Lerp(m_MoveStartPos, target, m_MoveRate);
	}
}
