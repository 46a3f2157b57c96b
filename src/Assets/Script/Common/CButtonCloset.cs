/*
 * Closet item button that holds a texture, a label and a category. While it is unlocked, pressing
 * it enables its listed sprites and releasing it disables them.
 */
using UnityEngine;

public class CButtonCloset : MonoBehaviour
{
	public enum eAVATER_CATEGORY
	{
		HAIR ,				//	0	＜髪型＞
		FAITH ,				//	1	＜顔＞
		TOPS ,				//	2	＜トップス＞
		ONEPIECE ,			//	3	＜ワンピース＞
		BOTTOMS ,		// 4	＜ボトムス＞
		SHOES ,				//	5	＜靴＞
		HAIR_ACCESSORIES ,	//	6	＜髪飾り＞
		ACCESSORIES ,		//	7	＜アクセサリー＞
		SMALL_ARTICLE ,		//	8	＜小物＞
		BG ,					//		9	＜背景＞
		INTERIOR		//		10	＜インテリア＞
		}

	[SerializeField]
	private UITexture	m_Texture;
	[SerializeField]
	private UILabel		m_Label;

	public UISprite[]	m_SpliteList;

	public eAVATER_CATEGORY		m_Category;

	void Start()
    {
    }

    void Update()
    {
	}

	/// <summary>
	/// When true, presses leave the sprites unchanged.
	/// </summary>
	public bool Lock { get; set; }

	public void SetTexture(Texture _texture)
	{
		m_Texture.mainTexture = _texture;
	}
	
	public void SetLabel( string _str )
	{
		m_Label.text = _str;
	}

	/// <summary>
	/// NGUI sends true on press and false on release. Null entries in the list are skipped.
	/// </summary>
	void OnPress(bool _over)
	{
		if(Lock)
		{
			return;
		}

		foreach(UISprite sp in m_SpliteList)
		{
			if(sp == null)
			{
				continue;
			}

			sp.enabled = _over;
		}
	}
}
