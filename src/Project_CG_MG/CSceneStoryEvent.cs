/**
 * @file  CSceneStoryEvent.cs
 * @brief ストーリーイベント画面
 */
using System.Collections;
using UnityEngine;


/////////////////////////////////////////////////
//////////////////CSceneStoryEvent///////////////////
/////////////////////////////////////////////////
public class CSceneStoryEvent : CSceneBase
{
	private enum eSCENE_UPDATE_STATE
	{
		FADE_WAIT,						//!< フェードアニメ待ち
		URL_COMMAND_ACTION,
	}


	private string m_Url;
	
	[SerializeField] private string m_PageName;

	private int m_fade_wait_count;

	/// <summary>
	/// _Start sets this to FADE_WAIT after the web view is created. FadeWait switches it to
	/// URL_COMMAND_ACTION once, and from then on CommandAction runs on every frame.
	/// </summary>
	private eSCENE_UPDATE_STATE m_UpdateState;

	/// <summary>
	/// Start処理受け口
	/// </summary>
	protected override void _Start()
	{
		// 一つ前が同じシーンなら消しておく
		if(m_csmanager.GetOldSceneName(1).Equals(m_csmanager.GetSceneName()))
		{
			m_csmanager.DeleteSceneStack(1);
		}	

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
		// Frames are counted only while CheckOnLoad(0) is true. With a frame rate of 60 and a wait
		// time of 0.25, the count must reach 16, since 15/60 equals 0.25 and does not pass the
		// strict comparison.
		if(CWebView.Instance.CheckOnLoad(0))
		{
			// 画面描画チェック（指定フレームがたつまで待つ）
			float fWaitTime = (float)(m_fade_wait_count) / (float)CGlobalConfig.FrameRate;
			if(CGlobalConfig.WebViewSceneFadeWaitTime < fWaitTime)
			{ 
				m_UpdateState = eSCENE_UPDATE_STATE.URL_COMMAND_ACTION;
				m_FadeAnimeObj.StartFadeInAnime(CGlobalConfig.FadeTime, m_csmanager.FadeHeaderType, m_csmanager.FadeFooterType, 0.0f, 0.0f);

			}
			else
			{ 
				m_fade_wait_count ++;
			}
		}
	}

	void InitWebView()
	{
		Hashtable makeURLHash = new Hashtable();

		// The three EVENT_ values come from the manager's next-scene data. The same table builds
		// the URL and is also passed to CreateByType.
		makeURLHash.Add("game_key", m_csmanager.getNextSceneData("EVENT_GAME_KEY"));
	 	makeURLHash.Add("character_key", m_csmanager.getNextSceneData("EVENT_CHARACTER_KEY"));
		makeURLHash.Add("story_key", m_csmanager.getNextSceneData("EVENT_STORY_KEY"));
		
		m_Url = CWebViewMakeURL.Instance.MakeURL(m_PageName, makeURLHash);

		// ヘッダー情報作成
	 	string path = "character/" + CGlobalConfig.GameKey + "/" + (string)m_csmanager.getNextSceneData("EVENT_CHARACTER_KEY") + "/";
    	// The header name comes from character/GameKey/character key/header.json. For example,
    	// game key G and character key C give character/G/C/header.json, and that file's full_name
    	// string becomes the header text.
    	Hashtable header = CFileManager.LoadJson(path + "header.json", true);   
		string name = (string)header["full_name"]; 

		// The scene name is handed to UpdateView and SetCurrentScene before CreateByType, so the
		// header and footer types it reads from CCommonManager are the ones in place after these
		// calls.
		string nextSceneName = m_csmanager.GetSceneName();
		CCommonManager.Instance.UpdateView(nextSceneName);
		CCommonManager.Instance.SetCurrentScene(nextSceneName);
		CCommonManager.Instance.SetHeaderString(null, name);


		CWebView.Instance.CreateByType(m_Url, CCommonManager.Instance.GetHeaderType(), CCommonManager.Instance.GetFooterType(), true, makeURLHash);
	}
}
