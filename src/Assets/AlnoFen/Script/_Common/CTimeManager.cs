/*
 * Keeps a game clock from the last server timestamp plus the local UTC time elapsed since it
 * arrived. Every frame it watches for that clock crossing the daily 04:00 boundary. Once crossed,
 * it waits for a quiet moment in the scene flow, such as a scene state update starting, a command
 * lock releasing or the loading overlay closing. It then shows a popup that sends the player back
 * to MyPage. The same clock drives the work-point countdown strings, the date and daily
 * time-window checks and the adventure flag that holds back the popup.
 */
using UnityEngine;
using System.Collections;
using System;

public class CTimeManager : MonoBehaviour
{
	// INSTANCE =================================.

	private const string TIME_FORMAT = "yyyyMMddHHmmss";

	/// <summary>
	/// Created lazily on first access as a new GameObject; Awake then marks it persistent across
	/// scene loads and looks up the scene manager by object name.
	/// </summary>
	private static CTimeManager m_instance = null;
	public static CTimeManager Instance {
		get
		{
			if (m_instance == null) {
				m_instance = new GameObject ("CTimeManager").AddComponent<CTimeManager> ();
			}

			return m_instance;
		}
	}

	// MEMBER =================================.
	private DateTime m_serverTime;
	/// <summary>
	/// Local UtcNow captured when the server time was set; the current game time is m_serverTime
	/// plus (UtcNow - m_baseTime).
	/// </summary>
	private DateTime m_baseTime;
	private DateTime m_nowTime;
	private DateTime m_workPointDate;
	private TimeSpan m_recoveryTime;
	private DateTime m_freeTicketDate;
	private DateTime m_enterADVTime;

	private bool m_ADV = false;

	/// <summary>
	/// Set once the 04:00 boundary has been crossed; cleared when the player is already on MyPage
	/// or when the popup has been shown.
	/// </summary>
	public  bool m_OvetTime;

	private CSceneManager  m_SceneManager = null;

	/// <summary>
	/// Previous-frame values of the three conditions, so that Update reacts only to a change rather
	/// than to a steady state.
	/// </summary>
	private bool m_Before_SceneUpdateFlg;
	private bool m_Before_CommandLockFlg;
	private bool m_Before_ColliderFlg;

	//==============================================================.
	// Overrider.
	//==============================================================.

	void Awake()
	{
		DontDestroyOnLoad (gameObject);
		m_SceneManager = GameObject.Find ("SceneManagerObject").GetComponent <CSceneManager> ();
		m_Before_SceneUpdateFlg = false;
	}

	void Update()
	{
		if (!m_OvetTime)
		{
			// Passing false only records the crossing; the popup is deferred until the scene flow
			// allows it.
			if(CheckOverTime(false))
			{
				m_OvetTime = true;
			}
		}
		else
		{
			// && binds tighter than ||, so the first clause means the scene state update has just
			// turned on; the other two mean the command lock or the loading overlay has just
			// turned off.
			if (!m_Before_SceneUpdateFlg && m_SceneManager.isSceneStateUpdate () || 
				(m_Before_CommandLockFlg && !CWebView.Instance.IsCommandLock) || 
				(m_Before_ColliderFlg && !CCommonManager.Instance.GetActive ()))
			{
				if(m_SceneManager == null)
				{
					m_SceneManager = GameObject.Find ("SceneManagerObject").GetComponent <CSceneManager> ();
					if(m_SceneManager == null)
					{
						return ;
					}
				}

				// マイページでの処理
				if (m_SceneManager.GetSceneName () == "MyPage") 
				{
					m_OvetTime = false;
				}
				else if(CheckScene())
				{
					m_OvetTime = false;
					CreateOverTimePopup();
				}
			}
		}
		// Sampled after the checks so the next frame compares against this frame's values.
		m_Before_SceneUpdateFlg = m_SceneManager.isSceneStateUpdate ();
		m_Before_CommandLockFlg = CWebView.Instance.IsCommandLock;
		m_Before_ColliderFlg = CCommonManager.Instance.GetActive ();

	}

	//==============================================================.
	// 基本情報更新.
	//==============================================================.
	public void SetServerTime( string _timestr )
	{
		string str = _timestr;

		// The string must match yyyyMMddHHmmss exactly, or ParseExact throws a FormatException and
		// neither field changes.
		m_serverTime = DateTime.ParseExact (str, TIME_FORMAT, null);
		m_baseTime = DateTime.UtcNow;
	}
	public void UpdateWalletTime()
	{
		Hashtable m_Wallet = CObjectLoad.PlayerWallet(string.Empty);
		if (m_Wallet != null)
		{
			if( m_Wallet.ContainsKey( "work_point_date" ) )
			{
				string work = (string)m_Wallet["work_point_date"];
				m_workPointDate = DateTime.ParseExact(work, TIME_FORMAT, null);
			}
			if( m_Wallet.ContainsKey( "work_point_recovery_time" ) )
			{
				int time = (int)m_Wallet["work_point_recovery_time"];
				m_recoveryTime = new TimeSpan (0,0,time);
			}
			if( m_Wallet.ContainsKey( "free_ticket_date" ) )
			{
				string work = (string)m_Wallet["free_ticket_date"];
				m_freeTicketDate = DateTime.ParseExact(work, TIME_FORMAT, null);
			}
		}
	}

