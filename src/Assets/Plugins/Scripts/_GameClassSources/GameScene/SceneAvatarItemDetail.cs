/*
 * Opens a web view on a fixed URL, with header and footer chosen by scene name. It then waits for
 * the page to load and the configured fade delay before fading in, and hands every later frame to
 * the base-class CommandAction. m_PageName and SceneURL are not read.
 */
using UnityEngine;


//-----------------------------------------------------------
//アバター　着せ替え
//-----------------------------------------------------------
public class CSceneAvatarItemDetail: CSceneBase
{
	enum eSCENE_UPDATE_STATE
	{
		FADE_WAIT,
		URL_COMMAND_ACTION,

	}
	private string m_Url = null;
	
	[SerializeField]
	private string m_PageName = null;

	private int m_fade_wait_count = 0;
	private eSCENE_UPDATE_STATE  m_UpdateState = eSCENE_UPDATE_STATE.FADE_WAIT;
	public CSceneAvatarItemDetail() {}

	
	//-----------------------------------
	//初期化
	protected override void _Start()
	{
		InitWebView();

		
		// Repeats the field's initial FADE_WAIT after the web view is created.
		m_UpdateState = eSCENE_UPDATE_STATE.FADE_WAIT;
	}
	
	//-----------------------------------
	//更新
	protected override void _Update()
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

	//-----------------------------------
	// フェード待ち
	private void FadeWait()
	{
		if( CWebView.Instance.CheckOnLoad() == false )
		{
			return;
		}
		
		// With FrameRate 30 and a wait of 1.0, the strict comparison means the fade starts at a
		// count of 31, not 30.
		float time = (float)m_fade_wait_count /(float)CGlobalConfig.FrameRate;
		if( CGlobalConfig.WebViewSceneFadeWaitTime < time )
		{
			m_UpdateState = eSCENE_UPDATE_STATE.URL_COMMAND_ACTION;
			m_FadeAnimeObj.StartFadeInAnime(CGlobalConfig.FadeTime,
											m_csmanager.FadeHeaderType,
											m_csmanager.FadeFooterType
											);
		}
		else
		{
			m_fade_wait_count ++;
		}
	
	}

	//-----------------------------------
	// ページURLを取得 -> Webvie作成
	private void InitWebView()
	{
		// The URL is fixed whatever the scene data is, and AddCommonKey is not applied.
		m_Url = "https://www.google.co.jp/";


		string scene_name = m_csmanager.GetSceneName();
		
		
		CWebView.Instance.CreateByType( m_Url ,
		                                CCommonManager.Instance.GetHeaderType(scene_name) ,
		                                CCommonManager.Instance.GetFooterType(scene_name) ,
		                                true);

	
	}

}
