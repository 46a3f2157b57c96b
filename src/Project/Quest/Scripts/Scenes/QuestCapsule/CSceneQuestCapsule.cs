/*
 * Opens a quest capsule page in a web view built from the serialized page name and four keys taken
 * from the scene manager's next-scene data. There is no scene URL branch here; the header and
 * footer always come from the current scene name. _Start creates the view and sets FADE_WAIT.
 * _Update waits for load plus the configured delay, starts the fade-in, then calls the base
 * CommandAction each frame.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// シーン制御
/// 
/// </summary>
public class CSceneQuestCapsule : CSceneBase {

	private string	m_Url		= null;

	[SerializeField]
	private string	m_PageName	= null;



	/// <summary>
	/// Frames counted after the page reports loaded.
	/// </summary>
	private int		m_fade_wait_count;

	/// <summary>
	/// シーンの更新ステート
	/// </summary>
	private enum eSCENETUTORIAL_UPDATE_STATE{
		FADE_WAIT,
		URL_COMMAND_ACTION,
	}

	private eSCENETUTORIAL_UPDATE_STATE m_UpdateState;

	/// <summary>
	/// 開始処理
	/// </summary>
	protected override void _Start() {
		InitWebView();

		m_UpdateState = eSCENETUTORIAL_UPDATE_STATE.FADE_WAIT;
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	protected override void _Update(){
		switch( m_UpdateState ) {
			case eSCENETUTORIAL_UPDATE_STATE.FADE_WAIT:
				FadeWait();
				break;
			case eSCENETUTORIAL_UPDATE_STATE.URL_COMMAND_ACTION:
				CommandAction();

				break;
		}
	}

	private void InitWebView() {
		// The key table is used both to build the URL and as the data argument of CreateByType.
		var data = new Hashtable();
		data.Add( "game_key",m_csmanager.getNextSceneData("KEY_WEBVIEWROOM_TYPE_GACHAKEY_GAME_KEY"));	
		data.Add( "character_key",m_csmanager.getNextSceneData("KEY_WEBVIEWROOM_TYPE_GACHAKEY_CHARACTER_KEY"));	
		data.Add( "quest_key",m_csmanager.getNextSceneData("KEY_WEBVIEWROOM_TYPE_GACHAKEY_QUEST_KEY"));	
		// The capsule key is read from the event entry of the next-scene data.
		data.Add( "capsule_key",m_csmanager.getNextSceneData("KEY_WEBVIEWROOM_TYPE_GACHAKEY_EVENT"));	
		
		m_Url = CWebViewMakeURL.Instance.MakeURL( m_PageName, data );
		
		// 共通化対応 ヘッダ設定
		var	scenename = m_csmanager.GetSceneName();

		CWebView.Instance.CreateByType( m_Url, CCommonManager.Instance.GetHeaderType(scenename), CCommonManager.Instance.GetFooterType(scenename),  true, data );
	}

	/// <summary>
	/// フェード処理
	/// </summary>
	private void FadeWait() {
		if( CWebView.Instance.CheckOnLoad() ) {
			// e.g. 31 frames at 30 fps is about 1.03 seconds; the state changes once this exceeds
			// WebViewSceneFadeWaitTime.
			var wait_time = (float)m_fade_wait_count / CGlobalConfig.FrameRate;

			if( CGlobalConfig.WebViewSceneFadeWaitTime < wait_time ) {
				m_UpdateState = eSCENETUTORIAL_UPDATE_STATE.URL_COMMAND_ACTION;

				m_FadeAnimeObj.StartFadeInAnime( CGlobalConfig.FadeTime, m_csmanager.FadeHeaderType, m_csmanager.FadeFooterType );
			}
			 else {
				// Not incremented before the load, so the delay begins when loading finishes.
				m_fade_wait_count += 1;
			}
		}
	}
}
