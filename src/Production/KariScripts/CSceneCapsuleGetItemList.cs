/*
 * Shows the capsule item list web page. The page comes either from the Inspector page name or from
 * the URL, title, header and tab stored in the scene manager. _Start logs a marker line and then
 * creates the web view. With a scene URL, the common header title, data and current scene are set
 * before the view is created. _Update waits in FADE_WAIT until the page has loaded and a
 * configured time has passed, starts the fade-in once, and then calls CommandAction on each
 * update.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////////////////////////
/// 
///   @class    CSceneCapsuleGetItemList
///   @brief    カプセル獲得アイテム一覧シーン
/// 
////////////////////////////////////////////////////////////////////////////////////////////////////
public class CSceneCapsuleGetItemList : CSceneBase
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
		Debug.Log("### CapsuleGetItemList ###############################################");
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
	
	private void InitWebView()
	{
		string url = m_csmanager.SceneURL;
		// A null or empty SceneURL falls back to the Inspector page, with header and footer types
		// looked up by this scene's name.
		if(url == string.Empty || url == null)
		{
			// このページでの独自URLがない場合
			m_Url = CWebViewMakeURL.Instance.MakeURL(m_PageName);
			
			// WebView作成
			string current_scene_name = m_csmanager.GetSceneName();
			CWebView.Instance.CreateByType( m_Url,
			                               CCommonManager.Instance.GetHeaderType(current_scene_name),
			                               CCommonManager.Instance.GetFooterType(current_scene_name),
			                               true);
		}
		else
		{
			// Relative URLs lose their first character and get the web base prepended; for
			// example, "/capsule" becomes url_web + "capsule". Anything starting with "http" is
			// kept.
			if(!url.StartsWith("http"))
				url = CWebApiUrl.url_web+url.Remove(0,1);
			
			m_Url = CWebViewMakeURL.Instance.AddCommonKey( url );
			
			// 共通ヘッダのタイトル・タブ・ヘッダ更新
			string current_scene_name = m_csmanager.GetSceneName();
			CCommonManager.Instance.UpdateView(current_scene_name);
			CCommonManager.Instance.SetCurrentScene(current_scene_name);
			string title = m_csmanager.SceneTitle; 
			CCommonManager.Instance.SetHeaderString(null,title);		// ヘッダに表示されているローカルユーザ名がページ遷移しても変化しないので
			
			string header = m_csmanager.SceneHeader;
			string tab    = m_csmanager.SceneTab; 
			// Hands the manager's header, title and tab for this scene to the common manager
			// before the web view is created.
			CCommonManager.Instance.SetData(current_scene_name, header, title, tab); 
			
			// WebView作成
			CCommonManager.Instance.SetCurrentScene(current_scene_name);
			// These parameterless getters run only after SetData and SetCurrentScene have been
			// called for this scene.
			CCommonManager.eCOMMON_HEADER_TYPE hType = CCommonManager.Instance.GetHeaderType();
			CCommonManager.eCOMMON_FOOTER_TYPE fType = CCommonManager.Instance.GetFooterType();
			CWebView.Instance.CreateByType( m_Url,
			                               hType,
			                               fType,
			                               true);
		}
	}
	
	private void FadeWait()
	{
		if(CWebView.Instance.CheckOnLoad())
		{
			// For example, 15 counted updates at a FrameRate of 30 gives 0.5 seconds. Updates
			// before the page reports loaded are not counted.
			float time = (float)m_fade_wait_count / CGlobalConfig.FrameRate;
			if(CGlobalConfig.WebViewSceneFadeWaitTime < time)
			{
				// The state changes together with the fade-in, so the fade starts only once and
				// later updates go to CommandAction.
				m_UpdateState = eSCENE_UPDATE_STATE.URL_COMMAND_ACTION;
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
}
