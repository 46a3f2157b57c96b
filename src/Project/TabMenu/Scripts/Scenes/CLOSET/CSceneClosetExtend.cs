/*
 * Closet extension scene that shows a shop page with the fixed category "CLOSET" in a web view, or
 * a URL handed over by the scene manager. It handles commands with the same add-on flow as the
 * avatar shop. A buyAddon command triggers CAddOn.ReInit while Google billing is started or
 * initialised, and then waits a fixed number of frames in REINIT_TIMER_WAIT before running. The
 * web view lock follows CAddOn's purchase-end flag each frame. The shop flag is set in _Start and
 * cleared in _delete. TAB_DISP_OFF in next-scene data hides the footer at start, after the fade,
 * and in the view's footer type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// クローゼット拡張シーン制御
/// 
/// </summary>
public class CSceneClosetExtend : CSceneBase {

	private string	m_Url		= null;

	[SerializeField]
	private string	m_PageName	= null;

	private int		m_fade_wait_count;
	/// <summary>
	/// Counts frames after ReInit before the pending command runs.
	/// </summary>
	private int		m_reinit_wait_count;

	/// <summary>
	/// シーンの更新ステート
	/// </summary>
	private enum eSCENE_UPDATE_STATE{
		FADE_WAIT,
		URL_COMMAND_ACTION,
		REINIT_TIMER_WAIT,
	}

	private eSCENE_UPDATE_STATE m_UpdateState;

	/// <summary>
	/// 開始処理
	/// </summary>
	protected override void _Start() {
		InitWebView();

		m_UpdateState = eSCENE_UPDATE_STATE.FADE_WAIT;

		// Cleared again by _delete.
		CAddOn.Instance.SetShopInFlg( true );

		if( m_csmanager.getNextSceneData("TAB_DISP_OFF") != null ) {
			CCommonManager.Instance.SetVisible( CCommonManager.eMENU.FOOTER, false );
		}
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
				if( CWebApiCommand.Instance.CommandActionCheckOn() ) {
					if( CWebApiCommand.Instance.CommandActionCheck() == CURLScheme.eCOMMAND_TYPE.buyAddon ) {
						if( GoogleIABEventListener.Instance.m_iabsupport == GoogleIABEventListener.IAB_SPSTATE.INIT_SUCCESS ||
							GoogleIABEventListener.Instance.m_iabsupport == GoogleIABEventListener.IAB_SPSTATE.INIT_START ) {
							m_UpdateState = eSCENE_UPDATE_STATE.REINIT_TIMER_WAIT;
							m_reinit_wait_count = 0;
							CAddOn.Instance.ReInit();
							// Exits the switch without running the command, which stays pending
							// until the timer ends; the lock update is skipped this frame.
							break;
						}
					}
					CWebApiCommand.Instance.CommandAction();
				}

				// While m_buyendflg is true, the web view ignores commands; otherwise it is
				// unlocked.
				if( CAddOn.Instance.m_buyendflg == false ) {
					// Webviewロック解除
					CWebView.Instance.IsCommandLock = false;
				} else {
					// Webviewロック
					CWebView.Instance.IsCommandLock = true;
				}

				break;
			case eSCENE_UPDATE_STATE.REINIT_TIMER_WAIT:
				{
					// Compares before incrementing, so values 0 to 10 are seen and the command
					// runs on the eleventh frame.
					if( m_reinit_wait_count++ >= 10 ) {

						m_UpdateState = eSCENE_UPDATE_STATE.URL_COMMAND_ACTION;

						CWebApiCommand.Instance.CommandAction();
					}
				}
				break;
		}
	}

	/// <summary>
	/// シーン破棄
	/// </summary>
	protected override void _delete() {
		CAddOn.Instance.SetShopInFlg( false );

	}

	private void FadeWait() {
		if( CWebView.Instance.CheckOnLoad() ) {
			// e.g. 33 frames at 30 fps is 1.1 s, compared against WebViewSceneFadeWaitTime.
			var wait_time = (float)m_fade_wait_count / CGlobalConfig.FrameRate;

			if( CGlobalConfig.WebViewSceneFadeWaitTime < wait_time ) {
				m_UpdateState = eSCENE_UPDATE_STATE.URL_COMMAND_ACTION;

				m_FadeAnimeObj.StartFadeInAnime( CGlobalConfig.FadeTime, m_csmanager.FadeHeaderType, m_csmanager.FadeFooterType );

				// After the fade, TAB_DISP_OFF locks view updates, hides the footer, and sets the
				// next scene's fade to header-and-items with no footer.
				if( m_csmanager.getNextSceneData("TAB_DISP_OFF") != null ) {
					CCommonManager.Instance.SetUpdateViewLock( true );
				
					CCommonManager.Instance.SetVisible( CCommonManager.eMENU.FOOTER, false );
				
					m_csmanager.SetNextSceneFadeType( CCommonManager.eCOMMON_HEADER_TYPE.HEADER_AND_ITEMS, CCommonManager.eCOMMON_FOOTER_TYPE.NONE );
				}
			}
			 else {
				m_fade_wait_count += 1;
			}
		}
	}

	/// <summary>
	/// WEBView初期化
	/// </summary>
	private void InitWebView() {

		// 共通化対応 ヘッダ設定
		var	scenename = m_csmanager.GetSceneName();
		
		CCommonManager.Instance.UpdateView( scenename );
		CCommonManager.Instance.SetCurrentScene( scenename );
		
		// Defaults from the scene name; replaced by the SetData types when a scene URL is used.
		var	header = CCommonManager.Instance.GetHeaderType(scenename);	
		var	footer = CCommonManager.Instance.GetFooterType(scenename);

		// 遷移url設定
		var url = m_csmanager.SceneURL as string;
		Hashtable data = null;

		if( url == string.Empty || url == null )
		{
			// 通常は↓が適応される
			data = new Hashtable();
			// The category is fixed, unlike the avatar shop, which reads it from next-scene data.
			data.Add( "category",		"CLOSET" );
			
			m_Url = CWebViewMakeURL.Instance.MakeURL( m_PageName, data );
		}
		 else {
			if( !url.StartsWith("http") )
			{
				// A relative URL has its first character removed before url_web is prefixed.
				url = CWebApiUrl.url_web + url.Remove(0,1);
			}
			
			m_Url = CWebViewMakeURL.Instance.AddCommonKey( url );
			
			// 共通化対応 ヘッダ設定

			var title		= m_csmanager.SceneTitle;
			var head_path	= m_csmanager.SceneHeader;
			var tab_path	= m_csmanager.SceneTab;

			CCommonManager.Instance.SetData( scenename, head_path, title, tab_path );
			header = CCommonManager.Instance.GetHeaderType();	
			footer = CCommonManager.Instance.GetFooterType();
        }
		 

		// Applied after both branches, so it overrides any footer type chosen above.
		if( m_csmanager.getNextSceneData("TAB_DISP_OFF") != null ) {
			footer = CCommonManager.eCOMMON_FOOTER_TYPE.NONE;
		}

		// No data table is passed to CreateByType, even when one was built for the URL.
		CWebView.Instance.CreateByType( m_Url, header, footer, true );
	}
}
