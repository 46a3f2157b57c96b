/*
 * Tab bar that reports its background height and forwards badge counts to the CBadge entries
 * indexed by eBADGE, so the order of m_BadgeArray must follow the enum.
 */
using UnityEngine;

public class CCommon6Tab : CCommonNoUseScene
{
	// Public Function
	public enum eBADGE
	{
		MYPAGE,		// マイページ
		MYROOM,		// マイルーム
		KARE,		// 彼／彼女
		LENGTH,
	}

	[SerializeField]
	private UISprite m_BG;

	[SerializeField]
	private CBadge[] m_BadgeArray;

	protected override void Start()
	{
		base.Start();
	}

	void Update()
	{
	}

	public float GetHeight()
	{
		return m_BG.height;
	}

	public void SetBadge(eBADGE _badge, int _num)
	{
		CBadge badge = m_BadgeArray[(int)_badge];

		// A null slot ignores the count.
		if (badge != null)
		{
			badge.SetBadge(_num);
		}
	}

	public int GetBadge(eBADGE _badge)
	{
		CBadge badge = m_BadgeArray[(int)_badge];

		return badge.GetBadgeNum();
	}
}
