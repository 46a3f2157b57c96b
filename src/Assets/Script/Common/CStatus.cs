/*
 * Shows the four status values by passing the transform at the enum's index in m_StatusObject, so
 * the array order must follow eStatus.
 */
using UnityEngine;

public class CStatus : CNumber2DSprite
{
	private const float m_DigitInterval = 10.0f; // 一桁ごとの文字間隔

	public enum eStatus
	{
		GURLEY ,	//	＜ガーリー＞
		ELEGANT,	//	＜エレガント＞
		SEXY ,		//	＜セクシー＞
		ACTIVE,		//	＜アクティブ＞
	}

	public GameObject[] m_StatusObject;

	public void SetStatus(eStatus _status, int _value)
	{
		GameObject status_object = m_StatusObject[(int)_status];
		SetParam(status_object.transform, _value);
	}
}
