/*
 * Opens the present detail page in a web view and delays the fade-in until the page has loaded and
 * a configured wait has elapsed. With no scene URL, the page comes from m_PageName alone, with no
 * key data. Otherwise the scene URL is used, made absolute when relative, and the header and
 * footer are set from the scene manager's title, header and tab. _Update runs FadeWait, then hands
 * each frame to the base CommandAction.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// プレゼント詳細画面
/// 
/// </summary>
public class CScenePresentDetail : CSceneBase {

	private string	m_Url		= null;

	[SerializeField]
	private string	m_PageName	= null;

	private int		m_fade_wait_count;

	/// <summary>
	/// シーンの更新ステート
	/// </summary>
	private enum eSCENE_UPDATE_STATE{
		FADE_WAIT,
		URL_COMMAND_ACTION,
	}

	private eSCENE_UPDATE_STATE m_UpdateState;

	/// <summary>
	/// 開始処理
	/// </summary>
	protected override void _Start() {
		InitWebView();

		m_UpdateState = eSCENE_UPDATE_STATE.FADE_WAIT;
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	protected override void _Update(){
		switch( m_UpdateState ) {
		case eSCENE_UPDATE_STATE.FADE_WAIT:
			FadeWait();
			break;
		case eSCENE_UPDATE_STATE.URL_COMMAND_ACTION:
			CommandAction();

			break;
		}
	}

	private void InitWebView() {

		// 遷移url設定
		var url = m_csmanager.SceneURL as string;

		// A null or empty scene URL falls back to the serialized page name; nothing else does.
		if( url == string.Empty || url == null )
		{
			// Unlike the present list, no game or character keys are added, and CreateByType gets
			// no data table.
			m_Url = CWebViewMakeURL.Instance.MakeURL( m_PageName );

			// 共通化対応 ヘッダ設定
			var	scenename = m_csmanager.GetSceneName();
			CWebView.Instance.CreateByType( m_Url, CCommonManager.Instance.GetHeaderType(scenename), CCommonManager.Instance.GetFooterType(scenename), true );
		}
		else
		{
			// Relative URLs lose their first character and are joined to url_web; for "/a/b" the
			// result is url_web + "a/b".
			if( !url.StartsWith("http") )
			{
				url = CWebApiUrl.url_web + url.Remove(0,1);
			}
			
			m_Url = CWebViewMakeURL.Instance.AddCommonKey( url );
			
			// 共通化対応 ヘッダ設定
			var	scenename = m_csmanager.GetSceneName();
			
			CCommonManager.Instance.UpdateView( scenename );
			CCommonManager.Instance.SetCurrentScene( scenename );
			
			var title = m_csmanager.SceneTitle;
			CCommonManager.Instance.SetHeaderString( null, title );
			
			var head_path = m_csmanager.SceneHeader;
			var tab_path	= m_csmanager.SceneTab;
			
			// SetData must run before the parameterless GetHeaderType and GetFooterType calls
			// below, which read what it stored.
			CCommonManager.Instance.SetData( scenename, head_path, title, tab_path );
			CCommonManager.Instance.SetCurrentScene( scenename );
			
			var	header = CCommonManager.Instance.GetHeaderType();	
			var	footer = CCommonManager.Instance.GetFooterType();
			
			CWebView.Instance.CreateByType( m_Url, header, footer, true );
		}
	}

	/// <summary>
	/// フェード処理
	/// </summary>
	private void FadeWait() {
		if( CWebView.Instance.CheckOnLoad() ) {
			// Frames divided by the frame rate: 60 frames at 30 fps is 2.0 seconds.
			var wait_time = (float)m_fade_wait_count / CGlobalConfig.FrameRate;

			if( CGlobalConfig.WebViewSceneFadeWaitTime < wait_time ) {
				m_UpdateState = eSCENE_UPDATE_STATE.URL_COMMAND_ACTION;

				m_FadeAnimeObj.StartFadeInAnime( CGlobalConfig.FadeTime, m_csmanager.FadeHeaderType, m_csmanager.FadeFooterType );
			}
			else {
				// The counter only advances on frames where the page reports loaded.
				m_fade_wait_count += 1;
			}
		}
	}
}
