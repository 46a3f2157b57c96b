/*
 * Follows the same flow as the tutorial room, but the URL always comes from the scene manager's
 * SceneURL. The web view is created in _Start, FadeWait holds back the fade-in until the page has
 * loaded and a frame-counted wait has passed, and CommandAction then runs every frame.
 */
using UnityEngine;

public class CSceneWebViewRoom : CSceneBase 
{
	/// <summary>
	/// Frames counted since the page finished loading, compared in seconds against
	/// WebViewSceneFadeWaitTime.
	/// </summary>
	int 	m_fade_wait_count;

	enum eSCENE_UPDATE_STATE
	{
		FADE_WAIT = 0,
		URL_COMMAND_ACTION,
	};
	
	eSCENE_UPDATE_STATE			m_UpdateState;
	
	protected override void _Start ()
	{
		InitWebView();
		
		this.m_UpdateState = eSCENE_UPDATE_STATE.FADE_WAIT;
	}
	
	protected override void _Update ()
	{

		switch( this.m_UpdateState )
		{
		case eSCENE_UPDATE_STATE.FADE_WAIT:
			FadeWait();
			
			break;
		case eSCENE_UPDATE_STATE.URL_COMMAND_ACTION:
			CommandAction();
			
			break;
		}
	}


	void FadeWait()
	{
		if( CWebView.Instance.CheckOnLoad( 0 ))
		{
			float fade_wait = (float)m_fade_wait_count / (float)CGlobalConfig.FrameRate;
			
			if( CGlobalConfig.WebViewSceneFadeWaitTime < fade_wait )
			{
				m_UpdateState = eSCENE_UPDATE_STATE.URL_COMMAND_ACTION;
				
				CWebView.Instance.IsCommandLock = false;
				
				this.m_FadeAnimeObj.StartFadeInAnime( CGlobalConfig.FadeTime, 
				                                     this.m_csmanager.FadeHeaderType, 
				                                     this.m_csmanager.FadeFooterType );
			}
			else
			{
				m_fade_wait_count++;
			}
		}
	}
	
	void InitWebView()
	{
		// SceneURL must be a non-empty string here, because an empty one would make Remove(0, 1)
		// throw.
		string webview_url = m_csmanager.SceneURL;
		
		// パスの場合
		if( ! webview_url.StartsWith( "http" ))
		{
			webview_url = CWebApiUrl.url_web + webview_url.Remove(0, 1);
		}
		
		webview_url = CWebViewMakeURL.Instance.AddCommonKey( webview_url );

		string view_name = m_csmanager.GetSceneName();

		CCommonManager.Instance.UpdateView( view_name );
		CCommonManager.Instance.SetCurrentScene( view_name );

		string cur_title  = this.m_csmanager.SceneTitle;
		string cur_header = this.m_csmanager.SceneHeader;
		string cur_tab    = this.m_csmanager.SceneTab;

		CCommonManager.Instance.SetData( view_name, cur_header, cur_title, cur_tab );

		CCommonManager.Instance.SetCurrentScene( view_name );

		// Header and footer types come from CCommonManager's current state after SetData and
		// SetCurrentScene have been applied for this view.
		CCommonManager.eCOMMON_HEADER_TYPE header_type = CCommonManager.Instance.GetHeaderType();
		CCommonManager.eCOMMON_FOOTER_TYPE footer_type = CCommonManager.Instance.GetFooterType();

		Debug.Log( "webroom webview_url: " + webview_url );

		CWebView.Instance.CreateByType( webview_url, header_type, footer_type, true );
	}
}
