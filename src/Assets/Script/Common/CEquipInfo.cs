/*
 * Shows an equip count by passing the transform at the enum's index in m_EquipObject, so the array
 * order must follow eEQUIP_INFO.
 */
using UnityEngine;

public class CEquipInfo : CNumberUISprite
{
	public enum eEQUIP_INFO 
	{
		POSSESSION,	//＜所持数＞
		CLOSET_MAX,	//＜クローゼット最大＞
	}
	
	public GameObject[] m_EquipObject;

	public void SetEquip(eEQUIP_INFO _info, int _value)
	{
		GameObject status_object = m_EquipObject[(int)_info];
		SetParam(status_object.transform, _value);
	}
}
