/*
 * Item-list WebView scene. At start it builds the URL, either from m_PageName with a type=ITEM
 * parameter or from the scene URL passed in, and creates the view. Each frame it then waits for
 * the load to report done and for a configured delay to pass. After that it starts the fade-in and
 * switches to URL command handling. Unlike the detail scene, there is no view-id polling and no
 * batch data request.
 */
using UnityEngine;
using System.Collections;

public class CSceneItemList : CSceneBase
{
	// 更新ステート
	private enum eSCENE_UPDATE_STATE
	{
		FADE_WAIT,					// フェードまで待機
		URL_COMMAND_ACTION,			// URLコマンド実行
	}
	
	private string m_Url;

	[SerializeField]
	private string m_PageName;
	
	private int m_fade_wait_count;

	private eSCENE_UPDATE_STATE m_UpdateState;

	public CSceneItemList()
	{
	}

	////////////////////////////////////////////////////////////
	// CSceneBase

	override protected void _Start()
	{
		InitWebView();
		// Set after InitWebView, so the first _Update goes straight to the fade wait, which itself
		// holds until CheckOnLoad(0) is true.
		m_UpdateState = eSCENE_UPDATE_STATE.FADE_WAIT;
	}

	// virtual
	override protected void _Update()
	{
		switch( m_UpdateState )
		{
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
		
		if (url == string.Empty || url == null) {
			Hashtable data = new Hashtable();
			// The same table is passed both to MakeURL and to CreateByType.
			data.Add("type", "ITEM");

			//// 渡されたURLが空だったらパラメーターから組み立てる
			m_Url = CWebViewMakeURL.Instance.MakeURL( m_PageName, data );
			
			// GUIの整理
			string scene_name = m_csmanager.GetSceneName();
			CWebView.Instance.CreateByType(
				m_Url, 
				CCommonManager.Instance.GetHeaderType(scene_name),
				CCommonManager.Instance.GetFooterType(scene_name),
				true,
				data);
			
		} else {
			// URLがWEBAPIだったらwebサーバーに投げるようにする
			if (!url.StartsWith("http")) {
				// A relative path has its first character dropped and the web base URL prefixed,
				// e.g. "/list" becomes url_web + "list".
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
			
			// The returned value is not kept; this scene tracks loading only through
			// CheckOnLoad(0).
			CWebView.Instance.CreateByType(
				m_Url,
				header_type,
				footer_type );
		}
	}
	
	private void FadeWait()
	{
		// 切り替えが完了していたら
		if (CWebView.Instance.CheckOnLoad(0)) {
			// 指定フレーム分表示しつづけてからフェードかける
			float now_wait_sec = (float)m_fade_wait_count / (float)CGlobalConfig.FrameRate;
			
			if (CGlobalConfig.WebViewSceneFadeWaitTime < now_wait_sec) {
				m_UpdateState = eSCENE_UPDATE_STATE.URL_COMMAND_ACTION;
				m_FadeAnimeObj.StartFadeInAnime(CGlobalConfig.FadeTime, m_csmanager.FadeHeaderType, m_csmanager.FadeFooterType);
			} else {
				m_fade_wait_count++;
			}
		}
	}
}
