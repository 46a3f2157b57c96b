/*
 * Runs the title screen as a per-frame state machine: _Start loads the title sounds and starts the
 * fade-in, _Update dispatches on m_UpdateState, and releasing the first touch chooses between
 * restoring player data from the server and checking add-on purchases. The restore path chains
 * RESTORE_ALL_DATA and INIT_GAME through Complete and then reloads this Title scene. The purchase
 * path goes PRODUCT_ID_GET, ADDON_CHECK, ADDON_END_CHECK and then picks the next scene from the
 * saved play-status file. m_UpdateState is written by the frame loop, by the web API callback
 * Complete and by the popup callback, so each of them can move the flow forward.
 */
using System.Collections;
using UnityEngine;

public class CSceneTitle : CSceneBase, CWebApiUserDataDelegate
{
	/// <summary>
	/// States of the title flow; GET_UUID_WAIT is 0, so it is also the value m_UpdateState holds
	/// before anything assigns it, and its case in _Update does nothing.
	/// </summary>
	enum eSCENETITLE_UPDATE_STATE
	{
		//------------------------------------------------------
		// UUID取得完了待ち
		//------------------------------------------------------
		GET_UUID_WAIT = 0,

		//------------------------------------------------------
		// フェードイン待ち
		//------------------------------------------------------
		FADE_WAIT,

		//------------------------------------------------------
		// どこかが押されたかチェック
		//------------------------------------------------------
		TOUCH_CHECK,

		//------------------------------------------------------
		// PlayerDataが無い時の処理
		//------------------------------------------------------
		NOT_PLAYER_DATA,
		//------------------------------------------------------
		// アドオンチェック中
		//------------------------------------------------------
		ADDON_CHECK,

		//------------------------------------------------------
		// アドオンプロダクトIDリスト取得中
		//------------------------------------------------------
		PRODUCT_ID_GET,

		//------------------------------------------------------
		// アドオンチェック完了取得待ち
		//------------------------------------------------------
		ADDON_END_CHECK,
		//------------------------------------------------------
		// シーン移行中
		//------------------------------------------------------
		CHANGE_SCENE,

		//------------------------------------------------------
		// 復元制御API呼出し
		//------------------------------------------------------
		APICALL_RESTORE_ALL_DATA_WAIT,

		//------------------------------------------------------
		// 復元制御API呼出し
		//------------------------------------------------------
		APICALL_INIT_GAME,
		/// <summary>
		/// Entered right after the INIT_GAME request is sent, so the request goes out only once;
		/// only Complete moves on from here.
		/// </summary>
		APICALL_INIT_GAME_WAIT,

        // Androidの例外メッセージ対策
        REINIT_POPUP_WAIT,

        // シナリオ再生API呼出し
        APICALL_PLAY_SCENARIO,

        // 進行状態API呼出し
        APICALL_PLAY_ADV,
	};

	const float SOUND_FADE_TIME = 500.0f;

	const int ADDON_CHECK_WAIT_TIME = 60;

	//------------------------------------------------
	[SerializeField] int	TITLE_BGM_NO;	//BGM番号
	[SerializeField] int	TITLE_START_SE_NO;	//SE番号
	[SerializeField] int[]	TITLE_VOICE_ID_LIST = new int[0];	//ボイスID

	int m_AddonCheckTimer;
	bool m_InitCheckflag;
	int m_TitleVoiceID;

	CSceneTitle.eSCENETITLE_UPDATE_STATE m_UpdateState;

	/// <summary>
	/// Bit flags tested against progress_status in CheckPlayserStatus; they combine, e.g. 0x19 has
	/// all three set.
	/// </summary>
	const int PROGRESS_STATUS_INIT_NAME = 0x00000001;     //初期プレイヤー名登録が終了したことを示すフラグ
	const int PROGRESS_STATUS_PROLOGUE_END = 0x00000008;       //チュートリアルが終了した状態
	const int PROGRESS_STATUS_PROLOGUE_B1 = 0x00000010;       //B1処理中(B0→終了の状態が一回でも挟まるとこれが立つ)

