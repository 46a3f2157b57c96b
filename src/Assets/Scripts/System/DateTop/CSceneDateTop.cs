/*
 * Web view scene for a character's date page. It builds the page URL from the game key and the
 * character key passed by the previous scene. It sets the common header to the character's name
 * and opens the web view. Each frame it first waits until the page has loaded and a configured
 * delay has passed, then fades in and from then on handles pending URL commands.
 */
using UnityEngine;
using System.Collections;
using System;

public class
CSceneDateTop : CSceneBase
{
	// URLに使用するパスを指定
	private string		m_Url;
	[SerializeField]
	private string		m_PageName;

	private int m_fade_wait_count;

	protected override void
	_Start()
	{
		// When re-entering the same scene, the duplicate entry one step back in the scene stack is
		// removed.
		if (m_csmanager.GetOldSceneName(1).Equals(m_csmanager.GetSceneName()))
			m_csmanager.DeleteSceneStack(1);

		InitWebView();
		m_UpdateState = eSCENE_UPDATE_STATE.FADE_WAIT;
	}

	protected override void
	_Update()
	{
		switch( m_UpdateState )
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
		if( CWebView.Instance.CheckOnLoad(0) )
		{
			// Frames are counted only after the page has loaded. With FrameRate 30 and a 0.5 s
			// wait, the fade starts when the count reaches 16, because 15/30 equals 0.5 and is not
			// greater.
			float t = (float)m_fade_wait_count/(float)CGlobalConfig.FrameRate;
			if( CGlobalConfig.WebViewSceneFadeWaitTime < t )
			{
				m_UpdateState = eSCENE_UPDATE_STATE.URL_COMMAND_ACTION;
				m_FadeAnimeObj.StartFadeInAnime(
					CGlobalConfig .FadeTime,
					m_csmanager.FadeHeaderType,
					m_csmanager.FadeFooterType,
					0.0f,
					0.0f
				);
			}else
			{
				m_fade_wait_count++;
			}
		}
	}


	private enum eSCENE_UPDATE_STATE
	{
		FADE_WAIT,//ロード完了まで、フェードさせない
		URL_COMMAND_ACTION,
	}
	eSCENE_UPDATE_STATE m_UpdateState;

	private void
	InitWebView()
	{
	// URLを作成
		Hashtable param = new Hashtable();

		param.Add( "game_key", CGlobalConfig.GameKey );
		// The character key comes from the scene data stored under KEY_KARE_ROOM_CHARACTER_KEY, as
		// set by CSceneCommunication's album button.
		param.Add( "character_key", m_csmanager.getNextSceneData("KEY_KARE_ROOM_CHARACTER_KEY") );
		m_Url = CWebViewMakeURL.Instance.MakeURL( m_PageName, param );

	// キャラクター指定
		// リソースファイルの読み込み
		string path = (
			"character/" + CGlobalConfig.GameKey +
			"/" + (string)m_csmanager.getNextSceneData("KEY_KARE_ROOM_CHARACTER_KEY") + "/"
		);

		Hashtable headerScene = CFileManager.LoadJson( path + "header.json", true );

		string nameChara = (string)headerScene["full_name"];

		string sceneName = m_csmanager.GetSceneName();
		CCommonManager.Instance.UpdateView(sceneName);
		CCommonManager.Instance.SetCurrentScene( sceneName );
		CCommonManager.Instance.SetHeaderString( null, nameChara );

	// 表示設定
		CWebView.Instance.CreateByType( m_Url, CCommonManager.Instance.GetHeaderType(), CCommonManager.Instance.GetFooterType(), true, param );
	}
}
