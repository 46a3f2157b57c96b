/*
 * Runs the jewel shop screen as a web view scene driven by a three-state machine in _Update.
 * _Start creates the web view and sets the CAddOn shop-entered flag, which _delete clears, then
 * begins in FADE_WAIT. FadeWait waits for the page to load plus a configured delay, starts the
 * fade and moves to URL_COMMAND_ACTION, where pending page commands run and the command lock
 * follows CAddOn.m_buyendflg. A buyAddon command arriving while Google billing reports SETUP_FAIL
 * or UNSUPPORTED calls CAddOn.ReInit and pauses in REINIT_TIMER_WAIT before running. Unlike the
 * other shop screens, _Start does not check TAB_DISP_OFF itself, although InitWebView and FadeWait
 * do.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ジュエルショップ画面
/// </summary>
public class CSceneJewelShop : CSceneBase
{
    // ------------------------------------------------------------

    // Webviewに表示されてるページのURL
    private string m_Url = null;
    // 引っ張るページの名前
    [SerializeField]
    private string m_PageName = null;
    // ウェイト用のカウンタ
    private int m_fade_wait_count = 0;
    /// <summary>
    /// Counts frames in REINIT_TIMER_WAIT and is reset to 0 on each entry to that state.
    /// </summary>
    private int m_reinit_wait_count = 0;

    // シーンの状態
    private eSCENE_UPDATE_STATE m_UpdateState;
    // シーンの更新状態
    private enum eSCENE_UPDATE_STATE
    {
        FADE_WAIT,                 // フェードウェイト（Start()でWebViewの生成とサーバーからのデータ受信を行っているのでフェードアウトを待つ為にラグが生じるため、フェードアウトが始まるまではUpdateの中で待機しておく）
        URL_COMMAND_ACTION,        // URLコマンドの処理
        /// <summary>
        /// A fixed frame-count pause after CAddOn.ReInit, before the held purchase command is run.
        /// </summary>
        REINIT_TIMER_WAIT
    };

    // ------------------------------------------------------------

    /// <summary>
    /// 初期処理
    /// </summary>
    protected override void _Start()
    {
        // WebViewの初期化
        InitWebView();
        // シーン更新状態の初期化
        m_UpdateState = eSCENE_UPDATE_STATE.FADE_WAIT;

		//ジュエルショップに入った
		CAddOn.Instance.SetShopInFlg(true);
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    protected override void _Update()
    {
        // One branch runs per frame, so a state set in FadeWait is handled on the next _Update.
        switch (m_UpdateState)
        {
            case eSCENE_UPDATE_STATE.FADE_WAIT:              // フェードウェイト
                {
                    FadeWait();
                }
                break;
            case eSCENE_UPDATE_STATE.URL_COMMAND_ACTION:     // URLコマンドの処理
                {
                    if (CWebApiCommand.Instance.CommandActionCheckOn() )
                    {
                        // URLコマンドの中にある課金の処理
                        if(CWebApiCommand.Instance.CommandActionCheck() == CURLScheme.eCOMMAND_TYPE.buyAddon )
                        {
                            // 課金処理に行くされた場合
                            if (GoogleIABEventListener.Instance.m_iabsupport == GoogleIABEventListener.IAB_SPSTATE.SETUP_FAIL
                                || GoogleIABEventListener.Instance.m_iabsupport == GoogleIABEventListener.IAB_SPSTATE.UNSUPPORTED)
                            {
                                // The break that follows leaves the switch, so this frame runs
                                // neither CommandAction nor the lock update.
                                m_UpdateState = eSCENE_UPDATE_STATE.REINIT_TIMER_WAIT;
                                m_reinit_wait_count = 0;
                                CAddOn.Instance.ReInit();
                                break;
                            }
                        }
                        
                        // Runs any pending command except a buyAddon held back above; a buyAddon
                        // with billing in any other state also runs here.
                        CWebApiCommand.Instance.CommandAction();
					}
					//ロックはプラグイン側から解除
					if(!CAddOn.Instance.m_buyendflg)
					{
						// The lock is re-applied every frame to match CAddOn.m_buyendflg: it is
						// locked while the flag is true.
						CWebView.Instance.IsCommandLock = false;
					}
					else
					{
						CWebView.Instance.IsCommandLock = true;
					}
                }
                break;
            case eSCENE_UPDATE_STATE.REINIT_TIMER_WAIT:
                {
                    // リスタートWAIT
                    if (m_reinit_wait_count++ >= 10)
                    {
						// The post-increment test passes when the old count is 10, so the 11th
						// frame in this state returns here and runs the command without
						// re-checking billing.
						m_UpdateState = eSCENE_UPDATE_STATE.URL_COMMAND_ACTION;
                        CWebApiCommand.Instance.CommandAction();
                    }
                }
                break;
        }
    }

	/// <summary>
	/// Clears the shop-entered flag set in _Start.
	/// </summary>
	protected override void _delete()
	{
		CAddOn.Instance.SetShopInFlg(false);
	}

    /// <summary>
    /// フェード待ち処理
    /// </summary>
    private void FadeWait()
    {
        // The delay counter only moves after the web view reports the page loaded, so loading time
        // is not counted.
        if (CWebView.Instance.CheckOnLoad(0))
        {
            // Frames divided by FrameRate gives seconds. For example, at 30 fps a 0.5 wait is
            // exceeded at count 16, because 15/30 equals 0.5 and is not greater.
            float time = (float)m_fade_wait_count / (float)CGlobalConfig.FrameRate;
            // ※現状何かのデータを受け取ってから画面が遷移する、という仕様になっているので、フェードアウトを始めるまでのWaitを経由してUpdateでの初期化を迎えるまでのラグを埋めている
            if (CGlobalConfig.WebViewSceneFadeWaitTime < time)
            {
                // URLコマンドの処理へ移行
                m_UpdateState = eSCENE_UPDATE_STATE.URL_COMMAND_ACTION;
                // フェードアウトを開始
                m_FadeAnimeObj.StartFadeInAnime(CGlobalConfig.FadeTime, m_csmanager.FadeHeaderType, m_csmanager.FadeFooterType, 0f, 0f);

                // Runs once, as the state leaves FADE_WAIT and the fade starts.
                if (m_csmanager.getNextSceneData("TAB_DISP_OFF") != null)
                {
                    //App内課金をサポートしていない場合はTabが表示されないページに飛んだら
                    //ヘッダとフッターのフェードアウトが始まった時に
                    //hedderだけ表示されていないようにする為、更新を止める
                    //次の画面もWebViewなので、切り替わり時のフェードでHeader表示状態も合わせられるはず
                    CCommonManager.Instance.SetUpdateViewLock(true);
                    CCommonManager.Instance.SetVisible(CCommonManager.eMENU.FOOTER, false);
                    //さらに次の画面がwebviewじゃない場合も考慮する...までもないかな！？
                    m_csmanager.SetNextSceneFadeType(CCommonManager.eCOMMON_HEADER_TYPE.HEADER_AND_ITEMS,	CCommonManager.eCOMMON_FOOTER_TYPE.NONE);
                }
            }   
            else
            {
                // Never reset, because only _Start enters FADE_WAIT.
                m_fade_wait_count++;
            }
        }
    }

    /// <summary>
    /// WevViewの初期化
    /// </summary>
    private void InitWebView()
    {
        // CCommonManagerの解放されたスプライトの参照を修正しておく
        string scene_name = m_csmanager.GetSceneName();                    // シーン名の取得
        CCommonManager.Instance.UpdateView(scene_name);                    // 戻るアクションで戻ってきたときの為に、Update()で参照関係をアップデート
        CCommonManager.Instance.SetCurrentScene(scene_name);               // 現在のシーンを設定しておく( httpのリンクに戻るボタンを隠すかどうかの判定に使用 )

        // Webで表示するヘッダとフッターを取得しておく
        CCommonManager.eCOMMON_HEADER_TYPE header_type = CCommonManager.Instance.GetHeaderType(scene_name);
        // These scene-name defaults are replaced when an explicit SceneURL is present.
        CCommonManager.eCOMMON_FOOTER_TYPE footer_type = CCommonManager.Instance.GetFooterType(scene_name);

        // 遷移先urlを取得。urlが設定されていればそれを、なかったら予め用意していたurlを設定する。
        string url = m_csmanager.SceneURL;
        // A null or empty SceneURL uses the page named by m_PageName.
        if (url == string.Empty || url == null)
        {
            // パラメータつきurl作成
            Hashtable request_form = new Hashtable();
            // The form passed to MakeURL is empty and is local to this branch; CreateByType below
            // receives null.
            m_Url = CWebViewMakeURL.Instance.MakeURL(m_PageName, request_form);

        }
        else
        {
            // 相対urlなら絶対パスに修正
            if (url.StartsWith("http") == false)
            {
                // A URL without an "http" prefix drops its first character and is appended to
                // url_web, so "/a/b" becomes url_web + "a/b".
                url = CWebApiUrl.url_web + url.Remove(0, 1);
            }
            m_Url = CWebViewMakeURL.Instance.AddCommonKey(url);

            // ヘッダー設定
            string title = m_csmanager.SceneTitle;
            string header = m_csmanager.SceneHeader;
            string tab = m_csmanager.SceneTab;
            // Stores the supplied header, title and tab, then reads the header and footer types
            // back without a scene name.
            CCommonManager.Instance.SetData(scene_name, header, title, tab);
            header_type = CCommonManager.Instance.GetHeaderType();
            footer_type = CCommonManager.Instance.GetFooterType();
        }

        // CCShopManager.NextSceneDateに"TAB_DISP_OFF"が登録されている場合
        // 次に開くシーンのページがTabを開かない場合はURLより取得したTab情報からfooter_typeを更新する
        // ※後続処理で強制的にfooterを範囲外に飛ばすことで見えなくしているが、footer_typeを更新しないと
        // リロードの際にバグを起こしかねなかったのでNative側と同じログを通るように修正（現状サーバー側で出ない）
        if (m_csmanager.getNextSceneData("TAB_DISP_OFF") != null)
        {
            // Set after both URL paths, so it overrides any footer type taken from an explicit
            // URL.
            footer_type  = CCommonManager.eCOMMON_FOOTER_TYPE.NONE;
        }

        // Webviewの初期化
        CWebView.Instance.CreateByType(m_Url, header_type, footer_type, true, null);
    }
}