	protected override void _Start()
	{
		CDownloadList.ResourceRevisionDataLoad();	// 設定ファイルリソース情報読み込み

		CFilterManager.Instance.LoadAll(false);

		if( m_csmanager.getNextSceneData( "TAB_DISP_OFF" ) != null )
		{
			m_csmanager.clearSceneData( "TAB_DISP_OFF" );
		}

		// m_InitCheckflag makes the one-time purchase query in CheckOldBuy run at most once per
		// scene instance.
		m_InitCheckflag = false;
		m_AddonCheckTimer = ADDON_CHECK_WAIT_TIME;

		// When sound setup fails or the title BGM or SE is not yet loaded, the state stays at
		// GET_UUID_WAIT and no fade is started; within this class only OnUUIDReceived then moves
		// it on to FADE_WAIT.
		if( SoundInit() == true )
		{
			//------------------------------------------
			// サウンドの読み込みが終わっているなら
			//------------------------------------------
			if( CSoundManager.LoadCheckCommonBGM( this.TITLE_BGM_NO ) == true &&
				CSoundManager.LoadCheckCommonSE( this.TITLE_START_SE_NO ) == true )
			{
				// A title BGM that is already playing is left running instead of being restarted.
				if (CSoundManager.IsPlayCommonBGM(this.TITLE_BGM_NO) == false) {
					CSoundManager.PlayCommonBGM (this.TITLE_BGM_NO);
				}

				m_UpdateState	= eSCENETITLE_UPDATE_STATE.FADE_WAIT;
				m_FadeAnimeObj.StartFadeInAnime( CGlobalConfig.FadeTime );

				// 初回起動チェック
				if( CSaveLoadManager.LoadInt( "mainrevision", false ) == CSaveLoadManager.GetErrorCode() )
				{
					// LoadInt returning the error code means no "mainrevision" value has been
					// saved, which is treated as a first launch; OnUUIDReceived writes the same
					// two values.
					CSaveLoadManager.Save( "update_count", 0 );
					CSaveLoadManager.Save( "restore", 1 );
				}
			}
		}
	}

	/// <summary>
	/// Requests loading of the title BGM and start SE, and returns true only when a GameObject
	/// named SoundManagerObject exists; it does not wait for the loads, which _Start checks
	/// separately.
	/// </summary>
	bool SoundInit()
	{
		bool retval = false;
		
		GameObject	soundmanager;
		soundmanager = GameObject.Find( "SoundManagerObject" );
		
		//------------------------------------------
		// サウンド初期化
		//------------------------------------------
		if( soundmanager != null )
		{
			CSoundManager.LoadCommonBGM(this.TITLE_BGM_NO);
			CSoundManager.LoadCommonSE(this.TITLE_START_SE_NO);
			
			retval = true;
		}

		return retval;
	}

	protected override void _Update()
	{
		// Only FADE_WAIT, TOUCH_CHECK, NOT_PLAYER_DATA, PRODUCT_ID_GET, ADDON_CHECK,
		// ADDON_END_CHECK and APICALL_INIT_GAME do work; every other state does nothing here and
		// relies on Complete or the popup callback to change m_UpdateState.
		switch (m_UpdateState) {
		case eSCENETITLE_UPDATE_STATE.GET_UUID_WAIT:
			break;
		//------------------------------------------------------
		// フェードイン待ち
		//------------------------------------------------------
		case eSCENETITLE_UPDATE_STATE.FADE_WAIT:

			if (this.m_FadeAnimeObj.IsFadeAnimeEnd() == true) {
				m_UpdateState = eSCENETITLE_UPDATE_STATE.TOUCH_CHECK;
			}

			break;
		//------------------------------------------------------
		// どこかが押されたかチェック
		//------------------------------------------------------
		case eSCENETITLE_UPDATE_STATE.TOUCH_CHECK:
			TouchCheck();
			break;
		//------------------------------------------------------
		// リストア処理中
		//------------------------------------------------------
		case eSCENETITLE_UPDATE_STATE.NOT_PLAYER_DATA:


			NotPlayerData();

			break;

		//------------------------------------------------------
		// アドオンプロダクトIDリスト取得中
		//------------------------------------------------------
		case eSCENETITLE_UPDATE_STATE.PRODUCT_ID_GET:

			// Polled every frame until getServerProductIDList returns true.
			if ( CAddOnCheck.Instance.getServerProductIDList() ) {
				m_UpdateState = eSCENETITLE_UPDATE_STATE.ADDON_CHECK;
			}

			break;
			
		//------------------------------------------------------
		// アドオンチェック中
		//------------------------------------------------------
		case eSCENETITLE_UPDATE_STATE.ADDON_CHECK:

			CheckOldBuy ();

			break;
		//------------------------------------------------------
		// アドオンチェック完了
		//------------------------------------------------------
		case eSCENETITLE_UPDATE_STATE.ADDON_END_CHECK:
			AddOnEndCheck();

			break;
		//------------------------------------------------------
		// シーン移行中
		//------------------------------------------------------
		case eSCENETITLE_UPDATE_STATE.CHANGE_SCENE:
			break;

		//------------------------------------------------------
		// リストア処理中
		//------------------------------------------------------
		case eSCENETITLE_UPDATE_STATE.APICALL_RESTORE_ALL_DATA_WAIT:
			break;

		//------------------------------------------------------
		// アクティベート処理
		//------------------------------------------------------
		case eSCENETITLE_UPDATE_STATE.APICALL_INIT_GAME:

			// Reached only after Complete has seen RESTORE_ALL_DATA succeed; switching to the wait
			// state at once keeps the request from being sent again on the next frame.
			CWebApiUserData.Instance.ApiCall( this, CWebApiUrl.eTYPE.INIT_GAME );
			this.m_UpdateState	= eSCENETITLE_UPDATE_STATE.APICALL_INIT_GAME_WAIT;
			break;

		//------------------------------------------------------
		// アクティベート処理
		//------------------------------------------------------
		case eSCENETITLE_UPDATE_STATE.APICALL_INIT_GAME_WAIT:
			break;
		default:
			break;
		}		
	}

