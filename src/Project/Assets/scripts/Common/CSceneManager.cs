/*
 * Drives scene changes as a per-frame state machine that survives level loads, and keeps a back
 * stack of earlier scenes. NextScene, NextSceneFadeAnime, BackScene and
 * LoadScene_NextSceneFadeAnime record the target and mark the current CSceneBase for deletion. In
 * most cases Update then waits for that scene to end, optionally plays a fade-out, loads the level
 * and returns to UPDATE. When CDownloadManager reports pending downloads, the "Loading" level is
 * loaded first, and the real target is kept for LoadScene_NextSceneFadeAnime. The back stack is
 * five parallel lists (scene name, URL, header, tab, title) that are always pushed and removed
 * together, and SetNowScene and SetFadeAnime must be called before any transition because the
 * transition methods call into both objects.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// シーン遷移とシーンスタックを管理するクラス
/// </summary>
public class CSceneManager : MonoBehaviour {

    //組み込みテーブル
    [SerializeField] private string[] NO_SCENE_BACK = new string[0];
    /// <summary>
    /// Current scenes listed here skip the download check, so leaving them does not insert the
    /// Loading level.
    /// </summary>
    [SerializeField] private string[] NO_SCENE_CHANGELOAD = new string[0];
    /// <summary>
    /// Next-scene names for which the common main BGM is not started or kept.
    /// </summary>
    [SerializeField] private string[] NO_MAIN_BGM_SCENE = new string[0];
    /// <summary>
    /// Current scenes for which isBackButtonScene reports false.
    /// </summary>
    [SerializeField] private string[] NO_BACK_BUTTON_SCENE = new string[0];
    /// <summary>
    /// Current scenes that keep their fade colour instead of having it reset by
    /// SetSceneFadeDefaultColor.
    /// </summary>
    [SerializeField] private string[] NO_FADE_DEFAULTCOLOR_SCENE = new string[0];

    /// <summary>
    /// Current scenes for which isOverTimeScene reports false.
    /// </summary>
    [SerializeField] private string[] NO_OVER_TIME_SCENE = new string[0];

    /// <summary>
    /// Plain path: WAIT, CHANGE_SCENE, UPDATE. Fade path: FADE_WAIT, FADE_OUTANIM_WAIT,
    /// FADE_CHANGE_SCENE, FADE_CHANGE_SCENE_WAIT, UPDATE.
    /// </summary>
    private enum eSEQUENCE_STATE
    {
        UPDATE,         ///< 更新中
        WAIT,           ///< シーン終了待ち
        CHANGE_SCENE,   ///< シーン切り替え
        
        FADE_WAIT,
        FADE_OUTANIM_WAIT,
        FADE_CHANGE_SCENE,
        FADE_CHANGE_SCENE_WAIT,
        FADE_INANIM_WAIT,
    };

    public string SceneURL
    {
        get
        {
            return m_NowURL;
        }
    }

    public CCommonManager.eCOMMON_HEADER_TYPE FadeHeaderType
    {
        get
        {
            return m_Fade_HeaderType;
        }
    }

    public CCommonManager.eCOMMON_FOOTER_TYPE FadeFooterType
    {
        get
        {
            return m_Fade_FooterType;
        }
    }

    public string SceneHeader
    {
        get
        {
            return m_NowHeader;
        }
    }

    public string SceneTab
    {
        get
        {
            return m_NowTab;
        }
    }
    public string SceneTitle
    {
        get
        {
            return m_NowTitle;
        }
    }
    /// <summary>
    /// When set, the next scene change pushes the current scene even if CheckSceneStackAdd refuses,
    /// and that push clears the flag again.
    /// </summary>
    public bool ForcedStackFlg
    {
        get
        {
            return m_StackSceneFlg;
        }
        set
        {
            m_StackSceneFlg = value;
        }
    }

    /// <summary>
    /// Back stack: index i of this list and of the four lists below describe the same earlier
    /// scene, so any push or removal must touch all five.
    /// </summary>
    private System.Collections.ArrayList m_SceneList;
    private System.Collections.ArrayList m_URLList;
    private System.Collections.ArrayList m_HeaderList;
    private System.Collections.ArrayList m_TabList;
    private System.Collections.ArrayList m_TitleList;
    /// <summary>
    /// The scene currently running; its state gates BackScene and ends the WAIT states.
    /// </summary>
    private CSceneBase m_NowScene;
    private string m_NowURL;

    /// <summary>
    /// Target for the transition in progress; BackScene and the GetItemList redirect can set it to
    /// something other than what the caller passed.
    /// </summary>
    private string m_NextSceneName;
    private string m_NextSceneURL;
    private eSEQUENCE_STATE m_State;

    /// <summary>
    /// Set by BackScene, or by callers passing _nostack_flg, so that the scene being left is not
    /// pushed; reset after the change.
    /// </summary>
    private bool m_NoStackFlg;

    private CFadeAnime m_FadeAnimeObj;
    private float m_FadeAnimeTime;
    private bool m_FadeOutOnlyFlg;// フェードアウトのみか　true：フェードアウトのみ false：フェードアウト→フェードイン

    /// <summary>
    /// Key/value data handed between scenes; it is kept across loads until cleared.
    /// </summary>
    private System.Collections.Hashtable m_SeneData;

    /// <summary>
    /// Real target remembered while the Loading level is shown.
    /// </summary>
    private string m_LoadNextSceneName;
    private string m_LoadNextSceneURL;
    /// <summary>
    /// True when the coming change must go through the Loading level. ChangeSceneDListCheck sets it
    /// and ChangeNextScene clears it.
    /// </summary>
    private bool m_NextLoadingScene;

    /// <summary>
    /// Menu data of the running scene; the m_Next values below become these when a level loads
    /// directly.
    /// </summary>
    private string m_NowHeader;
    private string m_NowTab;
    private string m_NowTitle;

    private string m_NextHeader;
    private string m_NextTab;
    private string m_NextTitle;

    private bool m_StackSceneFlg;

    private CCommonManager.eCOMMON_FOOTER_TYPE m_Fade_FooterType = CCommonManager.eCOMMON_FOOTER_TYPE.NONE;
    private CCommonManager.eCOMMON_HEADER_TYPE m_Fade_HeaderType = CCommonManager.eCOMMON_HEADER_TYPE.NONE;
    /// <summary>
    /// One-shot flag: SetNextSceneFadeType sets it so that the next SetFadeAnimeType call keeps the
    /// preset fade header and footer.
    /// </summary>
    private bool m_SetFadeFlg;

    // ----------------------------------------------
    // コンストラクタ
    // ----------------------------------------------
    private CSceneManager()
    {
        // The collections are created in the constructor, so they exist before Awake and persist
        // with the object.
        m_SceneList = new System.Collections.ArrayList();
        m_SeneData = new System.Collections.Hashtable();
        m_URLList = new System.Collections.ArrayList();
        m_HeaderList = new System.Collections.ArrayList();
        m_TabList = new System.Collections.ArrayList();
        m_TitleList = new System.Collections.ArrayList();

        m_NowHeader = string.Empty;
        m_NowTab = string.Empty;
        m_NowTitle = string.Empty;
        m_NextHeader = string.Empty;
        m_NextTab = string.Empty;
        m_NextTitle = string.Empty;

        m_StackSceneFlg = false;
        m_SetFadeFlg = false;
    }

    // ----------------------------------------------
    // デストラクタ
    // ----------------------------------------------
    ~CSceneManager()
    {
        m_SceneList.Clear();
 		m_SceneList = null;

        m_URLList.Clear();
        m_URLList = null;
        m_HeaderList.Clear();
        m_HeaderList = null;
        m_TabList.Clear();
        m_TabList = null;
        m_TitleList.Clear();
        m_TitleList = null;
    }

    /// <summary>
    /// DontDestroyOnLoad keeps this object, its stack and its scene data alive across
    /// Application.LoadLevel.
    /// </summary>
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        m_State = eSEQUENCE_STATE.UPDATE;
        m_NoStackFlg = false;
        m_NextLoadingScene = false;
        
        Debug.Log("CSM Awake!");
    }

	public bool DebugDisp()
	{
		return false;
	}

    /// <summary>
    /// Performs one state step per frame; the two calls after the switch run every frame whatever
    /// the state.
    /// </summary>
    private void Update()
    {

 
        switch (m_State)
        {
            case eSEQUENCE_STATE.UPDATE:
                break;

            case eSEQUENCE_STATE.WAIT:
                WaitSceneState();
                break;

            case eSEQUENCE_STATE.CHANGE_SCENE:
                ChangeScene();
                break;

            case eSEQUENCE_STATE.FADE_WAIT:
                WaitSceneStateFade();
                break;

            case eSEQUENCE_STATE.FADE_OUTANIM_WAIT:
                WaitFadeAnimeEnd(true);
                break;

            case eSEQUENCE_STATE.FADE_CHANGE_SCENE:
                ChangeSceneFade();
                break;

            case eSEQUENCE_STATE.FADE_CHANGE_SCENE_WAIT:
                ChangeSceneWait();
                break;

            case eSEQUENCE_STATE.FADE_INANIM_WAIT:
                WaitFadeAnimeEnd(false);
                break;
        }
        CWaitAnime.WaitEndUpdate();
        CScreen.NeverSleepUpdate();
    }

	public void SetNowScene( CSceneBase _sbase ) {
		m_NowScene = _sbase;
    }

    /// <summary>
    /// m_NowScene must have been set with SetNowScene.
    /// </summary>
    public bool isSceneStateUpdate()
    {
        bool _flg = false;

 		if ( m_NowScene.GetState() == CSceneBase.eSCENE_STATE.UPDATE ) {
			_flg = true;
		}

		return _flg;
    }

    public void SetFadeAnime( CFadeAnime _fadeanime ) {
        m_FadeAnimeObj = _fadeanime;
    }

    /// <summary>
    /// The currently loaded level, used as the scene being left for stack pushes and table lookups.
    /// Pushes must therefore happen before the next level is loaded.
    /// </summary>
    public string GetSceneName()
    {
        return Application.loadedLevelName;
    }

    // シーン切り替え命令メソッド
    public bool NextScene(string _scenename, bool _nostack_flg = false, string _url = "")
    {
        // Starts a change without a fade-out: the WAIT state waits for the current scene to end.
        // Always returns true.
        m_NextSceneName = _scenename;
        m_NextSceneURL = _url;
        //遷移先がマイページだとFadeが3.5秒になるので特例回避
        if (m_NextSceneName == "MyPage")
        {
            // MyPage goes straight to FADE_OUTANIM_WAIT, so it continues on the fade path once
            // IsFadeAnimeEnd reports true. It does not wait for the current scene to end, and no
            // fade-out is started here.
            m_State = eSEQUENCE_STATE.FADE_OUTANIM_WAIT;
        }
        else
        {
            m_State = eSEQUENCE_STATE.WAIT;
        }
        m_NowScene.SetDeleteState();
        m_NoStackFlg = _nostack_flg;

        ChangeSceneDListCheck();
        SetSceneFadeDefaultColor();
        return true;
    }

    /// <summary>
    /// Starts a faded change. The GetItemList check runs first, against the stack as it is before
    /// this change. _fadeout_onlyflg makes ChangeSceneWait show the new scene with a zero-length
    /// fade-in.
    /// </summary>
    public bool NextSceneFadeAnime( string _scenename, float _fadetime = 0.17f, bool _fadeout_onlyflg = false, bool _nostack_flg = false, string _url = "") {

        bool _getitem_next = CheckSceneGetItemList(_scenename, _nostack_flg);

        m_NextSceneName = _scenename;
        m_NextSceneURL = _url;
        
        m_State = eSEQUENCE_STATE.FADE_WAIT;
        m_NowScene.SetDeleteState();
        m_NoStackFlg = _nostack_flg;
        m_FadeAnimeTime = _fadetime;
        m_FadeOutOnlyFlg = _fadeout_onlyflg;

        // A stacked move to MyPage is redirected to "GetItemList". The URL stays the one passed
        // in, and the download check is skipped for this change.
        if (_getitem_next)
        {
            m_NextSceneName = "GetItemList";
        }
        else
        {
            ChangeSceneDListCheck();
        }

        // Runs after the redirect, so the fade types are worked out for the scene actually loaded.
        SetFadeAnimeType();
        SetSceneFadeDefaultColor();
        return true;
    }

    public void SetFadeAnimeDefaultColor()
    {
        m_FadeAnimeObj.SetDefaultColor();
    }

    /// <summary>
    /// Works out which header and footer stay visible during the fade-out by comparing the current
    /// bar types with those of the target. The result goes to m_Fade_HeaderType and
    /// m_Fade_FooterType for WaitSceneStateFade.
    /// </summary>
    private void SetFadeAnimeType()
    {
        
        if (!m_SetFadeFlg)
        {
            CCommonManager.eCOMMON_FOOTER_TYPE _footer_now = CCommonManager.Instance.GetFooterType();
            CCommonManager.eCOMMON_HEADER_TYPE _header_now = CCommonManager.Instance.GetHeaderType();
            CCommonManager.eCOMMON_FOOTER_TYPE _footer_next = CCommonManager.eCOMMON_FOOTER_TYPE.NONE;
            CCommonManager.eCOMMON_HEADER_TYPE _header_next = CCommonManager.eCOMMON_HEADER_TYPE.NONE;
            // Target types come from the Loading level, from the scene name (when there is no URL,
            // or for NewName and Tutorial), or otherwise from the menu data set by
            // SetNextSceneMenuData or popped by BackScene.
            if (m_NextLoadingScene)
            {
                _footer_next = CCommonManager.Instance.GetFooterType("Loading");   //ロード中
                _header_next = CCommonManager.Instance.GetHeaderType("Loading");
            }
            else if (m_NextSceneURL == string.Empty || m_NextSceneName == "NewName" || m_NextSceneName == "Tutorial")
            {
                _footer_next = CCommonManager.Instance.GetFooterType(m_NextSceneName);
                _header_next = CCommonManager.Instance.GetHeaderType(m_NextSceneName);
            }
            else
            {
                // Any tab value other than "NONE", including the empty default, means the tab
                // footer.
                if (m_NextTab != "NONE")
                {
                    _footer_next = CCommonManager.eCOMMON_FOOTER_TYPE.MENU_TAB;
                }

                if (m_NextHeader == "RICH")
                {
                    //リッチメニュー
                    _header_next = CCommonManager.eCOMMON_HEADER_TYPE.HEADER_AND_ITEMS;
                }
                else
                {
                    _header_next = CCommonManager.eCOMMON_HEADER_TYPE.HEADER_ONLY;
                }
            }


            //footerType
            switch (_footer_next)
            {
                // The tab footer stays during the fade only if both scenes have it; e.g. now NONE
                // and next MENU_TAB gives NONE. Footer values not handled here leave the previous
                // m_Fade_FooterType.
                case CCommonManager.eCOMMON_FOOTER_TYPE.MENU_TAB:
                    if (_footer_now == CCommonManager.eCOMMON_FOOTER_TYPE.MENU_TAB)
                    {
                        m_Fade_FooterType = CCommonManager.eCOMMON_FOOTER_TYPE.MENU_TAB;
                    }
                    else
                    {
                        m_Fade_FooterType = CCommonManager.eCOMMON_FOOTER_TYPE.NONE;
                    }
                    break;
                case CCommonManager.eCOMMON_FOOTER_TYPE.NONE:
                    m_Fade_FooterType = CCommonManager.eCOMMON_FOOTER_TYPE.NONE;
                    break;
            }

            //HeaderType

            if (_header_now == _header_next)
            {
                // Matching header types are kept as they are.
                m_Fade_HeaderType = _header_next;
            }
            else
            {
                // For differing types, NONE on either side gives NONE, and otherwise HEADER_ONLY.
                // E.g. now HEADER_ONLY and next HEADER_AND_ITEMS gives HEADER_ONLY, so the item
                // row is hidden during the fade.
                switch (_header_next)
                {
                    case CCommonManager.eCOMMON_HEADER_TYPE.HEADER_AND_ITEMS:
                        //nextがリッチメニューの場合、nowがnoneならnone、nowが何かあればヘッダーオンリーOK
                        if (_header_now == CCommonManager.eCOMMON_HEADER_TYPE.NONE)
                        {
                            m_Fade_HeaderType = CCommonManager.eCOMMON_HEADER_TYPE.NONE;
                        }
                        else
                        {
                            m_Fade_HeaderType = CCommonManager.eCOMMON_HEADER_TYPE.HEADER_ONLY;
                        }
                        break;
                    case CCommonManager.eCOMMON_HEADER_TYPE.HEADER_ONLY:
                        //nextがヘッダーオンリーの場合、nowがnoneならnone、nowが何かあればヘッダーオンリーOK
                        if (_header_now == CCommonManager.eCOMMON_HEADER_TYPE.NONE)
                        {
                            m_Fade_HeaderType = CCommonManager.eCOMMON_HEADER_TYPE.NONE;
                        }
                        else
                        {
                            m_Fade_HeaderType = CCommonManager.eCOMMON_HEADER_TYPE.HEADER_ONLY;
                        }
                        break;
                    case CCommonManager.eCOMMON_HEADER_TYPE.NONE:
                        m_Fade_HeaderType = CCommonManager.eCOMMON_HEADER_TYPE.NONE;
                        break;
                }


            }
        }
        else
        {
            // The preset from SetNextSceneFadeType is used once, then cleared.
            m_SetFadeFlg = false;
        }


    }

    /// <summary>
    /// Continues a change after the Loading level: the remembered target and URL become the next
    /// scene, and the fade shows no header or footer. The download check is not run, and
    /// ChangeNextScene already cleared m_NextLoadingScene, so the real target is loaded. Menu data
    /// set before the Loading level is still pending and is committed when the target loads.
    /// </summary>
    public bool LoadScene_NextSceneFadeAnime( float _fadetime = 0.17f, bool _fadeout_onlyflg = false, bool _nostack_flg = false )
    {
        m_NextSceneName = m_LoadNextSceneName;
        m_State = eSEQUENCE_STATE.FADE_WAIT;
        m_NowScene.SetDeleteState();
        m_NoStackFlg = _nostack_flg;
        m_FadeAnimeTime = _fadetime;
        m_FadeOutOnlyFlg = _fadeout_onlyflg;

        m_Fade_HeaderType = CCommonManager.eCOMMON_HEADER_TYPE.NONE;
        m_Fade_FooterType = CCommonManager.eCOMMON_FOOTER_TYPE.NONE;
        m_SetFadeFlg = false;

        m_NextSceneURL = m_LoadNextSceneURL;
        SetSceneFadeDefaultColor();
        return true;
    }

    // シーン切り替えメソッド
    /// <summary>
    /// シーン切り替えメソッド
    /// </summary>
    private void ChangeScene()
    {
        // Pushes the scene being left before ChangeNextScene loads the next one; a forced push
        // happens only once.
        if (CheckSceneStackAdd() || m_StackSceneFlg)
        {
            m_SceneList.Add(GetSceneName());
            m_URLList.Add(m_NowURL);
            m_HeaderList.Add(m_NowHeader);
            m_TabList.Add(m_NowTab);
            m_TitleList.Add(m_NowTitle);
            m_StackSceneFlg = false;
        }

        // Sound keeps playing when the change goes through the Loading level.
        if (!m_NextLoadingScene)
        {
            //音一掃
            CSoundManager.DeleteVOICE();
            CSoundManager.DeleteSE();
            CSoundManager.DeleteBGM();
        }
        // Unloads unused assets, then collects, waits for finalizers and collects again, so
        // objects released by finalizers are freed in the same pass.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();

        // Pending web API commands are cleared once the next level has been requested.
        ChangeNextScene();
        CWebApiCommand.Instance.Clear();

        m_State = eSEQUENCE_STATE.UPDATE;
        m_NoStackFlg = false;
    }

    /// <summary>
    /// シーン終了後シーン切り替えメソッド
    /// </summary>
    private void WaitSceneState()
    {
        // シーンが終了状態になったら、次のシーンに切り替える
        if (m_NowScene.IsEndState())
        {
            m_State = eSEQUENCE_STATE.CHANGE_SCENE;
        }
    }

    private void WaitSceneStateFade()
    {
        // The fade-out starts only after the current scene reports its end, using the types from
        // SetFadeAnimeType.
        if( m_NowScene.IsEndState() )
        {   //見えないスクリーンを見えるようにするんだぜ
            CCommonManager.Instance.SetActive(true);
            m_State = eSEQUENCE_STATE.FADE_OUTANIM_WAIT;
            m_FadeAnimeObj.StartFadeOutAnime(m_FadeAnimeTime, m_Fade_HeaderType, m_Fade_FooterType);

            if (!m_NextLoadingScene)
            {
                NextSceneBGMFadeOutCheck();
            }
        }

    }

    /// <summary>
    /// Shared by two waits: the fade-out wait (true) moves on to the level change, and the fade-in
    /// wait (false) moves on to UPDATE.
    /// </summary>
    private void WaitFadeAnimeEnd(bool _fadeoutflg)
    {
        if (m_FadeAnimeObj.IsFadeAnimeEnd())
        {
            if (_fadeoutflg)
            {
                m_State = eSEQUENCE_STATE.FADE_CHANGE_SCENE;
            }
            else
            {
                m_State = eSEQUENCE_STATE.UPDATE;
            }
        }

    }

    /// <summary>
    /// Works like ChangeScene, but leaves asset release and garbage collection to ChangeSceneWait
    /// and does not reset m_NoStackFlg here.
    /// </summary>
    private void ChangeSceneFade()
    { 
        if (CheckSceneStackAdd() || m_StackSceneFlg)
        {
            m_SceneList.Add(GetSceneName());
            m_URLList.Add(m_NowURL);
            m_HeaderList.Add(m_NowHeader);
            m_TabList.Add(m_NowTab);
            m_TitleList.Add(m_NowTitle);
            m_StackSceneFlg = false;
        }

        if (!m_NextLoadingScene)
        {
            //音一掃
            CSoundManager.DeleteVOICE();
            CSoundManager.DeleteSE();
            CSoundManager.DeleteBGM();
        }


        ChangeNextScene();
        CWebApiCommand.Instance.Clear();

        m_State = eSEQUENCE_STATE.FADE_CHANGE_SCENE_WAIT;
    }

    /// <summary>
    /// Returns false when m_NoStackFlg is set or the current scene is listed in NO_SCENE_BACK.
    /// </summary>
    private bool CheckSceneStackAdd()
    {
        bool _add = true;

        int i;
        // シーン切り替え処理
        string _scene_name = GetSceneName();

        if (!m_NoStackFlg)
        {
            for (i = 0; i < NO_SCENE_BACK.Length; i++)
            {
                if (NO_SCENE_BACK[i].Equals(_scene_name))
                {
                    _add = false;

                    break;
                }
            }
        }
        else
        {
            _add = false;  
        }

        return _add;
    }

    /// <summary>
    /// True unless the current scene is listed in NO_SCENE_CHANGELOAD.
    /// </summary>
    private bool CheckChangeSceneLoad()
    {
        bool _add = true;

        int i;
        // シーン切り替え処理
        string _scene_name = GetSceneName();

        for (i = 0; i < NO_SCENE_CHANGELOAD.Length; i++)
        {
            if (NO_SCENE_CHANGELOAD[i].Equals(_scene_name))
            {
                _add = false;

                break;
            }
        }

        return _add;
    }

    private void ChangeSceneDListCheck()
    {



        // When the check is skipped, m_NextLoadingScene keeps its value.
        if (CheckChangeSceneLoad())
        {
            m_NextLoadingScene = CDownloadManager.Instance.DownloadTmpCheck();  //ローディングを挟むか挟まないか
        }

    }


    // アイテム一括判定処理
    private bool CheckSceneGetItemList(string _scenename, bool _nostack )
    {

        // Decides whether a move to MyPage goes through GetItemList. It returns false when the
        // target is already the top of the stack (e.g. stack [..., "MyPage"] and target "MyPage"),
        // and true only for a stacked move to MyPage.
        if (m_SceneList.Count > 0)
        {
            string _stack_last = (string)m_SceneList[m_SceneList.Count - 1];
            if( _stack_last == _scenename )
            {
                return false;
            }
        }
        Debug.Log("CheckSceneGetItemList" + m_NextSceneName);

        if (!_nostack && _scenename == "MyPage")
        {
            return true;
        }
        return false;
    }

    private void ChangeNextScene()
    {
        // Unlocks web view commands and resets the common active count before any level load.
        CWebView.Instance.IsCommandLock = false;
        CCommonManager.Instance.ActiveCountClear();

        if (!m_NextLoadingScene)
        {

            // Direct load: the main BGM check runs right after the request. Then the next menu
            // data becomes the current one and the next fields are emptied.
            Application.LoadLevel(m_NextSceneName);
            NextSceneBGMPlayCheck();

            m_NowURL = m_NextSceneURL;
            m_NowHeader = m_NextHeader;
            m_NowTab = m_NextTab;
            m_NowTitle = m_NextTitle;
            m_NextHeader = string.Empty;
            m_NextTab = string.Empty;
            m_NextTitle = string.Empty;
            Debug.Log("NextScene:" + m_NextSceneName);
        }
        else
        {
            // Through Loading: the real target is stored and fade margins are set, and the current
            // menu data stays unchanged until the target itself loads.
            m_LoadNextSceneName = m_NextSceneName;
            m_LoadNextSceneURL = m_NextSceneURL;
            m_FadeAnimeObj.SetMargins(CGlobalConfig.DisplayMarginSide, CGlobalConfig.DisplayMarginTopFull, CGlobalConfig.DisplayMarginSide, CGlobalConfig.DisplayMarginButtomFull);
            Application.LoadLevel("Loading");
            Debug.Log("NextScene:Loading");
        }
        m_NextLoadingScene = false;
    }
    /// <summary>
    /// True unless the next scene is listed in NO_MAIN_BGM_SCENE.
    /// </summary>
    private bool NextSceneMainBGMCheck()
    {
        bool _add = true;

        int i;
        for (i = 0; i < NO_MAIN_BGM_SCENE.Length; i++)
        {
            if (m_NextSceneName.Equals(NO_MAIN_BGM_SCENE[i]))
            {
                _add = false;

                break;
            }
        }
        return _add;
    }

    /// <summary>
    /// If the next scene uses the main BGM, whatever is playing fades out unless the main BGM is
    /// already playing, in which case it carries on. Otherwise the BGM fades out only when the main
    /// BGM is playing.
    /// </summary>
    private void NextSceneBGMFadeOutCheck()
    {
        //Mainのタブ以外
        //選択したタブがキャンプ以外
        if (NextSceneMainBGMCheck())
        {
            if (!CSoundManager.IsPlayCommonBGM(CSoundManager.CommonBgmMain))
            {
                CSoundManager.StopFadeOutBGM(CGlobalConfig.FadeTime);
            }
        }
        else if (CSoundManager.IsPlayCommonBGM(CSoundManager.CommonBgmMain))
        {
            //タブのBGM再生OKなら
            CSoundManager.StopFadeOutBGM(CGlobalConfig.FadeTime);
        }
    }

    /// <summary>
    /// Starts the main BGM after a direct load, if the next scene uses it and it is not already
    /// playing.
    /// </summary>
    private void NextSceneBGMPlayCheck()
    {
        if (NextSceneMainBGMCheck())
        {
            if (!CSoundManager.IsPlayCommonBGM(CSoundManager.CommonBgmMain))
            {
                CSoundManager.PlayCommonBGM(CSoundManager.CommonBgmMain);
            }
        }
    }

    /// <summary>
    /// Resets the fade colour unless the scene being left is listed.
    /// </summary>
    private void SetSceneFadeDefaultColor()
    {
        int i;
        bool _default = false;
        for (i = 0; i < NO_FADE_DEFAULTCOLOR_SCENE.Length; i++)
        {
            if (NO_FADE_DEFAULTCOLOR_SCENE[i].Equals(GetSceneName()))
            {
                _default = true;
                break;
            }
        }
        if (!_default)
        {
            m_FadeAnimeObj.SetDefaultColor();
        }
    }

    /// <summary>
    /// Polls each frame until the loaded level name equals the target, then frees memory as
    /// ChangeScene does and returns to UPDATE. m_NoStackFlg is cleared on every call, including
    /// frames that are still waiting.
    /// </summary>
    private void ChangeSceneWait()
    {
        if (GetSceneName() == m_NextSceneName)
        {
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();

            CWebApiCommand.Instance.Clear();
            // With fade-out only, a zero-length fade-in makes the new scene visible at once.
            if (m_FadeOutOnlyFlg)
            {
                //フェードアウトのみにゃん　
                m_State = eSEQUENCE_STATE.UPDATE;
                // 見えないスクリーンを表示状態にする

                m_FadeAnimeObj.StartFadeInAnime(0.0f);

            }
            else
            {
                m_State = eSEQUENCE_STATE.UPDATE;
            }
        }

        m_NoStackFlg = false;
    }

    // シーンスタックからひとつ戻る
    public bool BackScene(float _fadetime = 0.2f)
    {
        // Returns true only when the current scene is in UPDATE; otherwise nothing changes. With a
        // stack, it pops the top entry from all five lists and makes it the target; with an empty
        // stack, it goes to MyPage with empty menu data. Both cases use the fade path with
        // m_NoStackFlg set, so the scene being left is not pushed.
        bool _back = false;

        int stack_size = m_SceneList.Count;
        if( stack_size > 0 )
        {//スタックがあるので、そこから戻る


            //状態判定　何もしていないのならOK
            if (m_NowScene.GetState() == CSceneBase.eSCENE_STATE.UPDATE)
            {
                // E.g. with 3 entries, index 2 is taken from every list, leaving 2.
                int index_last = stack_size - 1;

                string back_name = (string)m_SceneList[index_last];
                m_SceneList.RemoveAt(index_last);
                m_NextSceneName = back_name;
                m_NextSceneURL = (string)m_URLList[index_last];
                m_URLList.RemoveAt(index_last);
                m_FadeAnimeTime = _fadetime;
                //state更新
                
                m_NextHeader = (string)m_HeaderList[index_last];
                m_HeaderList.RemoveAt(index_last);
                m_NextTab = (string)m_TabList[index_last];
                m_TabList.RemoveAt(index_last);
                m_NextTitle = (string)m_TitleList[index_last];
                m_TitleList.RemoveAt(index_last);


                m_State = eSEQUENCE_STATE.FADE_WAIT;
                m_NowScene.SetDeleteState();
                
                m_NoStackFlg = true;
                _back = true;

                ChangeSceneDListCheck();
                SetFadeAnimeType();
            }

        }
        else
        {

            //状態判定　何もしていないのならOK
            if (m_NowScene.GetState() == CSceneBase.eSCENE_STATE.UPDATE)
            {
                m_NextSceneName = "MyPage";
                m_NextSceneURL = string.Empty;

                m_FadeAnimeTime = _fadetime;
                //state更新

                m_NextHeader = string.Empty;
                m_NextTab = string.Empty;
                m_NextTitle = string.Empty;


                m_State = eSEQUENCE_STATE.FADE_WAIT;
                m_NowScene.SetDeleteState();

                m_NoStackFlg = true;
                _back = true;
                ChangeSceneDListCheck();
                SetFadeAnimeType();
            }

        }


        return _back;
    }

    /// <summary>
    /// シーンスタック全削除
    /// </summary>
    public void ClearSceneStack()
    {
        m_SceneList.Clear();
        m_URLList.Clear();
        m_HeaderList.Clear();
        m_TabList.Clear();
        m_TitleList.Clear();
    }

    /// <summary>
    /// シーンデータセット
    /// </summary>
    /// <param name="key">キー</param>
    /// <param name="data">データ</param>
    public void setSceneData(string key, object data)
    {
        // Adds the value, or replaces it if the key already exists.
        if (m_SeneData.ContainsKey(key))
        {

            m_SeneData[key] = data;
        }
        else
        {
            m_SeneData.Add(key, data);
        }
    }

    /// <summary>
    /// Call before starting the change: SetFadeAnimeType reads these values, and a direct load
    /// makes them the current menu data. The parameter order is header, title, tab.
    /// </summary>
    public void SetNextSceneMenuData(string _heder, string _title, string _tab)
    {
        m_NextHeader = _heder;
        m_NextTab = _tab;
        m_NextTitle = _title;
    }

    /// <summary>
    /// Overrides the computed fade types for the next SetFadeAnimeType call only;
    /// LoadScene_NextSceneFadeAnime also clears the override.
    /// </summary>
    public void SetNextSceneFadeType( CCommonManager.eCOMMON_HEADER_TYPE _heder, CCommonManager.eCOMMON_FOOTER_TYPE _footer)
    {
        m_Fade_HeaderType = _heder;
        m_Fade_FooterType = _footer;
        m_SetFadeFlg = true;
    }



    /// <summary>
    /// シーンデータ消去
    /// </summary>
    /// <param name="key">キー</param>
    public void clearSceneData(string key)
    {
        if (m_SeneData.ContainsKey(key))
        {

            m_SeneData.Remove(key);
        }
    }

    /// <summary>
    /// 全シーンデータ消去
    /// </summary>
    public void ClearAllSceneData()
    {
        m_SeneData.Clear();
    }

    /// <summary>
    /// シーンデータゲット
    /// </summary>
    /// <param name="key">キー</param>
    public object getNextSceneData(string key)
    {
        // Returns null when the key is absent; the value stays stored after it is read.
        object result = null;

        if (m_SeneData != null)
        {

            if (m_SeneData.ContainsKey(key))
            {
                result = m_SeneData[key];
            }
        }

        return result;
    }

    /// <summary>
    /// 戻るボタンが使えるシーンか
    /// </summary>
    public bool isBackButtonScene()
    {
        // True unless the current scene is listed in NO_BACK_BUTTON_SCENE.
        bool _result = true;

        int i;
        for (i = 0; i < NO_BACK_BUTTON_SCENE.Length; i++)
        {
            if (NO_BACK_BUTTON_SCENE[i].Equals(GetSceneName()))
            {
                _result = false;
                break;
            }
        }
        return _result;
    }

    /// <summary>
    /// 時間超過判定を行うシーンか
    /// </summary>
    public bool isOverTimeScene()
    {
        // True unless the current scene is listed in NO_OVER_TIME_SCENE.
        bool _result = true;

        int i;
        for (i = 0; i < NO_OVER_TIME_SCENE.Length; i++)
        {
            if (NO_OVER_TIME_SCENE[i].Equals(GetSceneName()))
            {
                _result = false;
                break;
            }
        }
        return _result;
    }

    /// <summary>
    /// スタックの後ろから指定番目のシーン名を取得
    /// </summary>
    public string GetOldSceneName(int _index = 1)
    {
        // _index counts from the top, with 1 being the last scene pushed; with 3 entries, 1 reads
        // index 2 and 3 reads index 0. An empty stack or an _index below 1 returns an empty
        // string, and _index must not exceed the count.
        string _name = string.Empty;

        int stack_size = m_SceneList.Count;
        if (stack_size > 0 && _index > 0)
        {
            int index = stack_size - _index;
            _name = (string)m_SceneList[index];
        }
        return _name;
    }

    /// <summary>
    /// スタックの後ろから指定番目のシーンを削除
    /// </summary>
    public void DeleteSceneStack(int _index = 1)
    {
        // Uses the same indexing as GetOldSceneName and removes that entry from all five lists.
        int stack_size = m_SceneList.Count;
        if (stack_size > 0 && _index > 0)
        {
            int index = stack_size - _index;
            m_SceneList.RemoveAt(index);
            m_URLList.RemoveAt(index);
            m_HeaderList.RemoveAt(index);
            m_TabList.RemoveAt(index);
            m_TitleList.RemoveAt(index);
        }
    }

    /// <summary>
    /// スタックの後ろから指定数のシーンを削除
    /// </summary>
    public void DeleteSceneStackNum(int _num = 1)
    {
        // Removes up to _num entries from the top, stopping when the stack is empty; e.g. 2
        // entries with _num 5 removes both.
        int stack_size = m_SceneList.Count;
        if (stack_size > 0 && _num > 0)
        {
            int index_last = stack_size - 1;

            int i;
            for (i = 0; i < _num && m_SceneList.Count > 0; i++)
            {
                m_SceneList.RemoveAt(index_last);
                m_URLList.RemoveAt(index_last);
                m_HeaderList.RemoveAt(index_last);
                m_TabList.RemoveAt(index_last);
                m_TitleList.RemoveAt(index_last);
                index_last = m_SceneList.Count - 1;
            }
        }
    }
}
