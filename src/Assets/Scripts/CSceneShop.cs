/*
 * Shows a shop web page in a WebView. The URL is built from m_PageName, or taken from a scene URL
 * given by the scene manager, in which case header, title and footer also come from that manager.
 * _Update waits until the page has loaded and the configured wait has passed, fades in, and from
 * then on calls CommandAction every frame. A "TAB_DISP_OFF" scene data entry hides the footer both
 * when the WebView is created and after the fade-in.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ショップシーン.
/// </summary>
public class CSceneShop : CSceneBase {

    /// <summary>
    /// FADE_WAIT lasts until the first fade-in starts, and URL_COMMAND_ACTION lasts for the rest of
    /// the scene.
    /// </summary>
    private enum eSCENE_UPDATE_STATE
    {
        FADE_WAIT,
        URL_COMMAND_ACTION
    }

    /// <summary>
    /// Page used only when the scene manager gives no URL.
    /// </summary>
    [SerializeField]
    private string m_PageName;

    private string m_Url;
    private int m_fade_wait_count = 0;
    private eSCENE_UPDATE_STATE m_UpdateState;

    //-------------------------------------------------------------------------.
    // CSceneBaseの実装.

	/// <summary>
	/// スタート.
	/// </summary>
    protected override void _Start()
    {
        InitWebView();
        CCommonManager.Instance.SetFooterButton(CCommonManager.eFOOTER_BUTTON.SHOP);

        m_UpdateState = eSCENE_UPDATE_STATE.FADE_WAIT;
    }
	
	/// <summary>
	/// アップデート.
	/// </summary>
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

	/// <summary>
	/// 削除開始.
	/// </summary>
    protected override void _delete()
    {
    }

    //-------------------------------------------------------------------------.

    /// <summary>
    /// WebView初期化処理.
    /// </summary>
    private void InitWebView()
    {
        // 汎用GUIシーンの共通処理.
        string scene_name = m_csmanager.GetSceneName();
        CCommonManager.eCOMMON_HEADER_TYPE headerType = CCommonManager.Instance.GetHeaderType(scene_name);
        CCommonManager.eCOMMON_FOOTER_TYPE footerType = CCommonManager.Instance.GetFooterType(scene_name);

        string scene_url = m_csmanager.SceneURL;
        // With no scene URL, the page name is turned into a URL with an empty parameter table.
        if (scene_url == string.Empty || scene_url == null)
        {
            Hashtable param = new Hashtable();
            m_Url = CWebViewMakeURL.Instance.MakeURL(m_PageName, param);
        }
        else
        {
            if (scene_url.StartsWith("http") == false)
            {
                // A relative path loses its first character before being appended, so "/shop/top"
                // becomes url_web + "shop/top".
                scene_url = CWebApiUrl.url_web + scene_url.Remove(0, 1);
            }

            m_Url = CWebViewMakeURL.Instance.AddCommonKey(scene_url);

            // 指定URLはヘッダ/タブについても確認する.
            string title = m_csmanager.SceneTitle;
            string header = m_csmanager.SceneHeader;
            string footer = m_csmanager.SceneTab;
            CCommonManager.Instance.SetData(scene_name, header, title, footer);
            // After SetData, the header and footer types come from the values just stored.
            headerType = CCommonManager.Instance.GetHeaderType();
            footerType = CCommonManager.Instance.GetFooterType();
        }

        // フッター表示非表示設定.
        if (m_csmanager.getNextSceneData("TAB_DISP_OFF") != null)
        {
            // Overrides the footer type from either branch.
            footerType = CCommonManager.eCOMMON_FOOTER_TYPE.NONE;
        }

        CWebView.Instance.CreateByType(m_Url, headerType, footerType, true);
    }

    /// <summary>
    /// フェード演出の待機.
    /// </summary>
    private void FadeWait()
    {
        if (CWebView.Instance.CheckOnLoad() == true)
        {
            // Frames count only once the page has loaded, and seconds are count / FrameRate, as in
            // the other WebView scenes.
            float diffTime = (float)m_fade_wait_count / (float)CGlobalConfig.FrameRate;
            if (CGlobalConfig.WebViewSceneFadeWaitTime < diffTime)
            {
                // シーンがすべて読み込まれたらアップデート対象へ移行させて、command.phpのアクションを実行してもらう.
                m_UpdateState = eSCENE_UPDATE_STATE.URL_COMMAND_ACTION;
                //WebViewと一緒にFadeを再生する.
                m_FadeAnimeObj.StartFadeInAnime(
                    CGlobalConfig.FadeTime,
                    m_csmanager.FadeHeaderType,
                    m_csmanager.FadeFooterType,
                    0.0f, 0.0f);

                // 下レイヤー管理しているのでここだけ特殊
                if (m_csmanager.getNextSceneData("TAB_DISP_OFF") != null)
                {
                    // Freezes view updates, hides the footer and sets the next fade to
                    // header-with-items and no footer.
                    CCommonManager.Instance.SetUpdateViewLock(true);
                    CCommonManager.Instance.SetVisible(CCommonManager.eMENU.FOOTER, false);
                    m_csmanager.SetNextSceneFadeType(CCommonManager.eCOMMON_HEADER_TYPE.HEADER_AND_ITEMS,CCommonManager.eCOMMON_FOOTER_TYPE.NONE);
                }
            }
            else
            {
                m_fade_wait_count++;
            }
        }
    }
}
