/*
 * Runs a web-page scene as a per-frame state machine. _Start builds the page URL and opens a web
 * view, and _Update then polls it. Once the page reports loaded, a positive KARE badge count
 * starts a GET_PLAYER_BATCH_STATUS API call, and the scene waits until the Complete callback moves
 * it on; with no badges it goes straight to the fade wait. The fade wait counts frames after
 * CheckOnLoad turns true and starts the fade-in once the configured time is exceeded. From then
 * on, the base-class CommandAction runs every frame.
 */
using UnityEngine;
using System;
using System.Collections;


//-----------------------------------------------------------
// 受付
//-----------------------------------------------------------
public class CSceneAcceptance : CSceneBase, CWebApiUserDataDelegate
{
	/// <summary>
	/// Phases of _Update, of which exactly one runs per frame. They advance only in declared order,
	/// except that CHECK_WEBVIEW_WAIT may skip GET_BATCH_DATA_WAIT when there are no badges.
	/// </summary>
	enum eSCENE_UPDATE_STATE
	{
		CHECK_WEBVIEW_WAIT,
		GET_BATCH_DATA_WAIT,
		FADE_WAIT,
		URL_COMMAND_ACTION,
	}

	private string m_Url = null;
	/// <summary>
	/// Handle returned by CreateByType; it stays -1 until InitWebView runs, and
	/// CheckWebviewComplete polls the web view with it.
	/// </summary>
	private int m_WebviewID = -1;

	[SerializeField]
	private string m_PageName = null;
	/// <summary>
	/// Frames counted in FADE_WAIT after the page has loaded. It is never reset, so the wait
	/// happens once per scene instance.
	/// </summary>
	private int m_fade_wait_count = 0;
	private eSCENE_UPDATE_STATE  m_UpdateState = eSCENE_UPDATE_STATE.CHECK_WEBVIEW_WAIT;
	
	public CSceneAcceptance() {}

	//-----------------------------------
	//初期化
	protected override void _Start()
	{
		InitWebView();
	}
	
	//-----------------------------------
	//更新
	protected override void _Update()
	{
		switch( m_UpdateState )
		{
		case eSCENE_UPDATE_STATE.CHECK_WEBVIEW_WAIT:
				CheckWebviewComplete();
			break;
			
		case eSCENE_UPDATE_STATE.GET_BATCH_DATA_WAIT:
			// コールバック待ち
			break;
		case eSCENE_UPDATE_STATE.FADE_WAIT:
				FadeWait();
			break;
			
		case eSCENE_UPDATE_STATE.URL_COMMAND_ACTION:
				CommandAction();
			break;
		}
         
	}

	//-----------------------------------
	// フェード待ち
	private void FadeWait()
	{
		if( CWebView.Instance.CheckOnLoad() == false )
		{
			return;
		}
		
		// Converts the frame count to seconds. With FrameRate 30 and a wait time of 1.0, a count
		// of 30 gives exactly 1.0, which fails the strict test, so the fade starts on the frame
		// where the count is 31 (about 1.03 s).
		float time = (float)m_fade_wait_count /(float)CGlobalConfig.FrameRate;
		if( CGlobalConfig.WebViewSceneFadeWaitTime < time )
		{
			m_UpdateState = eSCENE_UPDATE_STATE.URL_COMMAND_ACTION;
			m_FadeAnimeObj.StartFadeInAnime(CGlobalConfig.FadeTime,
											m_csmanager.FadeHeaderType,
											m_csmanager.FadeFooterType
											);
		}
		else
		{
			m_fade_wait_count ++;
		}
	
	}

	//-----------------------------------
	private void InitWebView()
	{
		string scene_name = m_csmanager.GetSceneName();
		CCommonManager.Instance.UpdateView(scene_name);//オーバーレイを戻す
		CCommonManager.Instance.SetCurrentScene( scene_name );

		CCommonManager.eCOMMON_HEADER_TYPE ht = CCommonManager.Instance.GetHeaderType(scene_name);
		CCommonManager.eCOMMON_FOOTER_TYPE ft = CCommonManager.Instance.GetFooterType(scene_name);
		string url = m_csmanager.SceneURL;

		Hashtable ht_data = null;
		// With no scene URL, the URL is built from the serialized m_PageName and an empty
		// parameter table.
		if (url == string.Empty || url == null)
		{
			ht_data = new Hashtable();
			m_Url = CWebViewMakeURL.Instance.MakeURL( m_PageName , ht_data);


		}
		else
		{
			
			// A relative URL loses its first character and is appended to CWebApiUrl.url_web, so
			// "/top" becomes url_web + "top". Anything starting with "http", including "https", is
			// used as given.
			if( url.StartsWith("http") == false )
			{
				url = CWebApiUrl.url_web + url.Remove(0,1);
			}
			m_Url = CWebViewMakeURL.Instance.AddCommonKey(url);


			
			string title = m_csmanager.SceneTitle;
			string header = m_csmanager.SceneHeader;
			string tab  = m_csmanager.SceneTab;
			
			// Only the explicit-URL path registers header, title and tab with CCommonManager
			// before the web view is created.
			CCommonManager.Instance.SetData(scene_name,header,title ,tab);


			ht = CCommonManager.Instance.GetHeaderType();
			ft = CCommonManager.Instance.GetFooterType();
		}

		// The header and footer passed here come from the parameterless CCommonManager getters,
		// not from the scene-name lookups made earlier.
		m_WebviewID = CWebView.Instance.CreateByType( m_Url ,
			                                         	CCommonManager.Instance.GetHeaderType() ,
		                                         		CCommonManager.Instance.GetFooterType() ,
		                                         		true);

		m_UpdateState = eSCENE_UPDATE_STATE.CHECK_WEBVIEW_WAIT;

	}

	//-----------------------------------
	// １つでもバッジが飛んできてるなら
	private void CheckWebviewComplete()
	{
		// Polled every frame until the web view with m_WebviewID reports loaded; until then the
		// state stays CHECK_WEBVIEW_WAIT.
		if (CWebView.Instance.GetLoadComplete(m_WebviewID) )
		{
			int all_badge_num = CCommonManager.Instance.GetBadgeNum(CCommon6Tab.eBADGE.KARE );

			if( (all_badge_num >0)  )
			{
				 Hashtable hash = new Hashtable();
				 CWebApiUserData.Instance.ApiCall( this,CWebApiUrl.eTYPE.GET_PLAYER_BATCH_STATUS , hash );
				 m_UpdateState = eSCENE_UPDATE_STATE.GET_BATCH_DATA_WAIT;
			}
			else
			{
				m_UpdateState = eSCENE_UPDATE_STATE.FADE_WAIT;
			}
		}
	}

	//--------------------------------------------
	// Api通信完了時
	public void Complete( int _error_code , CWebApi.CSendData _send_data , bool _download_flag )
	{
		// Only a successful GET_PLAYER_BATCH_STATUS reply advances the state. A nonzero error code
		// or any other request type leaves it in GET_BATCH_DATA_WAIT, so the scene keeps waiting.
		if( _error_code == 0 )
		{
			switch( _send_data.m_type )
			{
			case CWebApiUrl.eTYPE.GET_PLAYER_BATCH_STATUS:
				m_UpdateState = eSCENE_UPDATE_STATE.FADE_WAIT;
				break;
			}
	
		}
	}
}
