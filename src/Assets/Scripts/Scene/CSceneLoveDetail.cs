/*
 * Shows a web page for a game key and a character key. _Start builds the URL and creates the web
 * view. _Update first waits in FADE_WAIT until the page has loaded and a configured time has
 * passed, then fades in. After that it calls CommandAction on each update.
 */
using System.Collections;
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////////////////////////
/// 
///   @class    CSceneLoveDetail
///   @brief    恋愛詳細シーン
/// 
////////////////////////////////////////////////////////////////////////////////////////////////////
public class CSceneLoveDetail : CSceneBase
{
	private string m_Url;

	[SerializeField	]
	private string m_PageName;

	private int m_fade_wait_count;
	
	private enum eSCENE_UPDATE_STATE
	{
		FADE_WAIT,					//フェード前待機
		URL_COMMAND_ACTION,			//URLコマンドアクション
	}

	private eSCENE_UPDATE_STATE m_UpdateState;


	protected override void _Start()
	{
		InitWebView();
		m_UpdateState = eSCENE_UPDATE_STATE.FADE_WAIT;
	}

	protected override void _Update()
	{
		switch(m_UpdateState)
		{
		case eSCENE_UPDATE_STATE.FADE_WAIT:
			FadeWait();
			break;

		case eSCENE_UPDATE_STATE.URL_COMMAND_ACTION:
			CommandAction();
			break;
		}
	}


	private void FadeWait()
	{
		if(CWebView.Instance.CheckOnLoad())
		{
			// Converts counted updates to seconds. For example, 45 counts at a FrameRate of 30
			// gives 1.5. The counter only grows on updates where the page reports loaded, so the
			// wait begins after loading.
			float time = (float)m_fade_wait_count / CGlobalConfig.FrameRate;
			if(CGlobalConfig.WebViewSceneFadeWaitTime < time)
			{
				m_UpdateState = eSCENE_UPDATE_STATE.URL_COMMAND_ACTION;
				// The state is set to URL_COMMAND_ACTION at the same time, so the fade-in is
				// started only once.
				m_FadeAnimeObj.StartFadeInAnime(	CGlobalConfig.FadeTime,
				                                m_csmanager.FadeHeaderType,
				                                m_csmanager.FadeFooterType );
			}
			else
			{
				m_fade_wait_count++;
			}
		}
	}



	private void InitWebView()
	{
		// The same table is passed both to MakeURL and to CreateByType.
		System.Collections.Hashtable optional_url_parameter = new System.Collections.Hashtable();
		//ゲームキー
		if(m_csmanager.getNextSceneData("KEY_KARE_ROOM_GAME_KEY") != null){
			optional_url_parameter.Add("game_key",m_csmanager.getNextSceneData("KEY_KARE_ROOM_GAME_KEY"));
		} else{
			Debug.Log("debug GAME_KEY");
			optional_url_parameter.Add("game_key","GAM_PP");//仮処理
		}
		
		//キャラクターキー
		if(m_csmanager.getNextSceneData("KEY_KARE_ROOM_CHARACTER_KEY") != null){
			optional_url_parameter.Add("character_key",m_csmanager.getNextSceneData("KEY_KARE_ROOM_CHARACTER_KEY"));
		} else {
			Debug.Log("debug CHARACTER_KEY");
			optional_url_parameter.Add("character_key","CHR_PP_TSUBAKI");//仮処理
		}

		// m_PageName comes from the Inspector and picks the page that MakeURL builds.
		m_Url = CWebViewMakeURL.Instance.MakeURL(m_PageName, optional_url_parameter);
		Debug.Log("## m_url: " + m_Url);
				
		string current_scene_name = m_csmanager.GetSceneName();
		CWebView.Instance.CreateByType( m_Url,
		                                CCommonManager.Instance.GetHeaderType(current_scene_name),
		                                CCommonManager.Instance.GetFooterType(current_scene_name),
		                                true,
		                                optional_url_parameter );
	}
}
