/*
 * Asks the time manager for an overtime check when the app returns from pause or regains focus.
 * This happens only on the transition and only when the time manager's scene check passes; the
 * previous states are kept in per-instance flags.
 */
using UnityEngine;

public class CCheckFocus : MonoBehaviour {

	// フォーカスフラグ.
	private bool m_focus = false;
	// ポーズフラグ追加.
	private bool m_pause = false;
	// スリープ起動チェックフラグ.
	static bool m_checkflg = true;
	
	private void OnApplicationQuit()
	{
	}

	// スリープ時はここが呼ばれる.
	private void OnApplicationPause(bool _pause)
	{
		// Fires only on a paused-to-resumed transition; since m_pause starts false, the first
		// resume after launch is not counted unless a pause came first.
		if(m_pause && (!_pause && CTimeManager.Instance.CheckScene()))
		{
			// スリープ起動時.
			CTimeManager.Instance.CheckOverTime(true);
		}
		// カレントをセット.
		m_pause = _pause;
	}

	private void OnApplicationFocus(bool _focus) 
	{
		if(!m_focus && (_focus && CTimeManager.Instance.CheckScene()))
		{
			// フォーカス時はここが呼ばれる.	（AndroidはスリープもFocus）.
			CTimeManager.Instance.CheckOverTime(true);
		}
		// カレントをセット.
		m_focus = _focus;
	}

	// スリープ起動フラグ.
	static public void SetWakeUpCheckFlg(bool _flg)
	{
		m_checkflg = _flg;
	}
}
