/*
 * On Is4SDisplay screens, Start moves the transform's local position by the manual offset or
 * passes it through Convert. Convert either scales Y by the ratio of virtual height to default
 * height, or adds half of VirtualHeightDiff, subtracting it instead for positive Y. The ratio is
 * cached in a static field shared by every instance.
 */
using UnityEngine;

public class CCameraOffset : MonoBehaviour 
{
	[SerializeField] private Vector3 m_ManualOffset = new Vector3(); // カメラの移動量 (デフォルトの位置情報にプラスされる)
	[SerializeField] private bool m_bUseRate = false;
	static private float m_Rate = 0;

	static public Vector3 Convert(Vector3 _pos, bool _use_rate)
	{
		var _convert_position = _pos;
		// 比率調整.
		if(_use_rate){
			// Zero means the ratio hasn't been computed yet; it is computed once and then reused.
			if(m_Rate == 0) {
				SetRate();
			}
			_convert_position.y *= m_Rate;
		}
		else{
			float _diff = CScreen.VirtualHeightDiff / 2;
			if(_convert_position.y > 0) {
				_diff = -_diff;
			}
			_convert_position.y +=  _diff;
			
		}

		return _convert_position;
	}
	
	static void SetRate()
	{
		m_Rate = (float)CScreen.VirtualHeight / CScreen.VirtualHeightDefault;
	}
	
	void Start()
	{
		if (!CScreen.Is4SDisplay) return;

		if(m_Rate == 0) {
			SetRate();
		}

		// Only a nonzero X or Y selects the manual offset; a Z value is added with it but can't
		// select it alone.
		if(m_ManualOffset.x != 0.0f || m_ManualOffset.y != 0.0f) {
			transform.localPosition += m_ManualOffset;
		}
		else {
			var position = transform.localPosition;
			position = CCameraOffset.Convert(position, m_bUseRate);
			transform.localPosition = position;
		}
	}
}
