/*
 * Drives a web page scene through a chain of states, one step per update. It waits for the page to
 * load and then fades in. It runs URL command actions until CWebApiCommand reports that player
 * setup has ended. It then reads progress_status from the saved player header: with bit 0x010 set,
 * it fades to TutorialWebViewRoom. Otherwise it deletes all adventure saves and calls the
 * PLAY_SCENARIO web API, and Complete runs CommandAction when that call succeeds.
 * SCENE_CHANGE_WAIT is the final state and does nothing.
 */
using UnityEngine;
using System.Collections;

public class CSceneNewName : CSceneBase,CWebApiUserDataDelegate
{
	private string m_Url;
	
	[SerializeField]
	private string m_PageName;
	
	private int m_fade_wait_count;
	
	private enum eSCENE_UPDATE_STATE
	{
		FADE_WAIT,						//フェード前待機
		URL_COMMAND_ACTION,				//URLコマンドアクション
		URL_COMMAND_ACTION_WAIT,		//URLコマンドアクション
		SCENE_CHANGE,					//シーンチェンジ
		SCENE_CHANGE_WAIT,				//シーンチェンジ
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
				// Waits until a command action is pending before running it.
				if(CWebApiCommand.Instance.CommandActionCheckOn())
				{
				//コマンドアクション
					CommandAction();
					m_UpdateState = eSCENE_UPDATE_STATE.URL_COMMAND_ACTION_WAIT;
				}
				break;

		case eSCENE_UPDATE_STATE.URL_COMMAND_ACTION_WAIT:
				// Player setup ending takes priority over pending commands in the same update.
				if(CWebApiCommand.Instance.GetInitPlayerEndFlg())
				{
					m_UpdateState = eSCENE_UPDATE_STATE.SCENE_CHANGE;
				}
				else if(CWebApiCommand.Instance.CommandActionCheckOn())
					CommandAction();	// 断られた名前の後も次のコマンドを受ける
				break;
			
		case eSCENE_UPDATE_STATE.SCENE_CHANGE:
				//フェードアニメ		
				//プレイヤーステータスからヘッダー
				string file_name = "player.play_status/header.json";
				// The file path is fixed; progress_status and player_status are read from the
				// parsed JSON by key.
				string load_str = CFileManager.LoadObject(file_name, true);
				System.Collections.Hashtable header_data = CJsonmap.getData(load_str);
				//プレイヤーステータスが-1の時は表示なし。除外処理ができないため保留。
				int player_stauts = (int)header_data["player_status"];
				int stauts = (int)header_data["progress_status"];
					// Bitwise test: for example, a progress_status of 0x13 has bit 0x010 set and
					// goes to the tutorial room, while 0x03 takes the else branch.
					if((stauts & 	0x010)	//ADV
				   					!= 0){
				//アドベンチャー利用可能
					m_csmanager.NextSceneFadeAnime("TutorialWebViewRoom", 0.2f, false, true);
			
				}else{
				//アドベンチャー利用不可
					//データ削除
					CAdventureSaveLoadManager.DeleteAllSaveData();
					
					//シナリオ再生
					System.Collections.Hashtable ht_data = new System.Collections.Hashtable();
					ht_data.Add(CWebApiUserData.APIKEY_NAME_TARGET_KEY, "prologescenario.B." + CGlobalConfig.GameKey);
					// Passes this scene as the callback target, so the result comes back through
					// Complete below.
					CWebApiUserData.Instance.ApiCall(this,CWebApiUrl.eTYPE.PLAY_SCENARIO,ht_data);


				}
				// Set after either branch, so SCENE_CHANGE runs only once.
				m_UpdateState = eSCENE_UPDATE_STATE.SCENE_CHANGE_WAIT;
				break;
			
		case eSCENE_UPDATE_STATE.SCENE_CHANGE_WAIT:
				break;
		}
	}
	

	private void FadeWait()
	{
		if(CWebView.Instance.CheckOnLoad())
		{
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
		string url = m_csmanager.SceneURL;
		// A null or empty SceneURL falls back to the page named in the Inspector.
		if(url == string.Empty || url == null)
		{
			// デフォルトのページ
			System.Collections.Hashtable optional_url_parameter = new System.Collections.Hashtable();
			m_Url = CWebViewMakeURL.Instance.MakeURL(m_PageName, optional_url_parameter);
		}
		else
		{
			// Any URL that does not start with "http" (so "https" passes too) loses its first
			// character and gets the web base prepended. For example, "/page" becomes url_web +
			// "page".
			if(!url.StartsWith("http"))
				url = CWebApiUrl.url_web+url.Remove(0,1);
			
			m_Url = CWebViewMakeURL.Instance.AddCommonKey( url );
		}
		
		// コマンドアクションで飛ばしたい場合のデフォルトシーン名
		string current_scene_name = m_csmanager.GetSceneName();
		
		// WebViewね
		CWebView.Instance.CreateByType( m_Url,
		                               CCommonManager.Instance.GetHeaderType(current_scene_name),
		                               CCommonManager.Instance.GetFooterType(current_scene_name),
		                               true);
	}

	/// <summary>
	/// Acts only on a PLAY_SCENARIO call that returned error code 0. Other results leave the scene
	/// in SCENE_CHANGE_WAIT.
	/// </summary>
	public void Complete(
		int error_code,
		CWebApi.CSendData s,
		bool download_flag){

		if(error_code == 0){
			switch(s.m_type){
			case CWebApiUrl.eTYPE.PLAY_SCENARIO:
				CommandAction();
			break;
			}
		}
	}
}
