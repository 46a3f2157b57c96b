/*
 * Shows one mail in a WebView and marks it read. The vmail_id from the next-scene data goes both
 * into the page URL and into an OPEN_VMAIL request. The scene waits in OPEN_VMAIL_WAIT until
 * Complete reports success. It then waits for the page load and the fade delay, starts the
 * fade-in, and runs CommandAction every frame.
 */
using UnityEngine;
using System.Collections;

// -------------------------------------------------
// 目的：メール詳細画面
// 作成：2015/08/28
// -------------------------------------------------
public class CSceneMailDetail : CSceneBase, CWebApiUserDataDelegate
{
    //-----------------------------------------------
    // 定数・列挙型
    //-----------------------------------------------
    // シーン制御の状態
    private enum eSCENE_UPDATE_STATE
    {
        OPEN_VMAIL_WAIT = 0,
        FADE_WAIT,
        URL_COMMAND_ACTION,
    }

    //-----------------------------------------------
    // 変数
    //-----------------------------------------------
    private string m_Url = null;
    [SerializeField] private string m_PageName = null;
    /// <summary>
    /// Counts frames after the page load, counting only once the read request has succeeded.
    /// </summary>
    private int m_fade_wait_count = 0;

    private eSCENE_UPDATE_STATE m_UpdateState;

    //-----------------------------------------------
    // 初期化・破棄
    //-----------------------------------------------
    // 初期化(Start直前に呼ばれる)
    protected override void _Start()
    {
        // WebViewの作成
        this.InitWebView();

        // WebAPI通信で、既読にする
        this.OpenVmail();

        // ステートを設定
        m_UpdateState = eSCENE_UPDATE_STATE.OPEN_VMAIL_WAIT;
    }

    //-----------------------------------------------
    // 通常更新(シーン作成完了後の更新処理)
    //-----------------------------------------------
    // 更新
    protected override void _Update()
    {
        // ステートによって実行関数を変える
        switch( m_UpdateState ) {
        // Left only by a successful OPEN_VMAIL reply in Complete.
        case eSCENE_UPDATE_STATE.OPEN_VMAIL_WAIT:	// NOP
            break;
        case eSCENE_UPDATE_STATE.FADE_WAIT:			FadeWait();		break;
        case eSCENE_UPDATE_STATE.URL_COMMAND_ACTION:	CommandAction();	break;
        }
    }

    // 未読解除
    private void OpenVmail()
    {
        Hashtable param = new Hashtable();
        // The id is read from the next-scene data here and again in InitWebView, and the same key
        // feeds both the request and the page.
        param.Add("vmail_id", m_csmanager.getNextSceneData("vmail_id"));
        CWebApiUserData.Instance.ApiCall( this, CWebApiUrl.eTYPE.OPEN_VMAIL, param );
    }

    // フェードする間の処理
    private void FadeWait()
    {
        // The page load check begins only after the read request succeeded, so the fade waits for
        // both.
        if( CWebView.Instance.CheckOnLoad( 0 ) == true ) {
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
        data.Add("vmail_id", m_csmanager.getNextSceneData("vmail_id"));	// WebViewに引継
        m_Url = CWebViewMakeURL.Instance.MakeURL( m_PageName, data );

        // WebViewの作成
        string sceneName = m_csmanager.GetSceneName();
        // The same table is passed to CreateByType as well as being built into the URL.
        CWebView.Instance.CreateByType( m_Url, CCommonManager.Instance.GetHeaderType( sceneName ), CCommonManager.Instance.GetFooterType( sceneName ), true, data );
    }

    // 未読解除の返答
    public void Complete( int _error_code, CWebApi.CSendData _send_data, bool _download_flag )
    {
        // On an error the state stays OPEN_VMAIL_WAIT, so the page never fades in.
        if( _error_code == CWebApi.WEBAPI_NO_ERROR ) {
            switch( _send_data.m_type ) {
            case CWebApiUrl.eTYPE.OPEN_VMAIL:
                // フェードの開始
                m_UpdateState = eSCENE_UPDATE_STATE.FADE_WAIT;
                break;
            }
        }
    }

}//end of class
