/*
 * Shows a web page as a scene and drives it with a per-frame state machine. _Start builds the URL
 * and creates the WebView. _Update then waits for the view to finish loading, may wait for a batch
 * player-status API reply, and finally counts frames until a configured delay passes before
 * starting the fade-in and switching to URL command handling. Complete is the only way out of the
 * batch-wait state. m_WebviewID is assigned only when a scene URL was passed in; otherwise it
 * keeps its default of 0.
 */
using UnityEngine;
using System.Collections;

public class CSceneItemDetail : CSceneBase, CWebApiUserDataDelegate 
{
	// 更新ステート
	private enum eSCENE_UPDATE_STATE
	{
		CHECK_WEBVIEW_WAIT,			// WebViewのロード待機
		GET_BATCH_DATA_WAIT,		// データ取得一括１待機
		FADE_WAIT,					// フェードまで待機
		URL_COMMAND_ACTION,			// URLコマンド実行
	}
	
	private string m_Url;
	private int m_WebviewID;

	[SerializeField]
	private string m_PageName;
	
	private int m_fade_wait_count;

	private eSCENE_UPDATE_STATE m_UpdateState;
	
	public CSceneItemDetail()
	{
	}

	////////////////////////////////////////////////////////////
	// CSceneBase

	override protected void _Start()
	{
		InitWebView();
	}

	// virtual
	override protected void _Update()
	{
		switch( m_UpdateState )
		{
			// WebViewのロードの完了を待つ
		case eSCENE_UPDATE_STATE.CHECK_WEBVIEW_WAIT:		CheckWebviewComplete();		break;
			// データ取得一括１終了待機
		case eSCENE_UPDATE_STATE.GET_BATCH_DATA_WAIT:		break;
			// ロード完了
		case eSCENE_UPDATE_STATE.FADE_WAIT:					FadeWait();					break;
			// Command呼び出し
		case eSCENE_UPDATE_STATE.URL_COMMAND_ACTION:		CommandAction();			break;
		}
	}

	////////////////////////////////////////////////////////////
	// Private Methods

	/// <summary>WebViewの初期化</summary>
	private void InitWebView()
	{
		string url = m_csmanager.SceneURL;

		// The empty comparison runs first, but string == also returns false for null without
		// throwing, so both null and "" fall into the branch that builds the URL from m_PageName.
		if (url == string.Empty || url == null) {
			// 渡されたURLが空だったらパラメーターから組み立てる
			m_Url = CWebViewMakeURL.Instance.MakeURL( m_PageName );

			// GUIの整理
			string scene_name = m_csmanager.GetSceneName();
			CWebView.Instance.CreateByType(
				m_Url, 
				CCommonManager.Instance.GetHeaderType(scene_name),
				CCommonManager.Instance.GetFooterType(scene_name));

		} else {
			// URLがWEBAPIだったらwebサーバーに投げるようにする
			if (!url.StartsWith("http")) {
				// A relative path becomes absolute by dropping its first character and prefixing
				// the web base URL, e.g. "/item/detail" becomes url_web + "item/detail". The empty
				// case went to the other branch, so Remove(0, 1) always has a character to drop.
				// Note that "https" also passes the StartsWith check.
				url = CWebApiUrl.url_web + url.Remove( 0, 1 );
			}
			
			m_Url = CWebViewMakeURL.Instance.AddCommonKey( url );

			// GUIの整理
			string name = m_csmanager.GetSceneName();
			CCommonManager.Instance.UpdateView(name);
			CCommonManager.Instance.SetCurrentScene(name);
			
			string scene_title = m_csmanager.SceneTitle;
			CCommonManager.Instance.SetHeaderString(null, scene_title);
			
			//命令用のスキーマにシーンデータがあるかチェック
			string scene_header = m_csmanager.SceneHeader;
			string scene_tab    = m_csmanager.SceneTab;
			
			CCommonManager.Instance.SetData(name, scene_header, scene_title, scene_tab);
			
			//現在のシーンを登録
			CCommonManager.Instance.SetCurrentScene(name);
			
			//タイプを選んで指定しなおす
			CCommonManager.eCOMMON_HEADER_TYPE header_type = CCommonManager.Instance.GetHeaderType();
			CCommonManager.eCOMMON_FOOTER_TYPE footer_type = CCommonManager.Instance.GetFooterType();
			
			m_WebviewID = CWebView.Instance.CreateByType(
				m_Url,
				header_type,
				footer_type );
		}
		
		// Set after either branch, so the first _Update begins by polling for load completion.
		m_UpdateState = eSCENE_UPDATE_STATE.CHECK_WEBVIEW_WAIT;
		
	}
	
	/// <summary>
	/// Until CheckOnLoad(0) reports true, the frame counter does not advance, so the delay only
	/// starts counting once the page switch is done.
	/// </summary>
	private void FadeWait()
	{
		// 切り替えが完了していたら
		if (CWebView.Instance.CheckOnLoad(0)) {
			// 指定フレーム分表示しつづけてからフェードかける
			float now_wait_sec = (float)m_fade_wait_count / (float)CGlobalConfig.FrameRate;
			
			// The comparison is strict, so the fade starts on the first frame where the elapsed
			// time exceeds the wait. The state changes before the fade call, so the fade is
			// started once.
			if (CGlobalConfig.WebViewSceneFadeWaitTime < now_wait_sec) {
				m_UpdateState = eSCENE_UPDATE_STATE.URL_COMMAND_ACTION;
				m_FadeAnimeObj.StartFadeInAnime(CGlobalConfig.FadeTime, m_csmanager.FadeHeaderType, m_csmanager.FadeFooterType);
			} else {
				m_fade_wait_count++;
			}
		}
	}

	////////////////////////////////////////////////////////////
	// Private Methods (Content)

	// WebViewのロードが完了したかチェック
	void CheckWebviewComplete()
	{
		// Polled every frame while in CHECK_WEBVIEW_WAIT.
		if(CWebView.Instance.GetLoadComplete(m_WebviewID))
		{
			// アニメオブジェクトにロード完了を伝え、フェードのタイミングかける
			if(CCommonManager.Instance.GetBadgeNum(CCommon6Tab.eBADGE.MYROOM) > 0){
				Hashtable param = new Hashtable();
				CWebApiUserData.Instance.ApiCall( this, CWebApiUrl.eTYPE.GET_PLAYER_BATCH_STATUS, param);
				m_UpdateState = eSCENE_UPDATE_STATE.GET_BATCH_DATA_WAIT;
			}else{
				m_UpdateState = eSCENE_UPDATE_STATE.FADE_WAIT;
			}
		}
	}

	////////////////////////////////////////////////////////////
	// CWebApiUserDataDelegate Methods

	public void Complete(int _error_code, CWebApi.CSendData _send_data, bool _download_flag)
	{
		switch(_send_data.m_type)
		{
			//CallBack反応 データ取得一括１時
		case CWebApiUrl.eTYPE.GET_PLAYER_BATCH_STATUS:
			// Both outcomes set FADE_WAIT, so a failed fetch does not stall the scene. Replies of
			// any other send type leave the state unchanged.
			if( _error_code == 0)
			{
				// 投げ待ち
				m_UpdateState = eSCENE_UPDATE_STATE.FADE_WAIT;
			}
			else
			{
				// 取得に失敗してもシーンは続行する
				m_UpdateState = eSCENE_UPDATE_STATE.FADE_WAIT;
			}
			break;
		}
	}
}
