/*
 * Shows the tutorial web page named in the Inspector, with the common header and footer for the
 * current scene. _Update waits until the page has loaded and a configured time has passed, then
 * starts the fade-in and calls CommandAction on each later update.
 */
using System.Collections;
using UnityEngine;

public class CSceneTutorial : CSceneBase
{
	private string m_Url;
	
	[SerializeField	]
	private string m_PageName;
	
	private int m_fade_wait_count;
	
	private enum eSCENETUTORIAL_UPDATE_STATE
	{
		FADE_WAIT,					//フェード前待機
		URL_COMMAND_ACTION,			//URLコマンドアクション

	}
	
	private eSCENETUTORIAL_UPDATE_STATE m_UpdateState;
	
	protected override void _Start()
	{
		InitWebView();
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
		System.Collections.Hashtable optional_url_parameter = new System.Collections.Hashtable();

		m_Url = CWebViewMakeURL.Instance.MakeURL(m_PageName, optional_url_parameter);
		
		// WebViewの作成
		string current_scene_name = m_csmanager.GetSceneName();
		CWebView.Instance.CreateByType( m_Url, 
		                                CCommonManager.Instance.GetHeaderType(current_scene_name),
		                                CCommonManager.Instance.GetFooterType(current_scene_name), 
		                                true );
	}
	
	private void FadeWait()
	{
		if(CWebView.Instance.CheckOnLoad())
		{
			// For example, 90 counted updates at a FrameRate of 30 gives 3.0 seconds. The fade
			// starts once this exceeds WebViewSceneFadeWaitTime, and counting only happens after
			// the page reports loaded.
			float time = (float)m_fade_wait_count / CGlobalConfig.FrameRate;
			if(CGlobalConfig.WebViewSceneFadeWaitTime < time)
			{
				m_UpdateState = eSCENETUTORIAL_UPDATE_STATE.URL_COMMAND_ACTION;
				// The state changes in the same step, so the fade-in is started only once.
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
}
