/*
 * Runs a my-room screen as a per-frame phase machine in which m_Phase decides what each _Update
 * call does. On entering INIT it creates a WebView for the avatar image. If CheckLoadAvatarJson
 * reports no files, it loads the local avatar data; otherwise it asks the server for the item
 * list, downloads any files and comes back to INIT. Once the page has loaded and the wait time has
 * passed it fades in and enters UPDATE, where a closet panel slides open or shut while the
 * WebView's right margin narrows or is restored. Tapping an item sends an equip request, then
 * fades the WebView out, reloads the avatar and the equipment and fades back in. API and download
 * callbacks move m_Phase on, and IsButtonEnable only lets item taps through in UPDATE.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// マイルームシーン.
/// </summary>
public class CSceneMyRoom : CSceneBase, CDownloadDelegate, CWebApiUserDataDelegate
{
    /// <summary>
    /// シーンの状態.
    /// </summary>
    private enum eSceneMyRoomPhase
    {
        /// <summary>
        /// _Update does nothing in the two wait phases, so leaving them depends on Complete or
        /// finish setting a new phase.
        /// </summary>
        DONWLOAD_WAIT = 0,  // ファイルのダウンロード待ち.
        API_WAIT,           // API待ち.
        INIT,               // 初期化.
        UPDATE,             // アップデート.
        CLOSET_OPEN,        // クローゼットを開く.
        CLOSET_CLOSE,       // クローゼットを閉じる.
        FADE_WAIT,          // フェード待ち.

        EQUIP_FADE_OUT,     // 装備アイテムの変更演出の開始.
        EQUIP_FADE_NOW,     // 装備アイテムの変更.
        EQUIP_FADE_IN,      // 装備アイテムの変更演出の終了.
        ERROR,              // エラー.
    }

    /// <summary>
    /// Length in seconds of both the fade-out and the fade-in around an equipment change.
    /// </summary>
    private const float EQUIP_FADE_TIME = 0.250f;

    [SerializeField] private UISprite m_BG;
    [SerializeField] private GameObject m_ScrollList;
    [SerializeField] private GameObject m_ButtonChange;
    [SerializeField] private GameObject m_Closet;
    [SerializeField] private CScrollPageNoInput m_Scroll;
    [SerializeField] private CScrollNormal m_ScrollCategory;
    [SerializeField] private CScrollNormaRightSwipe m_ScrollItem;
    [SerializeField] private CEquipInfo m_EquipInfo;
    [SerializeField] private GameObject m_ButtonCategory;
    [SerializeField] private GameObject[] m_EquipTexture;
    [SerializeField] private Texture m_NonEquipTexture;
    /// <summary>
    /// Categories whose equipped item cannot be taken off by tapping it again, as checked in
    /// IsEquipEnable.
    /// </summary>
    [SerializeField] private CButtonCloset.eAVATER_CATEGORY[] m_NotRemoveEquipArray;
    /// <summary>
    /// Slide durations in seconds for opening and closing the closet, used by MoveEffect as the
    /// time for m_MoveRate to go from 0 to 1.
    /// </summary>
    [SerializeField] private float m_ClosetOpenSec = 0.5f;
    [SerializeField] private float m_ClosetClosetSec = 0.25f;
    /// <summary>
    /// Opening distance in screen units, divided by CScreen.Width in MoveStart to get
    /// m_TargetXRate.
    /// </summary>
    [SerializeField] private float m_BG_Width = 292.0f;

    private CSceneMyRoom.eSceneMyRoomPhase m_Phase;
    private CRect m_WebViewRect = new CRect();
    /// <summary>
    /// Closet x read in PhaseInit once local data is loaded, and used as the closed position that
    /// MoveEffect returns to.
    /// </summary>
    private float m_StartClosetPosX = 0.0f;
    /// <summary>
    /// Closet position when the current slide started, used as the start point of the
    /// interpolation.
    /// </summary>
    private Vector3 m_StartScrollPos;
    /// <summary>
    /// Opening distance as a fraction of screen width, or 0 while closing, and added to the WebView
    /// width by SetWebViewArea().
    /// </summary>
    private float m_TargetXRate;
    /// <summary>
    /// Slide progress from 0 to 1, advanced by elapsed time in MoveEffect.
    /// </summary>
    private float m_MoveRate;
    /// <summary>
    /// True while a slide is running, which makes MoveStart ignore further requests.
    /// </summary>
    private bool m_bMove;
    private bool m_bClosetOpen;
    /// <summary>
    /// Makes the scroll areas get set up only once, after the first slide finishes.
    /// </summary>
    private bool m_bCreateScrollArea;
    private bool m_bClosetCloseAndPagePrev;
    private float m_AndroidWebViewOffset;
    private float m_WebviewOffset = 0.001f;
    /// <summary>
    /// Keys of items shown with a NEW icon, kept free of duplicates and sent together by
    /// SendAPI_DeleteBadge; the list is cleared only after a successful reply.
    /// </summary>
    private List<string> m_DeleteBadgeList = new List<string>();
    private CButtonCloset.eAVATER_CATEGORY m_CurrentCategory;   // 現在開いているクローゼットのカテゴリ.
    /// <summary>
    /// equip_index of the last successful equip request, which PhaseEquipFadeOut uses to refresh
    /// the item marks.
    /// </summary>
    private int m_EquipCategory;

    /// <summary>
    /// Counts the frames since the WebView reported loaded, and is turned into seconds in
    /// PhaseFadeWait.
    /// </summary>
    private int m_fade_wait_count = 0;
    /// <summary>
    /// Avatar image URL built in InitWebView, and loaded again after each equipment change.
    /// </summary>
    private string m_Url;

    /// <summary>
    /// スタート.
    /// </summary>
    protected override void _Start()
    {
        // Starting in INIT makes the first _Update run PhaseInit.
        m_Phase = eSceneMyRoomPhase.INIT;
        CCommonManager.Instance.SetFooterButton(CCommonManager.eFOOTER_BUTTON.MYROOM);  // フッターボタン.

        // The Android offset must be set before MoveStart or the equip fades read it for margin
        // sums.
        SetAndroidOffset();
    }

    /// <summary>
    /// アップデート.
    /// </summary>
    protected override void _Update()
    {
        switch (m_Phase)
        {
        case eSceneMyRoomPhase.DONWLOAD_WAIT:
            break;

        case eSceneMyRoomPhase.API_WAIT:
            break;

        // 初期化.
        case eSceneMyRoomPhase.INIT:
            PhaseInit();
            break;

        case eSceneMyRoomPhase.FADE_WAIT:
            PhaseFadeWait();
            break;

        // アップデート.
        case eSceneMyRoomPhase.UPDATE:
            PhaseUpdateMyRoom();
            break;

        case eSceneMyRoomPhase.EQUIP_FADE_OUT:
            PhaseEquipFadeOut();
            break;

        case eSceneMyRoomPhase.EQUIP_FADE_NOW:
            PhaseEquipFadeNow();
            break;

        case eSceneMyRoomPhase.EQUIP_FADE_IN:
            PhaseEquipFadeIn();
            break;
        }
    }

    /// <summary>
    /// 削除開始.
    /// </summary>
    protected override void _delete()
    {
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    private void PhaseInit()
    {
        // PhaseInit also runs again after the item-list reply or a finished download, so the
        // layout and WebView setup here repeat on each entry.
        m_ScrollItem.SetupLayout();

        // WebViewの初期化.
        InitWebView();

        // Returns the avatar files that still have to be fetched; null or empty means the local
        // data can be read straight away.
        string[] file_list = CAvatarManager.Instance.CheckLoadAvatarJson();

        if (file_list == null || file_list.Length == 0)
        {
            CAvatarManager.Instance.LoadItemJson();
            CAvatarManager.Instance.LoadEquipAvatarJson();
            CAvatarManager.Instance.LoadBadgeFlagFile();

            // アイテムの表示を更新する.
            UpdateEquip();

            // Read after UpdateEquip, so this is the closet's resting x once the buttons exist.
            m_StartClosetPosX = m_Closet.transform.localPosition.x;

            SetRoomName();

            m_Phase = eSceneMyRoomPhase.FADE_WAIT;
        }
        else
        {
            // Maps indices 0..n-1 to file names; for example two files give {0: first, 1: second}
            // under "item_key".
            Hashtable hash = new Hashtable();
            for (int i = 0; i < file_list.Length; i++)
                hash.Add(i, file_list[i]);

            Hashtable param = new Hashtable();
            param.Add("item_key", hash);

            // APIアイテム取得.
            CWebApiUserData.Instance.ApiCall(this, CWebApiUrl.eTYPE.GET_ITEM_LIST, param);
            // Complete decides the next phase from the GET_ITEM_LIST reply.
            m_Phase = eSceneMyRoomPhase.API_WAIT;
        }
    }

    /// <summary>
    /// フェード待ち.
    /// </summary>
    private void PhaseFadeWait()
    {
        if (CWebView.Instance.CheckOnLoad() == true)
        {
            // Frames only count once the page has loaded; with a frame rate of 30 and a wait time
            // of 0.5, 15 frames give exactly 0.5, which is not enough, so the 16th loaded frame
            // (0.533) starts the fade.
            float diffTime = (float)m_fade_wait_count / (float)CGlobalConfig.FrameRate;
            if (CGlobalConfig.WebViewSceneFadeWaitTime < diffTime)
            {
                m_Phase = eSceneMyRoomPhase.UPDATE;
                m_FadeAnimeObj.StartFadeInAnime(
                    CGlobalConfig.FadeTime,
                    m_csmanager.FadeHeaderType,
                    m_csmanager.FadeFooterType,
                    0.0f, 0.0f);
            }
            else
            {
                m_fade_wait_count++;
            }
        }
    }

    /// <summary>
    /// マイルーム画面のアップデート.
    /// </summary>
    private void PhaseUpdateMyRoom()
    {
        // A "closet_open" entry asks for a slide, and MoveStart chooses the direction from
        // m_bClosetOpen, so an open closet closes and a closed one opens.
        if (m_csmanager.getNextSceneData("closet_open") != null)
        {
            if (m_bClosetOpen)
                ClosetClose();

            MoveStart();

            // Brings the paged scroll back from the item list to the category page if it can go
            // back.
            if (m_Scroll.IsPagePrev())
                m_Scroll.PagePrev();
            
            // Both locks stay on until MoveEffect finishes the slide and clears them.
            CWebView.Instance.IsCommandLock = true;        // 遷移処理が終わるまでロック
            CCommonManager.Instance.SetActive(true, (int)CCommonManager.eLOCK_TYPE.COMMAND);    // ローディング

            // Clearing the entry makes the request act only once.
            m_csmanager.clearSceneData("closet_open");
        }

        // Pending WebView commands are only run while the scene is in UPDATE.
        if (CWebApiCommand.Instance.CommandActionCheckOn())
            CWebApiCommand.Instance.CommandAction();

        if (m_bMove == true)
        {
            var end = MoveEffect();

            // The first slide to finish sets up the three scroll views, and m_bCreateScrollArea
            // stops this from happening again.
            if (end == true && m_bCreateScrollArea == false)
            {
                m_Scroll.Setup();
                m_ScrollCategory.Setup();
                m_ScrollItem.SetupNoLayout();
                m_bCreateScrollArea = true;
            }
        }
    }

    /// <summary>
    /// 装備アイテムのフェードアウト開始.
    /// </summary>
    private void PhaseEquipFadeOut()
    {
        // While the WebView is hidden by the fade-out, the avatar page and the local equipment
        // data are reloaded and the buttons and marks are redrawn.
        bool is_end = m_FadeAnimeObj.IsFadeOuting();
        if (is_end == true)
        {
            CWebView.Instance.LoadURL(m_Url);
            CAvatarManager.Instance.LoadEquipAvatarJson();
            UpdateEquip();

            CCommonManager.Instance.UpdateBadge();
            // Uses the category from the reply, which matches the one whose items are currently
            // shown.
            SetItemMark(m_EquipCategory);

            m_Phase = eSceneMyRoomPhase.EQUIP_FADE_NOW;
        }
    }

    /// <summary>
    /// 装備アイテムの変更.
    /// </summary>
    private void PhaseEquipFadeNow()
    {
        // Waits until the reloaded avatar page reports loaded before fading back in.
        bool is_end = CWebView.Instance.CheckOnLoad();
        if (is_end == true)
        {
            // Share of the virtual width covered by the background; for example a 320-wide sprite
            // on a 640 virtual width gives 0.5, so setY is the same right-margin sum MoveStart
            // uses when opening.
            float backRate = (float)m_BG.width / (float)CScreen.VirtualWidth;

            float setY = backRate + m_AndroidWebViewOffset + m_WebviewOffset;
            m_FadeAnimeObj.StartFadeInAnime(
                    EQUIP_FADE_TIME,
                    m_WebViewRect.y, m_WebViewRect.h, setY, m_WebViewRect.x);
            m_Phase = eSceneMyRoomPhase.EQUIP_FADE_IN;
        }
    }

    /// <summary>
    /// 装備アイテムのフェードイン終了.
    /// </summary>
    private void PhaseEquipFadeIn()
    {
        // UPDATE only returns once the fade-in animation has finished, which keeps item taps
        // blocked until then.
        bool isEnd = m_FadeAnimeObj.IsFadeAnimeEnd();
        if (isEnd == true)
        {
            m_Phase = eSceneMyRoomPhase.UPDATE;
        }
    }

    /// <summary>
    /// WebViewの初期化.
    /// </summary>
    private void InitWebView()
    {
        // サイズL（立ち絵込み）表示 （ rev 1077 )
        // AUTO_LOGIN対応( rev 1084 )
        Hashtable cmd = new Hashtable();
        // SetCommonHash fills this table with common post data, and only its "pid" is copied into
        // the URL command.
        Hashtable param = new Hashtable();

        CWebApiPostData webApiPostData = new CWebApiPostData();
        webApiPostData.SetCommonHash(param);

        cmd.Add("size", "L");
        cmd.Add("pid", param["pid"]);

        // Kept in m_Url so PhaseEquipFadeOut can reload the same page.
        m_Url = CWebViewMakeURL.Instance.MakeURL("avatar_image", cmd);

        // 汎用GUIシーンの共通処理.
        string scene_name = m_csmanager.GetSceneName();
        // The margin rect is stored so later margin changes and equip fades can start from it.
        m_WebViewRect = CCommonManager.Instance.GetMarginRate(scene_name);
        m_WebViewRect.y += 0.001f;

        CWebView.Instance.Create(
            m_Url,
            m_WebViewRect.x, m_WebViewRect.y,
            m_WebViewRect.w, m_WebViewRect.h,
            true,
            cmd);
    }

    /// <summary>
    /// 装備リストの更新.
    /// </summary>
    private void UpdateEquip()
    {
        // The category index follows the order of the CButtonCloset children, so that order has to
        // match the category numbers CAvatarManager uses.
        int category = 0;
        foreach (CButtonCloset button in m_ScrollCategory.GetComponentsInChildren<CButtonCloset>())
        {
            string item_key = CAvatarManager.Instance.GetEquipAvatarKey(category);     // 指定した装備タイプのキーを取得.

            // A category with no equipped key, or with no equip info, shows the no-equip texture
            // and a null label.
            Texture texture = m_NonEquipTexture;
            string name = null;
            if (item_key != null)
            {
                var avatar = CAvatarManager.Instance.GetEquipInfo(category);

                if (avatar != null)
                {
                    string key_name = "item/" + item_key + "/item_image_s.png";
                    texture = CFileManager.LoadTexture(key_name, true);
                    name = avatar.m_name;

                    // noting texture end
                    if (texture == null)
                        Debug.LogError("noting texture " + key_name);
                }
            }

            // カテゴリ内に新着アイテムがある場合は、NEWアイコン表示.
            bool new_flg = false;
            // The category button shows NEW if any avatar in it has m_new_get, and the loop stops
            // at the first one found.
            foreach (CAvatar type_avatar in CAvatarManager.Instance.GetTypeAvatars(category))
            {
                new_flg |= type_avatar.m_new_get;
                if (new_flg)
                    break;
            }

            Transform new_obj = button.transform.FindChild("New");
            new_obj.gameObject.SetActive(new_flg);

            button.SetTexture(texture);
            button.SetLabel(name);
            category++;
        }

        int possessionCount = CAvatarManager.Instance.GetHaveAvatarCount();
        m_EquipInfo.SetEquip(CEquipInfo.eEQUIP_INFO.POSSESSION, possessionCount);

        int closetMax = CAvatarManager.Instance.m_max_closet;
        m_EquipInfo.SetEquip(CEquipInfo.eEQUIP_INFO.CLOSET_MAX, closetMax);

        // Makes sure enough item buttons exist for the largest category.
        CreateObject();
    }

    /// <summary>
    /// 指定したクローゼットのカテゴリタイプのアイテム一挙表示.
    /// </summary>
    /// <param name="_category"> クローゼットのカテゴリタイプ </param>
    public void LoadAvatarItems(CButtonCloset.eAVATER_CATEGORY _category)
    {
        CAvatar[] avator = CAvatarManager.Instance.GetTypeAvatars((int)_category);

        int closet_num = avator.Length;

        // An empty category only plays the cancel sound; the page and m_CurrentCategory stay as
        // they were.
        if (closet_num <= 0)
        {
            //ボタン音再生
            CSoundManager.PlayCommonSE(CSoundManager.CommonSeCancel);
            return;
        }

        // 必要なリソースを読み込んでいく.
        int count = 0;
        // Pooled item objects are reused: the first closet_num get avatar data in list order and
        // the rest are hidden.
        foreach (var _item in m_ScrollItem.GetList())
        {
            if (count < closet_num)
            {
                GameObject item = _item;

                // サムネイルを取得.
                Texture cloth_tex = CFileManager.LoadTexture("item/" + avator[count].m_key_name + "/item_image_s.png", true);
                Transform obj = item.transform.FindChild("Icon");
                obj.GetComponent<UITexture>().mainTexture = cloth_tex;
                item.gameObject.SetActive(true);
                // The object's name becomes the item key that SendAPI_EquipChange reads back when
                // the icon is tapped.
                item.name = avator[count].m_key_name;

                item.transform.parent = m_ScrollItem.gameObject.transform;
                item.transform.localPosition = m_ScrollItem.GetLayout(count);
                item.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                // 新着フラグが設定されている場合は、NEWアイコン表示.
                var target_cover = avator[count];
                // The NEW state here comes from GetNewFlag by key, not from the avatar's
                // m_new_get.
                bool new_flg = CAvatarManager.Instance.GetNewFlag(target_cover.m_key_name);

                Transform new_obj = item.transform.FindChild("New");
                new_obj.gameObject.SetActive(new_flg);

                // NEW表示された場合はフラグ削除リクエストを送る.
                if (new_flg == true)
                {
                    // NewフラグONの場合は、新着バッジ削除リストに登録する.
                    if (m_DeleteBadgeList.Contains(target_cover.m_key_name) == false)
                    {
                        // Queued for the batch badge removal, added only if not already in the
                        // list.
                        m_DeleteBadgeList.Add(target_cover.m_key_name);
                    }
                }

                Transform equip_obj = item.transform.FindChild("Equip");
                equip_obj.gameObject.SetActive(avator[count].m_equip);
            }
            else
            {
                _item.gameObject.SetActive(false);
            }
            count++;
        }

        // Resets the item scroll to its start and rebuilds the layout and scroll area for the new
        // number of active items.
        m_ScrollItem.SetScrollRate(0);
        m_ScrollItem.SetLayout();
        m_ScrollItem.CreateScrollArea();

        m_CurrentCategory = _category;

        // Moves from the category page to the item page.
        m_Scroll.PageNext();

        //ボタン音再生
        CSoundManager.PlayCommonSE(CSoundManager.CommonSeOK);
    }

    /// <summary>
    /// グレーのマークの表示.
    /// </summary>
    private void SetItemMark( int _category )
    {
        // アバターデータ.
        CAvatar[] avator = CAvatarManager.Instance.GetTypeAvatars(_category);

        // Only active items are counted, and count indexes the avatars, which relies on the active
        // items being the first ones filled in order by LoadAvatarItems.
        int count = 0;
        foreach ( var _item in m_ScrollItem.GetList() )
        {
            if (_item.activeSelf == false)
                continue;

            GameObject item = _item;

            // 新着フラグが設定されている場合は、NEWアイコン表示.
            bool new_flg = avator[count].m_new_get;

            Transform new_obj = item.transform.FindChild("New");
            new_obj.gameObject.SetActive(new_flg);

            Transform equip_obj = item.transform.FindChild("Equip");
            equip_obj.gameObject.SetActive(avator[count].m_equip);

            count++;
        }
    }

    /// <summary>
    /// 着せ替え・装備一覧リストボタンを押したときの処理.
    /// </summary>
    /// <param name="_obj">ボタンを押したオブジェクト.</param>
    public void ButtonChangeCloth(GameObject _obj)
    {
        // 表示の更新.
        bool activeFlag = _obj.gameObject.activeSelf;
        // The list view, the equip info and the category button follow _obj's active state, while
        // the category scroll and the change button take the opposite state.
        m_ScrollList.gameObject.SetActive(activeFlag);
        m_ScrollCategory.gameObject.SetActive(!activeFlag);
        m_ButtonChange.gameObject.SetActive(!activeFlag);
        m_EquipInfo.gameObject.SetActive(activeFlag);

        m_ButtonCategory.gameObject.SetActive(activeFlag);
    }

    /// <summary>
    /// クローゼットを閉じる.
    /// </summary>
    public void ClosetClose()
    {
        // アイテムの表示を更新する.
        UpdateEquip();
        // Refreshes the common badge count; the slide itself is started by MoveStart, not here.
        CCommonManager.Instance.UpdateBadge();

        //ボタン音再生
        CSoundManager.PlayCommonSE(CSoundManager.CommonSeCancel);
    }

    /// <summary>
    /// -APIコール- 新着フラグを消す.
    /// </summary>
    public void SendAPI_DeleteBadge()
    {
        Hashtable hash = new Hashtable();
        Hashtable param = new Hashtable();

        // With nothing queued, no request is sent and the phase stays as it is.
        if (m_DeleteBadgeList.Count == 0)
            return;

        // 一括で新着バッジを削除.
        int count = 0;
        // Keys go in as 0..n-1 in the order they were queued.
        foreach (var target in m_DeleteBadgeList)
        {
            param.Add(count, target);
            count++;
        }
        hash.Add("item_key", param);

        CWebApiUserData.Instance.ApiCall(this, CWebApiUrl.eTYPE.DELETE_AVATAR_BATCH, hash);

        // Input stays blocked until the DELETE_AVATAR_BATCH reply sets UPDATE again.
        m_Phase = eSceneMyRoomPhase.API_WAIT;
    }

    /// <summary>
    /// 移動開始.
    /// </summary>
    public void MoveStart()
    {
        // A slide already in progress is not restarted or reversed.
        if (m_bMove)
            return;

        m_bMove = true;
        // Progress starts again from 0. For example, with m_BG_Width 292 and CScreen.Width 584,
        // m_TargetXRate is 0.5 and the closet ends 0.5 × 584 = 292 left of m_StartClosetPosX.
        m_MoveRate = 0.0f;

        // スクリーンの全体のサイズの中でどのくらい移動するか、比率を求める.
        m_TargetXRate = (m_bClosetOpen == false ? (m_BG_Width / CScreen.Width) : 0.0f);

        //ベースのオフセット
        float webMarginRate = (m_bClosetOpen == false ? ((float)m_BG.width / (float)CScreen.VirtualWidth) : 0.0f);

        //開始位置のスクロール位置.
        m_StartScrollPos = m_Closet.transform.localPosition;

        //コンテンツエリアの設定.
        if (!m_bClosetOpen)
        {
            // クローゼットを開く状態に移行するときはWebViewを縮小する.
            float setY = webMarginRate + m_AndroidWebViewOffset + m_WebviewOffset;
            // Only opening narrows the WebView, and it does so at once; for example a background
            // rate of 0.5 with DisplayMarginSide 0 gives 0.5 + 0.001 + 0.001 = 0.502. Closing
            // restores the width at the end of the slide.
            SetWebViewArea(m_WebViewRect.x, m_WebViewRect.y, setY, m_WebViewRect.h);
        }
    }

    /// <summary>
    /// 移動演出.
    /// </summary>
    private bool MoveEffect()
    {
        bool end = false;

        // 秒速　（1/Time.deltaTime）を掛けることでフレームレートに関係なく秒速で処理.
        //スピードを計算.
        float end_sec = !m_bClosetOpen ? m_ClosetOpenSec : m_ClosetClosetSec;
        // Adds 1/duration per second; opening over 0.5 s at 60 fps adds about 0.033 a frame, so it
        // takes about 30 frames.
        m_MoveRate += (1.0f / end_sec) * Time.deltaTime;
        // The slide ends only once the rate goes past 1.0, at which point it is clamped to 1.0 so
        // the final position is exact.
        if (m_MoveRate > 1.0f)
        {
            m_MoveRate = 1.0f;
            end = true;
        }

        // When closing, the target is the stored resting x; when opening, it moves left by
        // m_TargetXRate × CScreen.Width.
        float targetPosX = m_StartClosetPosX;

        if (m_bClosetOpen == false)
        {
            // 閉じていたら開く位置へ移動.
            targetPosX = targetPosX - m_TargetXRate * CScreen.Width;
        }

        Vector3 moveValue = m_Closet.transform.localPosition;
        // Linear interpolation from the position where this slide started towards the target.
        moveValue.x = ((targetPosX - m_StartScrollPos.x) * m_MoveRate) + m_StartScrollPos.x;

        m_Closet.transform.localPosition = moveValue;

        // 移動終了.
        if (end)
        {
            m_bMove = false;
            // The open flag flips only when the slide ends, so during the slide it still describes
            // the starting state.
            m_bClosetOpen = !m_bClosetOpen;

            if (m_bClosetOpen)
            {
                // Opening shows the category scroll; closing widens the WebView again.
                m_ScrollCategory.SetActive(true);
            }
            else
            {
                // クローゼット画面を閉じた時はWebViewの領域を戻す.
                SetWebViewArea();
            }

            // 操作ロック解除
            CWebView.Instance.IsCommandLock = false;    // クローゼットの移動が終わったら、操作を元に戻す
            // Releases the locks that PhaseUpdateMyRoom set for this slide.
            CCommonManager.Instance.SetActive(false, (int)CCommonManager.eLOCK_TYPE.COMMAND);
        }
        return end;
    }

    /// <summary>
    /// WebView領域の変更.
    /// </summary>
    private void SetWebViewArea()
    {
        // After a close, MoveStart has set m_TargetXRate to 0, so this restores the stored width.
        SetWebViewArea(m_WebViewRect.x, m_WebViewRect.y, m_WebViewRect.w + m_TargetXRate, m_WebViewRect.h);
    }

    private void SetWebViewArea(float _x, float _y, float _w, float _h)
    {
        CWebView.Instance.SetMargins(_x, _y, _w, _h);
    }

    /// <summary>
    /// クローゼットアイテムのボタンのオブジェクトを生成する.
    /// </summary>
    private void CreateObject()
    {
        // count ends as the item count of the largest avatar type.
        int count = 0;
        int rootMax = CAvatarManager.Instance.AVATAR_TYPE_NAME.Length;
        for (int k = 0; k < rootMax; k++)
        {
            CAvatar[] avator = CAvatarManager.Instance.GetTypeAvatars(k);
            if (count < avator.Length)
            {
                count = avator.Length;
            }
        }

        // Only the shortfall is created, so repeated calls do not add duplicates; for example a
        // largest type of 12 with 8 existing children creates 4.
        int limit = m_ScrollItem.transform.childCount;

        for (int i = limit; i < count; i++)
        {
            // オブジェクト生成.
            GameObject item = Instantiate(Resources.Load("prefab/AvatarItem")) as GameObject;
            item.transform.parent = m_ScrollItem.transform;
            item.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            // イベント登録.
            UIButton button = item.transform.FindChild("Icon").GetComponent<UIButton>();
            button.onClick = new List<EventDelegate>();
            // Each icon click calls SendAPI_EquipChange by name, passing the item object as its
            // argument.
            EventDelegate eventDelegate = new EventDelegate(this, "SendAPI_EquipChange");
            eventDelegate.parameters[0].obj = item;
            button.onClick.Add(eventDelegate);
        }
    }

    /// <summary>
    /// 部屋名の設定.
    /// </summary>
    private void SetRoomName()
    {
        // プレイヤーネームの情報を取得し、部屋名の設定.（ rev 1790 ）
        string file = CFileManager.LoadObject("player.name/header.json", true);

        // If the file is missing the header is left unchanged; if the JSON cannot be parsed, a
        // warning is logged.
        if (file != null)
        {
            Hashtable hash = CJsonmap.getData(file);

            if (hash == null)
            {
                Debug.LogWarning("noting json data " + file);
                return;
            }

            // The room name is second_name and first_name joined by a space.
            string room_name = hash["second_name"] + " " + hash["first_name"];

            // コメント内容に応じた”yourdiary”部分を”room_name+の部屋”にする.( rev 1174 )
            CCommonManager.Instance.SetHeaderString(null, room_name + "の部屋");
        }
    }

    /// <summary>
    /// 装備できるアイテムを変更.
    /// </summary>
    public void SendAPI_EquipChange(GameObject _obj)
    {
        // API送信できないなら終了.
        if (!IsButtonEnable())
        {
            // Taps are ignored outside UPDATE, which covers fades, slides counted as UPDATE aside,
            // and pending API calls.
            return;
        }

        // The object name is the item key set in LoadAvatarItems.
        string item_key = _obj.name;

        // May replace item_key with an empty string, which asks for the item to be taken off.
        if (IsEquipEnable((int)m_CurrentCategory, ref item_key))
        {
            Hashtable hash = new Hashtable();
            hash.Add("equip_index", (int)m_CurrentCategory);
            hash.Add("item_key", item_key);
            CWebApiUserData.Instance.ApiCall(this, CWebApiUrl.eTYPE.EQUIP_AVATOR_ITEM, hash);

            //ボタン音再生
            CSoundManager.PlayCommonSE(CSoundManager.CommonSeOK);

            // 色を戻しておく.
            m_FadeAnimeObj.SetColor(1.0f, 1.0f, 1.0f);
            // Fades out the same area that PhaseEquipFadeNow later fades back in.
            float backRate = (float)m_BG.width / (float)CScreen.VirtualWidth;

            float setY = backRate + m_AndroidWebViewOffset + m_WebviewOffset;
            m_FadeAnimeObj.StartFadeOutAnime(
                    EQUIP_FADE_TIME,
                    m_WebViewRect.y, m_WebViewRect.h, setY, m_WebViewRect.x);
            // Complete moves on to EQUIP_FADE_OUT on success, or fades back in and returns to
            // UPDATE on error.
            m_Phase = eSceneMyRoomPhase.API_WAIT;
        }
    }

    /// <summary>
    /// 装備できるかどうか.
    /// </summary>
    private bool IsEquipEnable(int _category, ref string _item_key)
    {
        // Only a tap on the item already equipped changes anything; any other key is returned as
        // it is with true.
        CAvatar avatar = CAvatarManager.Instance.GetEquipInfo(_category);

        // 装備中のアイテムと同じ場合は、外せるかどうかを確認する
        if (avatar != null && avatar.m_key_name == _item_key)
        {
            foreach (var type in m_NotRemoveEquipArray)
            {
                // 外す事が出来ないカテゴリだったら何もしない.
                if (avatar.m_avatar_type == (int)type)
                {
                    // The equipped item in a non-removable category stays on, and no request is
                    // sent.
                    return false;
                }
            }
            // 装備解除.
            _item_key = string.Empty;
        }

        return true;
    }

    /// <summary>
    /// ボタンを押せるかどうか.
    /// </summary>
    /// <returns>ボタンを押せる場合はtrue、押せない場合はfalse.</returns>
    private bool IsButtonEnable()
    {
        if (m_Phase != eSceneMyRoomPhase.UPDATE)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// API通信完了.
    /// </summary>
    /// <param name="_error_code">エラーコード.</param>
    /// <param name="_send_data">送った情報.</param>
    /// <param name="_download_flag">ダウンロードがあるかどうか.</param>
    public void Complete(int _error_code, CWebApi.CSendData _send_data, bool _download_flag)
    {
        // The error is only logged here, and each case below decides how to continue.
        if (_error_code != 0)
        {
            Debug.LogWarning("MyPage Error " + _error_code);
        }

        switch (_send_data.m_type)
        {
        case CWebApiUrl.eTYPE.CHECK_REVISION:
            // When a download is needed the same scene is loaded again through a fade; otherwise
            // initialisation runs again.
            if (_download_flag == true)
            {
                string scene_name = m_csmanager.GetSceneName();
                m_csmanager.NextSceneFadeAnime(scene_name, 0.17f);
            }
            else
            {
                m_Phase = eSceneMyRoomPhase.INIT;
            }
            break;

        // アイテム一覧リストを取得.
        case CWebApiUrl.eTYPE.GET_ITEM_LIST:
            // After the reply, INIT calls CheckLoadAvatarJson again, directly or after the
            // download finishes.
            if (_download_flag == true)
            {
                DownloadStart();
                m_Phase = eSceneMyRoomPhase.DONWLOAD_WAIT;
            }
            else
            {
                m_Phase = eSceneMyRoomPhase.INIT;
            }
            break;

        // アバタアイテムの装備更新.
        case CWebApiUrl.eTYPE.EQUIP_AVATOR_ITEM:

            // On failure the fade-out is reversed and input is allowed again without reloading
            // anything.
            if (_error_code != 0)
            {
                // 元の色に戻しておく.
                m_FadeAnimeObj.StartFadeInAnime(
                        EQUIP_FADE_TIME,
                        m_csmanager.FadeHeaderType,
                        m_csmanager.FadeFooterType,
                        0.0f, 0.0f);

                m_Phase = eSceneMyRoomPhase.UPDATE;
            }
            else
            {
                // Reads the category back from the sent request, defaulting to 0 if it is missing.
                m_EquipCategory = _send_data.m_hash.Contains("equip_index") == true ?
                    (int)_send_data.m_hash["equip_index"] : 0;
                m_Phase = eSceneMyRoomPhase.EQUIP_FADE_OUT;
            }
            break;

        case CWebApiUrl.eTYPE.DELETE_AVATAR_BATCH:
            
            // 新着バッジを削除した時だけ、ファイルの保存を行う.
            if (_error_code == 0)
            {
                // On failure the keys stay queued so a later call sends them again, and the phase
                // returns to UPDATE either way.
                m_DeleteBadgeList.Clear();
                CAvatarManager.Instance.SaveBadgeFlagFile();
            }

            m_Phase = eSceneMyRoomPhase.UPDATE;
            break;
        }
    }

    /// <summary>
    /// 初期化時のオフセットを設定.
    /// </summary>
    private void SetAndroidOffset()
    {
        // For example, DisplayMarginSide 0.1 gives 0.1 × 0.18 + 0.001 = 0.019.
        m_AndroidWebViewOffset = CGlobalConfig.DisplayMarginSide * 0.18f + 0.001f;
    }

    /// <summary>
    /// ダウンロード開始.
    /// </summary>
    private void DownloadStart()
    {
        // Registers this scene for download callbacks and keeps the screen awake until finish or
        // failure.
        CDownloadManager.Instance.setDownloadDelegate = this;
        CScreen.SetNeverSleep();

        // If the download cannot start, the temporary list and the manager are cleared, sleep is
        // allowed again and INIT runs.
        bool ret = CDownloadManager.Instance.StartTmpDownload();
        if (ret == false)
        {
            CDownloadManager.Instance.DeleteTmpList();
            CDownloadManager.Instance.clear();
            CScreen.EndNeverSleep();
            m_Phase = eSceneMyRoomPhase.INIT;
            return;
        }

        // The wait animation runs until finish ends it.
        CWaitAnime.waitStart();
    }

    //---- CDownloadDelegate ----.
    public void Advance(float _ans)
    {
    }

    //---- CDownloadDelegate ----.
    public void Complete(CDownloadPack w)
    {
    }

    //---- CDownloadDelegate ----.
    public void finish(int code)
    {
        // Clean-up happens whatever the code is, and INIT then checks again for files still
        // missing.
        CDownloadManager.Instance.DeleteTmpList();
        CDownloadManager.Instance.clear();
        CScreen.EndNeverSleep();
        CWaitAnime.waitEnd();

        m_Phase = eSceneMyRoomPhase.INIT;

        return;
    }
}
