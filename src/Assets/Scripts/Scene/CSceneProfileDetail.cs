/*
 * Shows a character profile web page. The character key is read from scene data under the key name
 * that CSceneBoyFriend.TakeOverCharacterKey provides, and it is used for the URL parameter and the
 * character file path. InitWebView also loads that character's header.json, refreshes the common
 * header for the current scene with a blank title, and creates the web view. _Update waits for the
 * page to load plus a configured time, fades in, and then calls CommandAction on each update.
 */
using System.Collections;
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////////////////////////
/// 
///   @class    CSceneProfileDetail
///   @brief    プロフィール詳細シーン
/// 
////////////////////////////////////////////////////////////////////////////////////////////////////
public class CSceneProfileDetail : CSceneBase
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
			// Counted updates divided by FrameRate give seconds; for example, 60 counts at a
			// FrameRate of 30 gives 2.0. The count only advances once the page reports loaded.
			float time = (float)m_fade_wait_count / CGlobalConfig.FrameRate;
			if(CGlobalConfig.WebViewSceneFadeWaitTime < time)
			{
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
	
	
	private void InitWebView()
	{
		//CSceneBoyFriendからキーを受け取るクラスを取得
		string target_key =  CSceneBoyFriend.TakeOverCharacterKey;
		
		System.Collections.Hashtable optional_url_parameter = new System.Collections.Hashtable();
		//キャラクターキー
		optional_url_parameter.Add("character_key",m_csmanager.getNextSceneData(target_key));
		
		m_Url = CWebViewMakeURL.Instance.MakeURL(m_PageName, optional_url_parameter);
		
		//顔グラ再取得
		string path = "character/" + CGlobalConfig.GameKey + "/" + (string)m_csmanager.getNextSceneData(target_key) + "/";
		System.Collections.Hashtable header_jmap = CFileManager.LoadJson(path + "header.json", true);
		
		string new_header_str = " ";
		string current_scene_name = m_csmanager.GetSceneName();
		// The common header is updated and its title set before CreateByType runs for this scene.
		CCommonManager.Instance.UpdateView(current_scene_name);
		CCommonManager.Instance.SetCurrentScene(current_scene_name);
		CCommonManager.Instance.SetHeaderString(null,new_header_str);
		
		CWebView.Instance.CreateByType( m_Url, 
		                               CCommonManager.Instance.GetHeaderType(current_scene_name),
		                               CCommonManager.Instance.GetFooterType(current_scene_name), 
		                               true, 
		                               optional_url_parameter );
	}
}
