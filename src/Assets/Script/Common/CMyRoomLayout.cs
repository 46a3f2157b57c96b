/*
 * Applies m_HeaderOff_Offset once at Start. The closet moves up by the offset, the background
 * moves up by half of it and grows taller by it, and both scroll clip regions grow taller by it.
 */
using UnityEngine;

public class CMyRoomLayout : MonoBehaviour
{
	[SerializeField]
	private float m_HeaderOff_Offset;
	public Transform m_Closet;
	public Transform m_BG;
    public UISprite m_BG_size;
    public UIPanel m_ScrollCategory;
	public UIPanel m_ScrollItem;

	void Start()
    {
		m_BG.localPosition = new Vector3(m_BG.localPosition.x, m_BG.localPosition.y + m_HeaderOff_Offset / 2, m_BG.localPosition.z );
        m_BG_size.height = m_BG_size.height + (int)m_HeaderOff_Offset;
		m_Closet.localPosition = new Vector3( m_Closet.localPosition.x, m_Closet.localPosition.y + m_HeaderOff_Offset, m_Closet.localPosition.z  );

        // A clip region holds a center and a size. An offset of 100 lowers the center by 50 and
        // adds 100 to the height, which keeps the top edge in place and extends the bottom by 100.
        m_ScrollCategory.baseClipRegion = new Vector4(m_ScrollCategory.baseClipRegion.x, m_ScrollCategory.baseClipRegion.y - m_HeaderOff_Offset / 2, m_ScrollCategory.baseClipRegion.z, m_ScrollCategory.baseClipRegion.w + m_HeaderOff_Offset);
		m_ScrollItem.baseClipRegion = new Vector4(m_ScrollItem.baseClipRegion.x, m_ScrollItem.baseClipRegion.y - m_HeaderOff_Offset / 2, m_ScrollItem.baseClipRegion.z, m_ScrollItem.baseClipRegion.w + m_HeaderOff_Offset);
    }

    void Update()
    {

	}
}