	/// <summary>
	/// Starts the full data restore when there is no local play-status file; Complete moves on to
	/// APICALL_INIT_GAME on success, while a failure leaves the state at
	/// APICALL_RESTORE_ALL_DATA_WAIT.
	/// </summary>
	void NotPlayerData()
	{
		CWebApiUserData.Instance.ApiCall( this, CWebApiUrl.eTYPE.RESTORE_ALL_DATA );
		this.m_UpdateState	= eSCENETITLE_UPDATE_STATE.APICALL_RESTORE_ALL_DATA_WAIT;
	}

	void TouchCheck()
	{
		// Only the first touch is examined and only its release counts, so holding a finger down
		// does nothing; this method reads no mouse or key input.
		if( Input.touchCount > 0 )
		{
			TouchPhase phase=	Input.GetTouch(0).phase;
			
			// 指を離す瞬間を検出
			if( phase == TouchPhase.Ended )
			{
				CSoundManager.PlayCommonSE( TITLE_START_SE_NO );
				
				// プレイヤーステータスを取得できるかチェック
				if(	IsGetPlayserStatus() == true ) {
					// 購入完了からの遷移
					CAddOn.Instance.setBuyEndFlg( true );
					// With the buy-end flag set, CheckOldBuy takes its one-time query branch
					// instead of going straight to ADDON_END_CHECK.
					m_UpdateState = eSCENETITLE_UPDATE_STATE.PRODUCT_ID_GET;
				}
				else {
					NotPlayerData();
				}
			}
		}
	}

	void AddOnEndCheck()
	{

		// Polled each frame; the scene changes only once both the buy-end and the buy-popup flags
		// of CAddOn are false.
		if( !CAddOn.Instance.m_buyendflg && !CAddOn.Instance.m_buypopupflg ) {
			ChangeScene();
		}	
	}

	void ChangeScene()
	{
        // Needs a scene object named StartTexture that carries CStartTextureAnime; its alpha is
        // reset to fully opaque before the next scene is chosen.
        GameObject obj = GameObject.Find("StartTexture");
        obj.GetComponent<CStartTextureAnime>().AnimeReset();

		// プレイヤーステータスチェック
		CheckPlayserStatus();
	}

