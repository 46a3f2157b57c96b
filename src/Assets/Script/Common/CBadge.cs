/*
 * Shows a count badge. A positive number activates the object, sets the label and picks the small,
 * medium or large sprite by digit count, then resizes the sprite to its atlas entry.
 */
using UnityEngine;

public class CBadge : MonoBehaviour
{
	[SerializeField]
	private static int	m_MaxNumber = 999;

	[SerializeField]
	private UISprite	m_Badge;
	[SerializeField]
	private UILabel		m_Label;

	[SerializeField]
	private string		m_BadgeS;
	[SerializeField]
	private string		m_BadgeM;
	[SerializeField]
	private string		m_BadgeL;

	int m_Number;

	public void SetBadge(int _num)
	{
		bool bActive = (_num > 0) ? true : false;

		gameObject.SetActive(bActive);

		if (bActive)
		{
			SetSprite(_num);
			m_Label.text = _num.ToString();
		}
	}

	void SetSprite(int _num)
	{
		// Clamping affects only the sprite choice and m_Number, so the label still shows the raw
		// count: 1500 reads "1500" on the large sprite.
		if (_num > m_MaxNumber)
		{
			_num = m_MaxNumber;
		}

		m_Number = _num;

		int length = _num.ToString().Length;
		string str = null;

		switch (length)
		{
			case 1: str = m_BadgeS; break;
			case 2: str = m_BadgeM; break;
			case 3: str = m_BadgeL; break;
		}

		m_Badge.spriteName = str;

		UISpriteData atadata = m_Badge.GetAtlasSprite();

		if ( atadata == null )
		{
			Debug.LogWarning("noting Atlus");
			return;
		}

		m_Badge.width	= atadata.width;
		m_Badge.height	= atadata.height;
	}

	public int GetBadgeNum()
	{
		return m_Number;
	}
}
