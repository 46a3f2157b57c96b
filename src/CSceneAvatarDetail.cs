/*
 * Opens a web view for this scene, then each frame waits for the page to load before starting the
 * fade-in. When the scene manager has no URL, _Start builds one from the serialized page name.
 * Otherwise it uses that URL after passing its scene name, title, header and tab to the common
 * manager. _Update is a two-state machine: FADE_WAIT counts loaded frames until a configured delay
 * passes, starts the fade, and hands every later frame to CommandAction.
 */
using UnityEngine;

public class CSceneAvatarDetail : CSceneBase {

	private string m_Url;

	[SerializeField]
	private string m_PageName;


	/// <summary>
	/// Counts only frames on which the web view reports loaded, so the delay starts once loading is
	/// done.
	/// </summary>
	private int m_fade_wait_count;

	private enum eSCENE_UPDATE_STATE
	{
		FADE_WAIT,
		URL_COMMAND_ACTION,
	}

	private eSCENE_UPDATE_STATE m_UpdateState;

	protected override void _Start()
	{
		this.InitWebView();
		
		m_UpdateState = eSCENE_UPDATE_STATE.FADE_WAIT;
	}

	protected override void _Update()
	{
		switch( m_UpdateState )
		{
		case eSCENE_UPDATE_STATE.FADE_WAIT:
			this.FadeWait();
			break;
		case eSCENE_UPDATE_STATE.URL_COMMAND_ACTION:
			this.CommandAction();
			break;
		}
	}

	private void InitWebView()
	{
		string url_query = m_csmanager.SceneURL;
		
		if( url_query == string.Empty || url_query == null )
		{
			m_Url = CWebViewMakeURL.Instance.MakeURL(m_PageName, null);
			string scene_name = m_csmanager.GetSceneName();
			
			CWebView.Instance.CreateByType(m_Url, CCommonManager.Instance.GetHeaderType( scene_name ), CCommonManager.Instance.GetFooterType( scene_name ), true, null);
		}
		else
		{
			//		遷移先URLにシーン共通header(?api=web&)が
			//		含まれていない場合は付加
			if( !(url_query.StartsWith("http")) )
			{
				// Drops the first character of a relative query before joining it to the web base
				// URL, so "?a=1" becomes url_web + "a=1".
				url_query = CWebApiUrl.url_web + url_query.Remove( 0, 1);
			}
			
			m_Url = CWebViewMakeURL.Instance.AddCommonKey(url_query);
			string scene_name = m_csmanager.GetSceneName();
			
			//		common_managerで管理するview名を通過するURLから抽出したシーン名から更新
			
			CCommonManager.Instance.UpdateView( scene_name );
			CCommonManager.Instance.SetCurrentScene( scene_name );
			
			string title = m_csmanager.SceneTitle;
			CCommonManager.Instance.SetHeaderString( null, title );
			
			string header = m_csmanager.SceneHeader;
			string tab    = m_csmanager.SceneTab;
			
			CCommonManager.Instance.SetData( scene_name, header, title, tab );
			
			CCommonManager.Instance.SetCurrentScene( scene_name );
			
			CCommonManager.eCOMMON_HEADER_TYPE header_type = CCommonManager.Instance.GetHeaderType();
			CCommonManager.eCOMMON_FOOTER_TYPE footer_type = CCommonManager.Instance.GetFooterType();
			
			CWebView.Instance.CreateByType(m_Url, header_type, footer_type, true, null);
		}
		
	}

	private void FadeWait()
	{	
		bool is_load = CWebView.Instance.CheckOnLoad(0);
		if(is_load)
		{
			// With a frame rate of 30 and a wait time of 0.5, the count must reach 16 (16/30 ≈
			// 0.53), because the comparison is strict.
			float sec = (float)m_fade_wait_count/(float)CGlobalConfig.FrameRate;
			if(CGlobalConfig.WebViewSceneFadeWaitTime < sec )
			{
				m_UpdateState = eSCENE_UPDATE_STATE.URL_COMMAND_ACTION;
				m_FadeAnimeObj.StartFadeInAnime(CGlobalConfig.FadeTime, this.m_csmanager.FadeHeaderType,this.m_csmanager.FadeFooterType,0.0f,0.0f);
			}
			else
			{
				m_fade_wait_count++;
			}
		}
	}
}