	/// <summary>
	/// プレイヤー進行状態によってシーンを決定
	/// </summary>
	void CheckPlayserStatus()
	{
		// 進行状態確認
		string fileName = "player.play_status/header.json";
		// Reads the same play-status header whose presence IsGetPlayserStatus checked;
		// player_status and progress_status are cast straight to int.
		string jsonStr = CFileManager.LoadObject( fileName, true );
		Hashtable playerStatusHash = CJsonmap.getData( jsonStr );

		int player_status = (int)playerStatusHash["player_status"];
		int progress_status = (int)playerStatusHash["progress_status"];

		Debug.Log ("player_status: " + player_status);
		Debug.Log ("progress_status: " + progress_status);


		// player_status 1 takes priority over every progress flag. After that, PROLOGUE_END is
		// tested before INIT_NAME: 0x09 goes to MyPage, 0x11 to TutorialWebViewRoom, 0x01 requests
		// prologue scenario B, and 0 requests scenario A.
		if( player_status == 1 )
		{
			// プレイヤーデータ引き継ぎ進行中
			m_csmanager.NextSceneFadeAnime( "LocalTakeOver", 0.17f );


		}
		else if( ( progress_status & PROGRESS_STATUS_PROLOGUE_END ) != 0 )
		{
			// イントロ完了等しているなら
			Debug.Log ("to mypage: " + progress_status);
			m_csmanager.NextSceneFadeAnime( "MyPage", 0.17f );
		}
		else if( (progress_status & PROGRESS_STATUS_INIT_NAME) != 0 )
		{
			// 名前登録後
			if( ( progress_status & PROGRESS_STATUS_PROLOGUE_B1 ) != 0 )
			{
				// 序章ABパターンのシナリオBを再生中なら
				m_csmanager.NextSceneFadeAnime( "TutorialWebViewRoom", 0.2f, false, true );
			}
			else
			{
				// イントロ再生
				CAdventureSaveLoadManager.DeleteAllSaveData();
				
				Hashtable send_data = new Hashtable();
				send_data.Add( CWebApiUserData.APIKEY_NAME_TARGET_KEY, "prologescenario.B." + CGlobalConfig.GameKey );
				
				// The scenario paths only send PLAY_SCENARIO here; Complete changes no state for
				// that request, so this method starts no scene change on these paths.
				CWebApiUserData.Instance.ApiCall( this, CWebApiUrl.eTYPE.PLAY_SCENARIO, send_data );
			}
		}
		else
		{
			// イントロ再生
			CAdventureSaveLoadManager.DeleteAllSaveData();
			
			Hashtable send_data = new Hashtable();
			send_data.Add( CWebApiUserData.APIKEY_NAME_TARGET_KEY, "prologescenario.A." + CGlobalConfig.GameKey );
			
			CWebApiUserData.Instance.ApiCall( this, CWebApiUrl.eTYPE.PLAY_SCENARIO, send_data );
		}
		// Set on every path so that ADDON_END_CHECK stops calling ChangeScene, which makes this
		// method run only once.
		this.m_UpdateState	= eSCENETITLE_UPDATE_STATE.CHANGE_SCENE;
	}

	/// <summary>
	/// プレイヤーステータスを取得できるかチェック
	/// </summary>
	bool IsGetPlayserStatus()
	{
		// 進行状態確認
		string fileName = "player.play_status/header.json";
		// A null result means no saved play status, which sends the touch to the restore path.
		string jsonStr = CFileManager.LoadObject( fileName, false );

		if( jsonStr == null ) {
			return false;
		}
		return true;
	}


	//========================================
	// 過去の商品情報取得
	//========================================
	void CheckOldBuy()
	{

		// Runs every frame while in ADDON_CHECK. A cleared buy-end flag ends the check: the
		// timeout watch is stopped and ADDON_END_CHECK takes over.
		if( !CAddOn.Instance.m_buyendflg ) {
			CAddOnCheck.Instance.callTimeOutStop();
			m_UpdateState = eSCENETITLE_UPDATE_STATE.ADDON_END_CHECK;

		}
		else if( !m_InitCheckflag &&
		   	GoogleIAB.areSubscriptionsSupported() &&
		   	GoogleIABEventListener.Instance.m_iabsupport == GoogleIABEventListener.IAB_SPSTATE.OK ) {

			// Setting the flag first keeps the query below from repeating on later frames while
			// the buy-end flag stays set.
			m_InitCheckflag = true;

			CAddOnCheck.Instance.callTimeOutCheck();

			CAddOnCheck.Instance.resetPopupCount();

			int factor = ReceiptSyori.ReceiptManager.Instance.getFactor();

			int billAddOnData = CSaveLoadManager.LoadInt( "buyaddon", false );
			bool retSts = false;

			CAddOn.Instance.setBuyEndFlg( true );

			// When the receipt manager's factor is positive, the store inventory is queried and
			// the saved buyaddon value is checked against stored receipt data; otherwise dataCheck
			// runs with 1 and no receipt.
			if ( factor > 0 ) {

				GoogleIAB.queryInventory( CAddOn.Instance.getProductIDList() );

				retSts = CAddOnCheck.Instance.dataCheck( billAddOnData, ReceiptSyori.ReceiptManager.Instance.getData( 1, "android_receipt" ) );
			}
			else {

				retSts = CAddOnCheck.Instance.dataCheck( 1, null );
			}
		}
		else if( !GoogleIAB.areSubscriptionsSupported()) {

			// When subscriptions are unsupported and the billing state is RETRY or READY, a popup
			// is shown and the state moves to REINIT_POPUP_WAIT, which _Update ignores, until the
			// popup's button handler returns to ADDON_CHECK. In every other case nothing happens
			// here and the checks repeat on the next frame.
			if( GoogleIABEventListener.Instance.m_iabsupport == GoogleIABEventListener.IAB_SPSTATE.RETRY ||
				GoogleIABEventListener.Instance.m_iabsupport == GoogleIABEventListener.IAB_SPSTATE.READY ) {

				// ポップアップが開くまで処理を止める
				this.m_UpdateState	= eSCENETITLE_UPDATE_STATE.REINIT_POPUP_WAIT;


				// ポップアップ表示
				CPopup tmpCP = new GameObject().AddComponent<CPopup>();
				tmpCP.PopupID = 1;
				tmpCP.OnButtonPressed  = OnPopupNoareSubscriptionsSupported;
				tmpCP.CreatePopup(CPopup.eWINDOW_TYPE.NORMAL, CPopup.eTITLE_TYPE.confirm, 615, "GooglePlayにアクセスできません。\n端末の[設定]⇒[アカウント]よりGoogleアカウントを登録ください。", CPopup.eBUTTON_TYPE.OK, CPopup.eBUTTON_TYPE.none);
			}
		}
	}