	public DateTime UpdateNowTime()
	{
		// A negative difference means the device clock moved backwards; the base is reset for
		// later calls, but this call still adds the negative span. Example: server 12:00:00 and 90
		// s elapsed gives 12:01:30.
		TimeSpan def = DateTime.UtcNow - m_baseTime;
		if (def < new TimeSpan (0)) {
			Debug.LogWarning ("# BaseTime Update");
			m_baseTime = DateTime.UtcNow;
		}
		m_nowTime = m_serverTime + def;

		return m_nowTime;
	}
	public long GetIntarvalTime()
	{
		// Whole seconds since the last SetServerTime, with the fraction truncated by the long
		// cast.
		return (long)(DateTime.UtcNow - m_baseTime).TotalSeconds;
	}

	//==============================================================.
	/** 日付更新のチェック.
	*/
	//==============================================================.
	public bool CheckScene()
	{
		if (m_SceneManager != null) 
		{
			m_SceneManager = GameObject.Find ("SceneManagerObject").GetComponent <CSceneManager> ();
		}
		if (!m_SceneManager.isOverTimeScene ())
		{
			return false;
		}

		//ロード中はspritenano対策で
		if(CCommonManager.Instance.GetActive())
		{
			return false;
		}

		if(m_ADV)
		{
			return false;
		}

		if(CWebView.Instance.IsCommandLock)
		{
			return false;
		}
		
		if(!m_SceneManager.isSceneStateUpdate())
		{
			return false;
		}

		if(m_SceneManager.getNextSceneData("TAB_DISP_OFF") != null)
		{
			return false;
		}

		string oldscene = m_SceneManager.GetOldSceneName (1);

		if(oldscene == "ConfigAdv" || oldscene == "Adventure")
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// The boundary is the first 04:00 after the last server sync. Server 23:10 gives 04:00 the
	/// next day; server 02:00 gives 04:00 the same day. Server exactly 04:00:00 gives that same
	/// 04:00, and the strict m_serverTime &lt; baseTime check then keeps returning false until a
	/// new server time arrives.
	/// </summary>
	public bool CheckOverTime(bool _createpop = true )
	{
		// Before any SetServerTime the field is still default, so no crossing is reported.
		if (m_serverTime == default(DateTime))
		{
			return false;
		}

		TimeSpan fourHours = new TimeSpan(4, 0, 0);
		DateTime serverDateTime = m_serverTime;
		if (m_serverTime.TimeOfDay > fourHours) {
			serverDateTime = serverDateTime.AddDays (1);
		}

		DateTime baseTime = serverDateTime.Date;
		baseTime = baseTime.Add (fourHours);

		DateTime nowTime = UpdateNowTime ();
		if (m_serverTime < baseTime && baseTime < nowTime)
		{
			if(_createpop)
			{
				CreateOverTimePopup();
			}

			return true;
		}
		return false;
	}

	private void CreateOverTimePopup()
	{
		CPopup popup = new GameObject ("Popup").AddComponent<CPopup>();
		popup.OnButtonPressed = OnPopupButtonPressed;
		popup.CreatePopup (
			CPopup.eWINDOW_TYPE.NORMAL
			, CPopup.eTITLE_TYPE.confirm
			, 615
			, "日付が変わりました。\nマイページへ戻ります。"
			, CPopup.eBUTTON_TYPE.OK
			, CPopup.eBUTTON_TYPE.none
			);
	}

	/// <summary>
	/// Any button index leads to MyPage.
	/// </summary>
	private static void OnPopupButtonPressed (CPopup popup, int index)
	{
		CCommonManager.Instance.CallBack_MyPage ();
	}


	//==============================================================.
	// Get.
	//==============================================================.
	public string GetWorkMaxRecoverRestTime()
	{
		UpdateWalletTime ();
		DateTime nowTime = UpdateNowTime ();
		TimeSpan recoverRemains = m_workPointDate - nowTime;

		Debug.Log( string.Format("# ServerTime : {0}:{1:D2}:{2:D2} / nowTime : {3}:{4:D2}:{5:D2} / workPoint : {6}:{7:D2}:{8:D2}", m_serverTime.Hour, m_serverTime.Minute, m_serverTime.Second ,nowTime.Hour, nowTime.Minute, nowTime.Second, m_workPointDate.Hour, m_workPointDate.Minute, m_workPointDate.Second));

		// A target already passed means points are full; the text then shows how long ago that
		// happened.
		if (recoverRemains < new TimeSpan (0)) {
			recoverRemains = recoverRemains.Duration ();
			return string.Format ("work point MAX : before {0}:{1:D2}:{2:D2}"
				, recoverRemains.Days * 24 + recoverRemains.Hours
				, recoverRemains.Minutes
				, recoverRemains.Seconds);
		}
		string str = string.Format ("{0}:{1:D2}:{2:D2}"
					   , recoverRemains.Days * 24 + recoverRemains.Hours
					   , recoverRemains.Minutes
					   , recoverRemains.Seconds);
		return str;
	}

	/// <summary>
	/// Reduces the time until full recovery to the time until the next single point by stripping
	/// whole recovery intervals.
	/// </summary>
	public string GetWork1RecoverRestTime()
	{
		UpdateWalletTime ();
		DateTime nowTime = UpdateNowTime ();
		TimeSpan recoverRemains = m_workPointDate - nowTime;

		if (recoverRemains < new TimeSpan (0)) {
			recoverRemains = recoverRemains.Duration ();
			return string.Format ("work point MAX : before {0}:{1:D2}:{2:D2}"
				, recoverRemains.Days * 24 + recoverRemains.Hours
				, recoverRemains.Minutes
				, recoverRemains.Seconds);
		}
		// Example: 25 min remaining with a 10 min interval goes 25 to 15 to 5 and prints 0:05:00;
		// an exact multiple such as 20 ends at 0:00:00. A zero or negative interval ends the loop
		// at once.
		for (; ; ) {
			if (m_recoveryTime <= TimeSpan.Zero || recoverRemains < m_recoveryTime) {
				break;
			}
			else {
				recoverRemains -= m_recoveryTime;
			}
		}

		return string.Format ("{0}:{1:D2}:{2:D2}"
			, recoverRemains.Days * 24 + recoverRemains.Hours
			, recoverRemains.Minutes
			, recoverRemains.Seconds);
	}

	/// <summary>
	/// Both bounds are exclusive, so a time exactly at begin or end returns false.
	/// </summary>
	public bool CheckDate( string _begin_time, string _end_time )
	{
		DateTime nowTime = UpdateNowTime ();

		DateTime beginTime = DateTime.ParseExact( _begin_time, TIME_FORMAT, null );
		DateTime endTime = DateTime.ParseExact( _end_time, TIME_FORMAT, null );

		if( beginTime < nowTime && nowTime < endTime )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Checks a daily window given as HHmmss against today's game time; begin is inclusive and end
	/// is exclusive.
	/// </summary>
	public bool CheckTime( string _begin_time, string _end_time )
	{
		DateTime nowTime = UpdateNowTime ();

		DateTime beginTime = nowTime.Date + DateTime.ParseExact( _begin_time, "HHmmss", null ).TimeOfDay;
		DateTime endTime;
		// 240000 stands for the end of the day, which ParseExact cannot read as an hour, so it is
		// built as the next midnight.
		if( _end_time == "240000")
		{
			endTime = nowTime.Date + DateTime.ParseExact( "000000", "HHmmss", null ).TimeOfDay;
			endTime = endTime.AddDays(1);
		}
		else
		{
			endTime = nowTime.Date + DateTime.ParseExact( _end_time, "HHmmss", null ).TimeOfDay;
			// An end at or before begin means the window wraps past midnight. Example: 220000 to
			// 020000 is true at 01:00 through the after-midnight part, and true at 23:00 after end
			// moves to 02:00 tomorrow.
			if(endTime <= beginTime)
			{
				DateTime zeroTime = nowTime.Date + DateTime.ParseExact( "000000", "HHmmss", null ).TimeOfDay;
				if(  zeroTime <= nowTime && nowTime < endTime )
				{
					return true;
				}
				endTime = endTime.AddDays(1);
			}
		}

		if( beginTime <= nowTime && nowTime < endTime )
		{
			return true;
		}

		return false;
	}

	public int GetWeek()
	{
		DateTime nowTime = UpdateNowTime();

		// DayOfWeek counts Sunday as 0, so this returns 1 for Sunday through 7 for Saturday.
		int week = (int)nowTime.DayOfWeek + 1;
		return week;
	}

	public string GetNowTimeString()
	{
		DateTime nowTime = UpdateNowTime();
		return nowTime.ToString( TIME_FORMAT );
	}

	public string GetNowTimeString( string _format )
	{
		DateTime nowTime = UpdateNowTime();
		return nowTime.ToString( _format );
	}

	//==============================================================.
	// 装備アドベンチャーのタイマー使用.
	//==============================================================.
	public void SetEnterAdvTime()
	{
		if(!m_ADV)
		{
			m_enterADVTime = UpdateNowTime ();
			Debug.Log ("# Enter ADV : " + m_enterADVTime.ToString (TIME_FORMAT));
			m_ADV = true;
		}
	}

	public void CheckExitAdvTime()
	{
		// 別シーンに移動した場合.
		if(m_ADV)
		{
			m_ADV = false;
			Debug.Log ("# Exit ADV : " + UpdateNowTime ().ToString (TIME_FORMAT));
		}
	}
}
