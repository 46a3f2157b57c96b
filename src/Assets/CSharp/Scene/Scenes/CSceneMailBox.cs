/*
 * Shows the page named by m_PageName in a WebView with no extra URL parameters, using the header
 * and footer types for this scene. FadeWait counts frames only once the WebView reports a load,
 * then starts the fade-in and switches to running CommandAction every frame.
 */
using UnityEngine;
using System.Collections;

// -------------------------------------------------
// 目的：メールボックス画面
// 作成：2015/08/28
// -------------------------------------------------
public class CSceneMailBox : CSceneBase
{
    //-----------------------------------------------
    // 定数・列挙型
    //-----------------------------------------------
    // シーン制御の状態
    private enum eSCENE_UPDATE_STATE
    {
        FADE_WAIT = 0,
        URL_COMMAND_ACTION,
    }

    //-----------------------------------------------
    // 変数
    //-----------------------------------------------
    private string m_Url = null;
    [SerializeField] private string m_PageName = null;
    /// <summary>
    /// Counts frames after the page load. It is compared in seconds as count / FrameRate.
    /// </summary>
    private int m_fade_wait_count = 0;

    private eSCENE_UPDATE_STATE m_UpdateState;

    //-----------------------------------------------
    // 初期化・破棄
    //-----------------------------------------------
    // 初期化(Start直前に呼ばれる)
    protected override void _Start()
    {
        this.InitWebView();

        // ステートを設定
        m_UpdateState = eSCENE_UPDATE_STATE.FADE_WAIT;
    }

    //-----------------------------------------------
    // 通常更新(シーン作成完了後の更新処理)
    //-----------------------------------------------
    // 更新
    protected override void _Update()
    {
        // ステートによって実行関数を変える
        switch( m_UpdateState ) {
        case eSCENE_UPDATE_STATE.FADE_WAIT:		FadeWait();		break;
        case eSCENE_UPDATE_STATE.URL_COMMAND_ACTION:	CommandAction();	break;
        }
    }

    // フェードする間の処理
    private void FadeWait()
    {
        if( CWebView.Instance.CheckOnLoad( 0 ) == true ) {
            // Example: with FrameRate 30 and a wait time of 0.5, count 15 gives 0.5, which is not
            // greater, so the fade starts at count 16.
            float sec_time = (float)m_fade_wait_count / (float)CGlobalConfig.FrameRate;
            if( CGlobalConfig.WebViewSceneFadeWaitTime < sec_time ) {
                // コマンドで次のシーンへ
                m_UpdateState = eSCENE_UPDATE_STATE.URL_COMMAND_ACTION;
                m_FadeAnimeObj.StartFadeInAnime( CGlobalConfig.FadeTime, m_csmanager.FadeHeaderType, m_csmanager.FadeFooterType, 0, 0 );
            } else {
                m_fade_wait_count += 1;
            }
        }
    }

    // WebViewの初期化
    private void InitWebView()
    {
        // url作成
        Hashtable data = new Hashtable();
        // The parameter table is empty, so the URL depends only on m_PageName and MakeURL.
        m_Url = CWebViewMakeURL.Instance.MakeURL( m_PageName, data );

        // WebViewの作成
        string sceneName = m_csmanager.GetSceneName();
        CWebView.Instance.CreateByType( m_Url, CCommonManager.Instance.GetHeaderType( sceneName ), CCommonManager.Instance.GetFooterType( sceneName ), true, null );
    }
}