	//========================================
	// 汎用API処理結果
	//========================================
	public void Complete( int _error_code, CWebApi.CSendData _send_data, bool _download_flag )
	{
		// Receives the result of every web API call this scene makes. On success, RESTORE_ALL_DATA
		// leads to INIT_GAME, INIT_GAME reloads the Title scene, PLAY_SCENARIO changes nothing,
		// and any pending CWebApiCommand command is then run. Errors change nothing, so the state
		// stays in its wait state.
		if( _error_code == 0 )
		{
			switch( _send_data.m_type )
			{
			case CWebApiUrl.eTYPE.RESTORE_ALL_DATA:
				this.m_UpdateState	= eSCENETITLE_UPDATE_STATE.APICALL_INIT_GAME;
				break;
				
			case CWebApiUrl.eTYPE.INIT_GAME:

				this.m_UpdateState	= eSCENETITLE_UPDATE_STATE.CHANGE_SCENE;
				// リストアした状態でのシーン移行なのでビスを飛ばす
				m_csmanager.NextSceneFadeAnime( "Title", CGlobalConfig.FadeTime );
				break;

			case CWebApiUrl.eTYPE.PLAY_SCENARIO:
				break;
			}

			if( CWebApiCommand.Instance.CommandActionCheck() != CURLScheme.eCOMMAND_TYPE.no )
			{
				CWebApiCommand.Instance.CommandAction();
			}			
		}
		else
		{
			switch( _send_data.m_type )
			{
			case CWebApiUrl.eTYPE.INIT_GAME:
				break;
				
			case CWebApiUrl.eTYPE.RESTORE_ALL_DATA:
				break;

			case CWebApiUrl.eTYPE.PLAY_SCENARIO:
				break;
			}
		}
	}

	// Androidの例外メッセージ対策やダウンロード失敗時はAndroidからの呼び出しになるため別で定義
	//========================================
	// ポップアップ結果(androidの例外メッセージ対策)
	//========================================
	void OnPopupNoareSubscriptionsSupported( CPopup popup, int index )
	{
		// Removes the popup object, re-initialises CAddOn and returns to ADDON_CHECK so that
		// CheckOldBuy tries again; m_InitCheckflag is not reset.
		Destroy( popup.gameObject );

		CAddOn.Instance.ReInit();

		this.m_UpdateState	= eSCENETITLE_UPDATE_STATE.ADDON_CHECK;
	}

	/// <summary>
	/// Moves to FADE_WAIT and stores the received UUID along with the same first-launch values that
	/// _Start writes; it starts no fade itself, and FADE_WAIT only waits for IsFadeAnimeEnd.
	/// </summary>
	void OnUUIDReceived( string uuid ) {

		m_UpdateState = eSCENETITLE_UPDATE_STATE.FADE_WAIT;

		CSaveLoadManager.Save( "update_count", 0 );
		CSaveLoadManager.Save( "restore", 1 );
		CSaveLoadManager.Save( "uuid", uuid );
	}
}
