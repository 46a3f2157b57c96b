/*
 * Shows and hides a native Android spinner through one Java object created on first use and
 * reused, with WaitAnimeActiveFlg blocking a second start while one is shown. Hiding is delayed:
 * waitEnd arms a frame countdown, and WaitEndUpdate, which must be called once per frame, hides
 * the spinner when it reaches zero.
 */
using UnityEngine;

public class CWaitAnime : MonoBehaviour {
	///////////////////////////////////
	//通信中のくるくるを表示するクラス
	///////////////////////////////////
	
	static AndroidJavaObject m_WaitAnime;
	
	public static bool WaitAnimeActiveFlg = false;
	public enum eWAITANIME_LOCATION{
		LEFT_TOP = 0,
		RIGHT_TOP,
		LEFT_BOTTOM,
		RIGHT_BOTTOM,
		CENTER,
	}
	
	static int m_WaitEndTime = -1;
		
	public static void waitStart()
	{
		// Cancels any pending end countdown, so a start during the countdown keeps the current
		// spinner up.
		m_WaitEndTime = -1;
		
		if(WaitAnimeActiveFlg)
		{
			return;
		}		
		CSceneManager csm;
		GameObject gameObject =  GameObject.Find("SceneManagerObject");
		if( gameObject != null )
		{
			csm = gameObject.GetComponent<CSceneManager>();
			switch( csm.GetSceneName() )
			{
				case "Adventure":
					waitMiniStart( eWAITANIME_LOCATION.RIGHT_BOTTOM );
					return;
				case "MyRoom":
					waitMiniStart( eWAITANIME_LOCATION.RIGHT_TOP );
					return;
			}
		}
		
		if( m_WaitAnime == null )
		{
			m_WaitAnime = new AndroidJavaObject("com.android.waitanime.waitanime" , new object[]{});
		}
		
		WaitAnimeActiveFlg = true;
		// Passes the side margin in pixels, e.g. 0.05 of a 1080-wide screen gives 54.
		m_WaitAnime.Call("begin",new object[]{(int)(CGlobalConfig.DisplayMarginSide*Screen.width)});
		CCommonManager.Instance.SetActive( true, 3 );
		
	}
	
	
	public static void waitMiniStart( eWAITANIME_LOCATION _location = eWAITANIME_LOCATION.LEFT_TOP)
	{
		m_WaitEndTime = -1;
		
		if(WaitAnimeActiveFlg)
		{
			return;
		}
		
		if( m_WaitAnime == null )
		{
			m_WaitAnime = new AndroidJavaObject("com.android.waitanime.waitanime" , new object[]{});
		}
		
		WaitAnimeActiveFlg = true;
		m_WaitAnime.Call("beginmini",new object[]{(int)_location,(int)(CGlobalConfig.DisplayMarginSide*Screen.width)});
		CCommonManager.Instance.SetActive( true, 3 );
	}
	
	public static void waitEnd()
	{
		// E.g. an end time of 0.5 at 60 frames gives 30; WaitTimeEnd runs on the 31st
		// WaitEndUpdate call, after which the counter sits at -1 and does nothing.
		m_WaitEndTime = (int)(CGlobalConfig.WaitAnimeEndTime*CGlobalConfig.FrameRate);
	}
	
	public static void WaitEndUpdate()
	{
		if( m_WaitEndTime > -1 )
		{
			if( m_WaitEndTime == 0 )
			{
				//終了処理
				WaitTimeEnd();
			}
			m_WaitEndTime--;
		}
	}
	
	private static void WaitTimeEnd()
	{
		if(!WaitAnimeActiveFlg)
		{
			return;
		}
		if( m_WaitAnime != null )
		{
			m_WaitAnime.Call("end");
			CCommonManager.Instance.SetActive( false, 3 );
		}
		WaitAnimeActiveFlg = false;
	}
			
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
