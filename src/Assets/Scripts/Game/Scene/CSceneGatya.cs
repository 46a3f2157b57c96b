/*
 * Opens the gacha page in a web view, waits for it to load plus a fixed delay, then starts the
 * fade-in and passes each later frame to the inherited command handling. A URL handed over by the
 * scene manager is used as is, together with a one-entry parameter table built from next-scene
 * data. Otherwise the URL is built from the serialized page name and no table is passed.
 */
using UnityEngine;
using System.Collections;

public class CSceneGatya : CSceneBase
{
	private string m_Url = string.Empty;

	//################################
	//#		共通イベント定義			#
	//################################
	private enum eSCENE_UPDATE_STATE
	{
		FADE_WAIT,			//	フェードアウト初期設定＆フェードアウト完了待ち
		URL_COMMAND_ACTION,	//	コマンド処理確認
	}

	[SerializeField]
	private string	m_PageName;
	private int		m_fade_wait_count		= 0;
	private eSCENE_UPDATE_STATE m_UpdateState		= eSCENE_UPDATE_STATE.FADE_WAIT;
	//################################

	protected override void _Start()
	{
		// If the scene one step back in the stack has this scene's name, that stack entry is
		// dropped before the page is built.
		if( m_csmanager.GetOldSceneName(1).Equals( m_csmanager.GetSceneName() ) ) {
			m_csmanager.DeleteSceneStack(1);
		}
		InitWebView();
		m_UpdateState = eSCENE_UPDATE_STATE.FADE_WAIT;
		CCommonManager.Instance.SetFooterButton( CCommonManager.eFOOTER_BUTTON.GATYA );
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
		if( CWebView.Instance.CheckOnLoad(0) == true )
		{
			float sec = (float)m_fade_wait_count / (float)CGlobalConfig.FrameRate;
			if( CGlobalConfig.WebViewSceneFadeWaitTime < sec )
			{
				m_UpdateState = eSCENE_UPDATE_STATE.URL_COMMAND_ACTION;
				m_FadeAnimeObj.StartFadeInAnime(CGlobalConfig.FadeTime, m_csmanager.FadeHeaderType, m_csmanager.FadeFooterType);
			}
			else
			{
				m_fade_wait_count++;
			}
		}
	}


	private void InitWebView()
	{
		Hashtable hashTable = null;


		if(m_csmanager.SceneURL == string.Empty || m_csmanager.SceneURL == null)
		{
			m_Url = CWebViewMakeURL.Instance.MakeURL(m_PageName,null);
		}
		else
		{
			//ガチャのシーンから受け取ってガチャシーンに飛ばす
			hashTable = new Hashtable();
			// Both the key and the value are read from next-scene data. Hashtable.Add throws on a
			// null key, so the key entry must be set before this scene starts.
			hashTable.Add(m_csmanager.getNextSceneData( "KEY_WEBVIEWROOM_TYPE_GACHAKEYNAME" ),
			              m_csmanager.getNextSceneData( "KEY_WEBVIEWROOM_TYPE_GACHAKEY" )
			              );

			m_Url = m_csmanager.SceneURL;
		}

		Debug.Log(m_PageName + " url: " + m_Url);

		string scene_name = m_csmanager.GetSceneName();
		CWebView.Instance.CreateByType(m_Url,
									   CCommonManager.Instance.GetHeaderType(scene_name),
									   CCommonManager.Instance.GetFooterType(scene_name),
		                               true,
		                               hashTable
		                               );
	}
}
