/*
 * Shows the config page in a web view, then runs a two-step state machine each frame. First it
 * waits until the page has loaded and a set delay has passed, then it starts the fade-in. From
 * then on it hands each frame to the inherited command handling. The page URL comes from the scene
 * manager when one was passed in, otherwise from the serialized page name.
 */
using UnityEngine;
using System.Collections;

public class CSceneConfig : CSceneBase
{
	private string m_Url = string.Empty;

	//################################
	//#		共通イベント定義			#
	//################################
	private enum eSCENETUTORIAL_UPDATE_STATE
	{
		FADE_WAIT,			//	フェードアウト初期設定＆フェードアウト完了待ち
		URL_COMMAND_ACTION,	//	コマンド処理確認
	}

	[SerializeField]
	private string	m_PageName;
	private eSCENETUTORIAL_UPDATE_STATE m_UpdateState		= eSCENETUTORIAL_UPDATE_STATE.FADE_WAIT;

	private int		m_fade_wait_count		= 0;
	//################################

	protected override void _Start()
	{
		InitWebView();

		CCommonManager.Instance.SetFooterButton( CCommonManager.eFOOTER_BUTTON.CONFIG );
		m_UpdateState = eSCENETUTORIAL_UPDATE_STATE.FADE_WAIT;
	}

	protected override void _Update()
	{
		switch(m_UpdateState)
		{
		case eSCENETUTORIAL_UPDATE_STATE.FADE_WAIT:
			FadeWait();
			break;
		case eSCENETUTORIAL_UPDATE_STATE.URL_COMMAND_ACTION:
			CommandAction();
			break;
		}
	}

	private void InitWebView()
	{
		string scene_name = m_csmanager.GetSceneName();
		CCommonManager.eCOMMON_HEADER_TYPE headerType = CCommonManager.Instance.GetHeaderType(scene_name);
		CCommonManager.eCOMMON_FOOTER_TYPE footerType = CCommonManager.Instance.GetFooterType(scene_name);




		string scene_url = m_csmanager.SceneURL;

		// Without a passed URL, the header and footer types come from the scene name. With one,
		// they are read again after SetData records this scene's header, title and tab.
		if(scene_url == string.Empty || scene_url == null)
		{
			Hashtable hashTable = new Hashtable();
			m_Url = CWebViewMakeURL.Instance.MakeURL(m_PageName,hashTable);
		}
		else
		{
			if(!scene_url.StartsWith("http"))
			{
				// A URL that does not start with http is treated as relative: its first character
				// is dropped and the web base prepended, so "/config" becomes url_web + "config".
				scene_url = CWebApiUrl.url_web + scene_url.Remove(0,1);
			}

			m_Url = CWebViewMakeURL.Instance.AddCommonKey(scene_url);


			string title = m_csmanager.SceneTitle;
			string header = m_csmanager.SceneHeader;
			string page	= m_csmanager.SceneTab;
			
			CCommonManager.Instance.SetData(scene_name,header,title,page);
			headerType =CCommonManager.Instance.GetHeaderType();
			footerType =CCommonManager.Instance.GetFooterType();
		}

		CWebView.Instance.CreateByType(m_Url,headerType ,footerType,true);
	}

	private void FadeWait()
	{
		if( CWebView.Instance.CheckOnLoad(0) == true )
		{
			// Frames are counted only once the page reports loaded. The fade starts on the first
			// frame where the count in seconds strictly exceeds the wait; at 30 fps with a 0.5 s
			// wait, 15 frames give exactly 0.5, so the count must reach 16.
			float sec = (float)m_fade_wait_count / (float)CGlobalConfig.FrameRate;
			if( CGlobalConfig.WebViewSceneFadeWaitTime < sec )
			{
				m_UpdateState = eSCENETUTORIAL_UPDATE_STATE.URL_COMMAND_ACTION;
				m_FadeAnimeObj.StartFadeInAnime(CGlobalConfig.FadeTime, m_csmanager.FadeHeaderType, m_csmanager.FadeFooterType);
			}
			else
			{
				m_fade_wait_count++;
			}
		}
	}
}
