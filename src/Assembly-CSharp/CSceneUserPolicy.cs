/*
 * Opens a web page in the shared CWebView, then calls CommandAction every frame once the fade-in
 * has been started. _Start calls InitWebView once. It uses the scene manager's URL if set, or
 * otherwise one built from the inspector page name, and updates CCommonManager before creating the
 * view. _Update runs FadeWait until the page has loaded and a delay has passed, then switches for
 * good to the UPDATE state.
 */
using UnityEngine;

// 利用規約画面 処理クラス
public class CSceneUserPolicy : CSceneBase
{
	#region state

	// ステートアップデート
	private enum eSCENETUTORIAL_UPDATE_STATE
	{
		FADE_WAIT,							//	Fade待機中
		UPDATE,

	}

	#endregion

	#region member values

	private string		m_Url;			// request URL
	[SerializeField]
	private string		m_PageName;  	// pagename

	/// <summary>
	/// Counts frames after the page has loaded. It is written only by FadeWait and never cleared.
	/// </summary>
	private int			m_fade_wait_count;

	// update
	private eSCENETUTORIAL_UPDATE_STATE m_UpdateState = eSCENETUTORIAL_UPDATE_STATE.FADE_WAIT;

	#endregion

	#region callback functions

	//////////////////////////////////////////////////
	// system
	//////////////////////////////////////////////////
	
	// ゲーム開始時に１回呼び出される
	protected override void _Start()
	{
		// 復帰時の画面を作る
		InitWebView();
	}
	
	// 毎フレームごとに呼び出される
	protected override void _Update()
	{
		// update state
		switch(m_UpdateState)
		{
			case eSCENETUTORIAL_UPDATE_STATE.FADE_WAIT:					// fade待機中
				FadeWait();
				break;
			// The only state after the fade. It calls CommandAction on every frame.
			case eSCENETUTORIAL_UPDATE_STATE.UPDATE:		// URLコマンド実行中
				CommandAction();
				break;
		}
	}	
	
	#endregion

	#region private functions
	//---------------------------------------------------------------
	/// <summary>
	/// 	WebViewの初期化
	/// </summary>
	private void InitWebView()
	{
		// Null or empty selects the page-name path; any other value is shown as the address.
		string sceneURL = m_csmanager.SceneURL;
		
		// URLの指定がない場合
		if(sceneURL == string.Empty || sceneURL == null)
		{
			// request urlを生成する
			m_Url = CWebViewMakeURL.Instance.MakeURL(m_PageName);
	
			// シーン名
			string scene_name = m_csmanager.GetSceneName();
	
			// commonviewにタイプ情報を渡す
			CWebView.Instance.CreateByType(m_Url,
											CCommonManager.Instance.GetHeaderType(scene_name),
											CCommonManager.Instance.GetFooterType(scene_name),
											true);		// Header & Footerの追従を行う		
		}
		// 指定がある場合はそのURLを表示
		else
		{
			// コマンド呼び出し専用シーンでもある為
			// HTTPで始まってない場合は、”cmd”で貰った情報が
			// URLの場合でも補完を行う	
			
			// http〜でない場合(″cmd”で貰ったURLが不完全な場合の為の策※必ず”/”で始まること)
			if(sceneURL.StartsWith("http") == false)
			{
				// 先頭にCWebApiUrl.url_webの文字を加える
				sceneURL = CWebApiUrl.url_web + sceneURL.Remove(0, 1);
			}
			// A non-"http" value (an "https" one also passes the test) has its first character
			// stripped and url_web prefixed: "/t" gives url_web + "t". Both forms then get the
			// common keys.
			m_Url = CWebViewMakeURL.Instance.AddCommonKey(sceneURL);
			
			
			// シーン名
			string scene_name = m_csmanager.GetSceneName();
			
			// 表示を更新
			CCommonManager.Instance.UpdateView(scene_name);
			
			// 現在のシーン名保持
			CCommonManager.Instance.SetCurrentScene(scene_name);
			
			// common headerの文字列のみ、ここで設定
			string scene_title = m_csmanager.SceneTitle;
			CCommonManager.Instance.SetHeaderString(null,scene_title);
			
			string scene_header = m_csmanager.SceneHeader;
			string scene_tab = m_csmanager.SceneTab;
			
			// ヘッダー情報設定
			CCommonManager.Instance.SetData(scene_name, 
											scene_header,
											scene_title, 
											scene_tab);
	
			// 現在表示しているCommonManagerの情報をセットする
			CCommonManager.Instance.SetCurrentScene(scene_name);
			
			// commonmanagerからヘッダーと、フッターの情報をもらう
			CCommonManager.eCOMMON_HEADER_TYPE header_type = CCommonManager.Instance.GetHeaderType();
			// Read with no scene name after SetCurrentScene and SetData, so these types follow the
			// data just stored in CCommonManager.
			CCommonManager.eCOMMON_FOOTER_TYPE footer_type = CCommonManager.Instance.GetFooterType();
			
			// commonviewにタイプ情報を渡す
			CWebView.Instance.CreateByType(m_Url,
											header_type,
											footer_type,
											true);		// Header & Footerの追従を行う				
		}				
	}	
	
	//---------------------------------------------------------------
	/// <summary>
	/// 	Fade中の処理
	/// </summary>
	private void FadeWait()
	{
		// Example: FrameRate 60 with a 1.0 s wait needs the counter at 61, because 60/60 equals
		// 1.0 and is not greater. Frames before the page loads are not counted.
		if(CWebView.Instance.CheckOnLoad() == true)
		{
        	// 指定の秒数経過したら
			float time = (float)m_fade_wait_count / (float)CGlobalConfig.FrameRate;
        	if(time > CGlobalConfig.WebViewSceneFadeWaitTime)
			{
				// 次の状態に移行
				m_UpdateState = eSCENETUTORIAL_UPDATE_STATE.UPDATE;
				
				// fade in を始める (外から場所の指定はあるかもしれないため 0.0 指定
				m_FadeAnimeObj.StartFadeInAnime(CGlobalConfig.FadeTime, 
												m_csmanager.FadeHeaderType,
												m_csmanager.FadeFooterType, 
												0.0f,
												0.0f);						
			}
			// 指定の秒数に満たない
			else
			{
				m_fade_wait_count++;
			}
		}	
	}

	#endregion
}
