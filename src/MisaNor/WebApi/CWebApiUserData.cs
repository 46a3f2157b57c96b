/*
 * Sends game API requests by type and handles their responses, from error handling to local saves
 * and callbacks. ApiCall turns a request type and a key/value table into a CWebApi call.
 * ApiAnsCall parses the reply, sends positive error codes to ErrorCode, and queues any URLs in the
 * result with CDownloadManager. When downloads are queued, ApiAnsCallExe is put off through the
 * Update-driven m_update_url_step machine until finish() reports the batch outcome. ApiAnsCallExe
 * then saves ids, objects, result fields, commands, server time and update_count, and reports back
 * through the CWebApiUserDataMove component with code 0 or 9999999.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The singleton instance is created through Instance. It also acts as the download manager's
/// delegate so that finish() can resume the deferred response.
/// </summary>
public class CWebApiUserData : MonoBehaviour, CDownloadDelegate
{
	/// <summary>
	/// Rebuilt from scratch by each ErrorCode call with the failed request's table, URL, type and
	/// retry count.
	/// </summary>
	private string m_debug_text = string.Empty;

	//リトライ回数
	private int m_retry_count = 0;
	/// <summary>
	/// Parsed reply of the most recent ApiAnsCall. ApiAnsCallExe and step 5 of Mode read this field
	/// rather than a parameter, so they work on whatever reply was parsed last.
	/// </summary>
	private Hashtable m_jsonData;
	/// <summary>
	/// Reset to 0 for each reply and set from its error_code. ApiAnsCallExe checks it for
	/// OBJECT_UPDATE after the normal processing.
	/// </summary>
	private int m_jsonErrorCode;
	/// <summary>
	/// Maps an item group name (AVATAR, PRESENT, EVENT, USABLE) to that group's item Hashtable,
	/// loaded once from player.item/&lt;group&gt;.json and kept across replies until
	/// ClearItemDataTable.
	/// </summary>
	private Hashtable m_objyect_item_table = new Hashtable();
	/// <summary>
	/// Deferred-response state: 0 idle, 1 set by ApiAnsCall when downloads were queued, 2 waiting
	/// for finish(), 3 downloads succeeded, 4 done, 5 downloads failed and are re-queued.
	/// </summary>
	private int m_update_url_step;
	//リトライ用パラメータ退避用
	private CWebApi.CSendData m_sWork;
	/// <summary>
	/// Failed request kept for the retry popups, with its own shallow copy of the parameter table.
	/// </summary>
	private CWebApi.CSendData m_work_retry;

	/// <summary>
	/// -999999999 means no override. Any other value replaces the error_code of the next reply that
	/// contains one, and is then reset.
	/// </summary>
	private static int m_error_sp = -999999999;

	/// <summary>
	/// Error messages keyed by error code as a string; each entry has a "mess" text used by
	/// CreatePopup.
	/// </summary>
	public static Hashtable m_error_json;

	//デバック用pid入れ替え用
	public static int test_vmail_id;

	/// <summary>
	/// Key names that ApiCall reads from the caller's table; each request type needs the keys its
	/// case reads.
	/// </summary>
	public static readonly string	APIKEY_NAME_ALBUM_STILL_KEY			= "album_still_key";
	public static readonly string	APIKEY_NAME_ALBUM_VOICE_KEY			= "album_voice_key";
	public static readonly string	APIKEY_NAME_CHARACTER_KEY			= "character_key";
	public static readonly string	APIKEY_NAME_CAPSULE_KEY				= "capsule_key";
	public static readonly string	APIKEY_NAME_FIRST_NAME				= "first_name";
	public static readonly string	APIKEY_NAME_GAME_KEY				= "game_key";
	public static readonly string	APIKEY_NAME_ITEM_KEY				= "item_key";
	public static readonly string	APIKEY_NAME_PASS_KEY				= "pass_key";
	public static readonly string	APIKEY_NAME_PASS_TYPE				= "pass_type";
	public static readonly string	APIKEY_NAME_QUEST_KEY				= "quest_key";
	public static readonly string	APIKEY_NAME_SCENARIO_KEY			= "scenario_key";
	public static readonly string	APIKEY_NAME_SHOP_SET_KEY			= "shop_set_key";
	public static readonly string	APIKEY_NAME_SECOND_NAME				= "second_name";
	public static readonly string	APIKEY_NAME_TARGET_KEY				= "target_key";
	public static readonly string	APIKEY_NAME_VALUES					= "values";
	public static readonly string	APIKEY_NAME_VMAIL_KEY				= "vmail_key";
	public static readonly string	APIKEY_NAME_JEWEL_SET_KEY			= "jewel_set_key";
	public static readonly string	APIKEY_NAME_COUNT_KEY				= "count";
	public static readonly string	APIKEY_NAME_EQUIP_INDEX				= "equip_index";
	public static readonly string	APIKEY_NAME_QUALITY_LEVEL			= "quality_level";
	public static readonly string	APIKEY_NAME_CAPSULE_INDEX			= "capsule_index";
	public static readonly string	APIKEY_NAME_VMAIL_ID				= "vmail_id";

	public string	WEBAPI_OBJECT_DOWNLOAD					= "webapi_object_download";

	private static CWebApiUserData instance;
	/// <summary>
	/// Sets the one-shot override consumed in ApiAnsCall. It only takes effect if a reply contains
	/// an error_code key.
	/// </summary>
	public static void ErrorSet(int _ans){
		m_error_sp = _ans;
	}
	/// <summary>
	/// Drops the item table reference when the object is destroyed.
	/// </summary>
	void OnDestroy()
	{
		m_objyect_item_table = null;
	}
	// -----------------------------------------------
	public static CWebApiUserData Instance {
		get {
			if (instance == null) {
				instance = new GameObject("CWebApiUserData").AddComponent<CWebApiUserData> ();
				// The error message table is loaded only when the singleton is created through
				// this getter.
				SetErrorJson ();
			}
			return instance;
		}
	}

	/// <summary>
	/// Loads the error messages from a TextAsset under a Resources folder; Resources.Load takes the
	/// path without the file extension.
	/// </summary>
	static public void SetErrorJson(){
		string file_name = "WebApi/apierror.json";
		TextAsset file_text = Resources.Load (file_name, typeof(TextAsset)) as TextAsset;
		m_error_json = CJsonmap.getData(file_text.text);
	}

	/// <summary>
	/// Download manager callback for the whole batch. A zero isError result moves to step 3, which
	/// runs the stored response; any other result moves to step 5, which re-queues the URLs. The
	/// manager is cleared first so the next batch starts empty.
	/// </summary>
	public void finish(int _code)
	{
		int num = CDownloadManager.Instance.isError();
		CDownloadManager.Instance.clear();
		if(num == 0) {
			m_update_url_step = 3;
		} else {
			m_update_url_step = 5;
		}
	}

	/// <summary>
	/// Empty; present only to satisfy the download delegate interface.
	/// </summary>
	public void Advance(float _ans) {}
	public void Complete(CDownloadPack _w) {}

	/// <summary>
	/// Companion component added in Awake that holds the room and wallet delegates and performs the
	/// completion callbacks.
	/// </summary>
	private CWebApiUserDataMove m_UserDataMove;

	public CWebApiUserDataDelegate _delegate_room
	{
		get {
			return m_UserDataMove.GetDelegateRoom ();
		}

		set {
			m_UserDataMove.SetDelegateRoom (value);
		}
	}

	public CWebApiUserDataDelegate _delegate_wallet
	{
		get {
			return m_UserDataMove.GetDelegateWallet ();
		}
		
		set {
			m_UserDataMove.SetDelegateWallet (value);
		}
	}
	/// <summary>
	/// Forwards the outcome to the companion: 0 after a successful ApiAnsCallExe, 9999999 from
	/// ErrorCode.
	/// </summary>
	public void CallDelegate(int _error_code , CWebApi.CSendData _send_data)
	{
		m_UserDataMove.CallDelegateComplete(_error_code ,_send_data);
	}
	
	void Awake()
	{
		// The companion sits on the same GameObject, so it lives and dies with this singleton.
		m_UserDataMove = this.gameObject.AddComponent<CWebApiUserDataMove>();
		this.transform.parent = m_UserDataMove.transform;
	}
	
	// Use this for initialization
	void Start () 
	{
	}

	/// <summary>
	/// Requests flagged m_bExecutionAPI are resent by raw URL and table through CreateWork with
	/// type NO. All others are rebuilt by type through ApiCall, which re-reads the keys from
	/// m_hash.
	/// </summary>
	public void ApiCallRetry(CWebApi.CSendData _send_data) 
	{
		if (_send_data.m_bExecutionAPI == true) {
			CWebApi.Instance.CreateWork (_send_data.m_delegate, _send_data.m_url ,_send_data.m_hash, CWebApiUrl.eTYPE.NO);
		} else {
			ApiCall(_send_data.m_delegate ,_send_data.m_type ,_send_data.m_hash);
		}
	}

	/// <summary>
	/// Starts the wait animation and then maps the type to one CWebApi send. A type with no case
	/// falls to default, and the animation keeps running. A missing key gives null and throws on
	/// ToString. An (int) cast needs a boxed int, so a long or a string value throws an invalid
	/// cast exception.
	/// </summary>
	public void ApiCall(CWebApiUserDataDelegate _delegate , CWebApiUrl.eTYPE _type, Hashtable _table = null)
	{
		CWaitAnime.waitStart();
		switch (_type)
		{
			case CWebApiUrl.eTYPE.REGIST :
				CWebApi.Instance.SendRegist(_delegate);
				break;
			case CWebApiUrl.eTYPE.CHECK_REVISION :
				CWebApi.Instance.SendCheckRevision(_delegate);
				break;
			case CWebApiUrl.eTYPE.INIT_PLAYER :
				// Both names are required and are sent as their string forms.
				CWebApi.Instance.SendInitPlayer(_delegate, _table[APIKEY_NAME_FIRST_NAME].ToString(),  _table[APIKEY_NAME_SECOND_NAME].ToString() );
				break;
			case CWebApiUrl.eTYPE.SET_PLAYER_NAME :
				CWebApi.Instance.SendSetPlayerName(_delegate, _table[APIKEY_NAME_FIRST_NAME].ToString(),  _table[APIKEY_NAME_SECOND_NAME].ToString());
				break;
			case CWebApiUrl.eTYPE.INIT_GAME :
				CWebApi.Instance.SendInitGame(_delegate);
				break;
			case CWebApiUrl.eTYPE.INIT_LOAD_FINISH :
				CWebApi.Instance.SendInitLoadFinish(_delegate, "GEM_DD");
				break;
			case CWebApiUrl.eTYPE.BUY_SHOP_SET:
				// shop_set_key must be a string and count a boxed int.
				CWebApi.Instance.SendBuyShopSet ( _delegate, (string)_table[APIKEY_NAME_SHOP_SET_KEY],  (int)_table[APIKEY_NAME_COUNT_KEY]);
				break;
			case CWebApiUrl.eTYPE.PLAY_SCENARIO :
				// Logs every key and value; a null value would throw here before the send.
				foreach( DictionaryEntry pair in _table )
				{
					Debug.Log(  "key   " + pair.Key.ToString() + " : " + pair.Value.ToString() );				
				}

				CWebApi.Instance.SendPlayScenario( _delegate, (string)_table[APIKEY_NAME_TARGET_KEY] );
				break;
			case CWebApiUrl.eTYPE.FINISH_SCENARIO :
				CWebApi.Instance.SendFinishScenario( _delegate, (string)_table[APIKEY_NAME_TARGET_KEY] );
				break;
			case CWebApiUrl.eTYPE.SET_SCENARIO_PASS :
				CWebApi.Instance.SendSetScenarioPass(_delegate, _table[APIKEY_NAME_GAME_KEY].ToString(),
														_table[APIKEY_NAME_SCENARIO_KEY].ToString(),
														_table[APIKEY_NAME_PASS_KEY].ToString(),
														_table[APIKEY_NAME_PASS_TYPE].ToString(),
														_table[APIKEY_NAME_VALUES].ToString());
				break;
			case CWebApiUrl.eTYPE.ENTER_CHARACTER_ROOM :
				CWebApi.Instance.SendEnterCharacterRoom(_delegate, _table[APIKEY_NAME_GAME_KEY].ToString(),
																	_table[APIKEY_NAME_CHARACTER_KEY].ToString());
				break;
			case CWebApiUrl.eTYPE.SET_ALBUM_STILL_FLAG :
				CWebApi.Instance.SendSetAlbumStillFlag(	_delegate, _table[APIKEY_NAME_GAME_KEY].ToString(),
														_table[APIKEY_NAME_CHARACTER_KEY].ToString(),
														_table[APIKEY_NAME_ALBUM_STILL_KEY].ToString());
				break;
			case CWebApiUrl.eTYPE.SET_ALBUM_VOICE_FLAG :
				CWebApi.Instance.SendSetAlbumVoiceFlag(	_delegate, _table[APIKEY_NAME_GAME_KEY].ToString(),
														_table[APIKEY_NAME_CHARACTER_KEY].ToString(),
														_table[APIKEY_NAME_ALBUM_VOICE_KEY].ToString());
				break;
			case CWebApiUrl.eTYPE.PRESENT_ITEM :
				CWebApi.Instance.SendPresentItem(_delegate,
														_table[APIKEY_NAME_GAME_KEY].ToString(),
														_table[APIKEY_NAME_CHARACTER_KEY].ToString(),
														_table[APIKEY_NAME_ITEM_KEY].ToString(),
														(int)_table[APIKEY_NAME_COUNT_KEY]);
				break;
			case CWebApiUrl.eTYPE.USE_ITEM :
				CWebApi.Instance.SendUseItem(_delegate, _table[APIKEY_NAME_ITEM_KEY].ToString() );
				break;
			case CWebApiUrl.eTYPE.SALE_ITEM :
				CWebApi.Instance.SendSaleItem(_delegate, _table[APIKEY_NAME_ITEM_KEY].ToString()  , (int)_table[APIKEY_NAME_COUNT_KEY]);
				break;
			case CWebApiUrl.eTYPE.EQUIP_AVATOR_ITEM :
				CWebApi.Instance.SendSetEquipAvatorItem(_delegate, (int)_table[APIKEY_NAME_EQUIP_INDEX] , _table[APIKEY_NAME_ITEM_KEY].ToString());
				break;
			case CWebApiUrl.eTYPE.GET_AVATOR_IMAGE :
				CWebApi.Instance.SendGetAvatorImage(_delegate, _table[APIKEY_NAME_ITEM_KEY].ToString(),
															(int)_table[APIKEY_NAME_QUALITY_LEVEL]);

				break;
			case CWebApiUrl.eTYPE.BUY_CAPSULE :
				CWebApi.Instance.SendBuyCapsule(_delegate, 
														_table[APIKEY_NAME_CAPSULE_KEY].ToString(),
														(int)_table[APIKEY_NAME_CAPSULE_INDEX]);
				break;
			case CWebApiUrl.eTYPE.SEND_RECEIPT_JEWEL :
				// Receipt requests use literal key names; return_purchase must be a boxed int.
				CWebApi.Instance.SendReceiptJewel(_delegate, _table["receipts"].ToString() , _table["signature"].ToString() ,_table["buy_log"].ToString(),(int)_table["return_purchase"] );
				break;
			case CWebApiUrl.eTYPE.GET_PRODUCTID_LIST :
				CWebApi.Instance.SendGetProductidList(_delegate);
				break;
			case CWebApiUrl.eTYPE.CREATE_TAKEOVER_KEY :
				CWebApi.Instance.SendCreateTakeOverKey( _delegate ,"aaaa");
				break;
			case CWebApiUrl.eTYPE.CANCEL_TAKEOVER :
				CWebApi.Instance.SendCancelTakeOverKey( _delegate );
				break;
			case CWebApiUrl.eTYPE.EXECUTE_TAKEOVER :
				CWebApi.Instance.SendExecuteTakeOverKey( _delegate ,_table[ "takeover_key" ].ToString());
				break;
			case CWebApiUrl.eTYPE.GET_LOVE_DETAIL_INFO:
				CWebApi.Instance.SendGetLoveDetailInfo(	_delegate,
														_table[ APIKEY_NAME_GAME_KEY ].ToString(),
														_table[ APIKEY_NAME_CHARACTER_KEY ].ToString()
													);
				break;

			case CWebApiUrl.eTYPE.GET_ALL_PLAYER_DATA:
				CWebApi.Instance.SendGetAllPlayerData(_delegate);
				break;

			case CWebApiUrl.eTYPE.GET_QUEST_STATUS :
				CWebApi.Instance.SendGetQuestStatus(	_delegate,
														_table[ APIKEY_NAME_GAME_KEY ].ToString(),
														_table[ APIKEY_NAME_CHARACTER_KEY ].ToString(),
														_table[ APIKEY_NAME_QUEST_KEY ].ToString()
													);
				break;

			case CWebApiUrl.eTYPE.SEND_VMAIL:
				CWebApi.Instance.SendSendVmail(	_delegate,
												 _table[ APIKEY_NAME_VMAIL_KEY ].ToString()
 );
  				break;
			
			case CWebApiUrl.eTYPE.DELETE_VMAIL:
				CWebApi.Instance.SendDeleteVmail(_delegate, (int)_table[ APIKEY_NAME_VMAIL_ID ] );

				break;

			case CWebApiUrl.eTYPE.OPEN_VMAIL:
				CWebApi.Instance.SendOpenVmail(_delegate,
																(int)_table[ APIKEY_NAME_VMAIL_ID ] );
				break;

			case CWebApiUrl.eTYPE.LOGIN_BONUS:
				CWebApi.Instance.SendGetLoginBonus(_delegate);
				break;

			case CWebApiUrl.eTYPE.FORCING_ADV:
				CWebApi.Instance.SendForcingADV(_delegate);
				break;

			case CWebApiUrl.eTYPE.GET_PLAYER_BATCH_STATUS:
				CWebApi.Instance.SendGetPlayerBatchStatus(_delegate);
				break;

			case CWebApiUrl.eTYPE.DELETE_AVATAR_BATCH:
				// item_key may be a Hashtable, sent as a table, or any other value, sent as its
				// string form.
				if(_table["item_key"].GetType() == typeof(Hashtable)) {
					CWebApi.Instance.SendDeleteAvatarBatch(_delegate, (Hashtable)_table["item_key"]);
				} else {
				CWebApi.Instance.SendDeleteAvatarBatch(_delegate, _table["item_key"].ToString());
				}
				break;

			case CWebApiUrl.eTYPE.RESTORE_ALL_DATA:
				CWebApi.Instance.SendRestoreAllData(_delegate);
				break;

			case CWebApiUrl.eTYPE.ACCEPTANCE_GET:
				// acceptance_id is handled the same way: a table goes as a Hashtable, anything
				// else as a string.
				if(_table["acceptance_id"].GetType() == typeof(Hashtable)) {
					CWebApi.Instance.SendAcceptanceGet(_delegate, (Hashtable)_table["acceptance_id"]);
				} else {
					CWebApi.Instance.SendAcceptanceGet(_delegate, _table["acceptance_id"].ToString());
				}
				break;

			case CWebApiUrl.eTYPE.ACCEPTANCE_DEL:
				if(_table["acceptance_id"].GetType() == typeof(Hashtable)) {
					CWebApi.Instance.SendAcceptanceDel(_delegate, (Hashtable)_table["acceptance_id"]);
				} else {
					CWebApi.Instance.SendAcceptanceDel(_delegate, _table["acceptance_id"].ToString());
				}
				break;

			case CWebApiUrl.eTYPE.GET_ITEM_LIST:
				// Unlike the delete request, this one requires item_key to be a Hashtable.
				CWebApi.Instance.SendGetItemList(_delegate, (Hashtable)_table["item_key"]);
				break;

			case CWebApiUrl.eTYPE.REFRESH_ITEM_LIST:
				CWebApi.Instance.SendRefreshItemList(_delegate);
				break;

			case CWebApiUrl.eTYPE.EQUIP_AVATAR:
				// EQUIP_AVATAR sends equip_index as a string, while EQUIP_AVATOR_ITEM above casts
				// it to int.
				CWebApi.Instance.SendEquipAvatar(_delegate, _table["equip_index"].ToString(), _table["item_key"].ToString());
				break;

			case CWebApiUrl.eTYPE.INFORMATION_LIST:
				CWebApi.Instance.SendInformationList(_delegate);
				break;

			case CWebApiUrl.eTYPE.REREGIST:
				CWebApi.Instance.SendReregist(_delegate);
				break;

			default :
				break;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		Mode();
	}
	
	/// <summary>
	/// Runs once per frame from Update. Step 0 (or below) returns at once. Typical path: ApiAnsCall
	/// sets 1, the next frame moves to 2, finish() sets 3 or 5, step 3 runs the response and moves
	/// to 4, and step 4 returns to idle.
	/// </summary>
	void Mode()
	{		
		if(m_update_url_step <= 0)
		{
			return;
		}

		switch(m_update_url_step)
		{
			case 1:
			{
				// Step 1 only moves on to waiting; the real advance comes from finish().
				m_update_url_step = 2;
				break;
			}
			
			case 2:
			{
				
				break;
			}
			
			// m_sWork is null if no deferred request was stored, and ApiAnsCallExe then returns
			// without doing anything.
			case 3:
			{
				ApiAnsCallExe(m_sWork);
				m_update_url_step = 4;
				break;
			}
			
			case 4:
			{
				m_update_url_step = 0;
				break;
			}
			
			// Re-queues the URLs of the stored reply for the stored request, then waits again for
			// the next finish() call.
			case 5:
			{
				TypeUrl(m_jsonData , m_sWork );
				m_update_url_step = 2;
				break;
			}

			case 6:
			{
				break;
			}

			case 7:
			{
				break;
			}
		}
	}

	/// <summary>
	/// Handles a failed or error reply. It retries, re-sends, or shows a popup whose button decides
	/// the next scene, and ends with the failure callback unless a case returns first. For codes
	/// other than -100000 and -200000, a reply without an error_code key returns at once, with no
	/// popup and no callback.
	/// </summary>
	public void ErrorCode( Hashtable _json_data, CWebApi.CSendData _send_data ,int _error_code)
	{
		m_debug_text = string.Empty;
		m_debug_text += "error_code : ===========================\n";
		m_debug_text += "error_code : \n";
		m_debug_text += "error_code :    api erroe dayo (^^)/ !!\n";
		m_debug_text += "error_code : \n";
		m_debug_text += "error_code : ===========================\n";
		
		if (_error_code != -100000 && _error_code != -200000)
		{
			string[]	s_debug	= {"error_code"};
			if( CJson.ContainsKey(_json_data, s_debug, false) == false )
			{
				//register で必要
				return;
			}
		}
		int error_code = _error_code;
		
		m_debug_text = string.Empty;
		
		m_debug_text += "-------------\n";
		// Every value in m_hash must be non-null, since GetType is called on each.
		foreach( DictionaryEntry pair in _send_data.m_hash)
		{
			m_debug_text += "k&v / " + pair.Key + " / " + pair.Value + " / " + pair.Value.GetType() + "\n" ;
		}
		
		m_debug_text += "---------------------------\n";
		m_debug_text += "_send_data.text       : " + _send_data.m_text + "\n";
		m_debug_text += "_send_data.url        : " + _send_data.m_url + "\n";
		m_debug_text += "_send_data.type       : " + _send_data.m_type + "\n";
		m_debug_text += "retry_count  : " + m_retry_count + "\n";
		m_debug_text += "_send_data.m_delegate : " + _send_data.m_delegate + "\n";
		// The count rises only for NO_HOST, before the switch. Counts 1 and 2 resend at once, and
		// the third consecutive failure shows the popup and resets the count to 0.
		if( error_code == (int)CWebApi.eERROR_CODE.NO_HOST )
		{
			m_retry_count++;
		}
		
		switch( error_code )
		{
			case (int)CWebApi.eERROR_CODE.NO_HOST :
				if( m_retry_count < 3 )
				{
					Debug.Log("no host retry " + m_retry_count);
					ApiCallRetry( _send_data );
					return;
				}
				CWaitAnime.waitEnd();
				Debug.Log("no host popup " + m_retry_count);

				m_retry_count = 0;
				
				// m_work_retry is the same request object, now with a shallow copy of its table,
				// so later edits to the caller's Hashtable don't reach the retry.
				m_work_retry = _send_data;
				m_work_retry.m_hash = new Hashtable(_send_data.m_hash );
				
				CPopup _popup_nh = new GameObject("Popup_webapi_userdata_nohost").AddComponent<CPopup>();
				// Fixed message with a single retry button. The early return means the caller's
				// delegate gets no failure callback while the user can still retry.
				_popup_nh.CreatePopup( CPopup.eWINDOW_TYPE.NORMAL, CPopup.eTITLE_TYPE.netfoul, 615, "通信に失敗しました。\n電波の良いところで再度お試しください",  CPopup.eBUTTON_TYPE.retry, CPopup.eBUTTON_TYPE.none, true ) ;
				_popup_nh.OnButtonPressed = OnPopupButtonPressedNoHost;
				return;
			// Unlike NO_HOST, this path breaks out of the switch. The failure callback at the end
			// therefore runs even though the popup's button may later resend the stored request.
			case (int)CWebApi.eERROR_CODE.RETRY_ERROR :
				CWaitAnime.waitEnd();
				//リトライ用パラメータ退避
				m_work_retry = _send_data;
				m_work_retry.m_hash = new Hashtable(_send_data.m_hash );
				CPopup _popup_r = new GameObject("Popup_webapi_userdata_retry").AddComponent<CPopup>();
				CreatePopup(_popup_r , error_code, CPopup.eBUTTON_TYPE.OK , CPopup.eBUTTON_TYPE.none, OnPopupButtonPressedRetry);
				break;
			// The OK button opens the store page for the app.
			case (int)CWebApi.eERROR_CODE.UPDATE :
				CWaitAnime.waitEnd();
				CPopup _popup_app_up = new GameObject("Popup_webapi_userdata_appup").AddComponent<CPopup>();				
				CreatePopup(_popup_app_up , error_code, CPopup.eBUTTON_TYPE.OK , CPopup.eBUTTON_TYPE.none, OnPopupButtonPressedAppUpdate );
				break;
			// The OK button fades to the MyPage scene.
			case (int)CWebApi.eERROR_CODE.REVISION :
				CWaitAnime.waitEnd();
				CPopup _popup_r_pd = new GameObject("Popup_webapi_userdata_newdata").AddComponent<CPopup>();
				CreatePopup(_popup_r_pd , error_code, CPopup.eBUTTON_TYPE.OK , CPopup.eBUTTON_TYPE.none, OnPopupButtonPressedMyPage);
				break;
			// Each listed code shows its message from the error table and returns to the title
			// scene. Each one needs an entry in apierror.json, or CreatePopup throws.
			case (int)CWebApi.eERROR_CODE.DOWNLOAD_ERROR:
			case 10010:
			case 10040:
			case 10050:
			case 20020:
			case 20030:
			case 21010:
			case 21020:
			case 21030:
			case 21040:
			case 21050:
			case 21060:
			case 40010:
			case 40020:
			case 40030:
			case 40040:
			case 40050:
			case 40060:
			case 40070:
			case 40080:
			case 40090:
			case 40100:
			case 40110:
			case 40120:
			case 41000:
			case 42000:
			case 43000:
			case 50010:
			case 51000:
			case 51010:
			case 51020:
			case 92000:
			case 93000:
			case 98000:
			case 99000:
				CWaitAnime.waitEnd();
				CPopup _popup_e = new GameObject("Popup_webapi_userdata_errtitle").AddComponent<CPopup>();
				CreatePopup(_popup_e, error_code , CPopup.eBUTTON_TYPE.OK , CPopup.eBUTTON_TYPE.none, OnPopupButtonPressedTitle);
				break;
			// Only when the message is exactly this text, the pid sent in the request is compared
			// with the one stored in the ver2/pid file. If they differ, the file's pid goes into
			// the "pid" save and the request's pid into the file, swapping the two. The file text
			// must parse as an int.
			case (int)CWebApi.eERROR_CODE.INTERNAL_ERROR_4: //91000
				if ((string)_json_data["error_message"]== "recode not found. table=player_main")
				{
					int pid =(int) _send_data.m_hash["pid"];
					string str = CFileManager.LoadString("ver2/pid",false);
					if (str != null)
					{
						int loadpid = int.Parse(str);
						if (pid != loadpid)
						{
							CSaveLoadManager.Save("pid", loadpid);
							CFileManager.Save (  "ver2/pid" , pid.ToString() );

						}
					}
				}
				CWaitAnime.waitEnd();
				CPopup _popup_rf = new GameObject("Popup_webapi_userdata_errtitle").AddComponent<CPopup>();
				CreatePopup(_popup_rf, error_code , CPopup.eBUTTON_TYPE.OK , CPopup.eBUTTON_TYPE.none, OnPopupButtonPressedTitle);
				break;
			// The popup's button queues and runs a get_all_player_data command instead of changing
			// scene.
			case (int)CWebApi.eERROR_CODE.PLAYER_ID_OTHER: //94000 アカウント引き継ぎが実行されたアカウントで接続
				CWaitAnime.waitEnd();
				CPopup _popup_pod = new GameObject("Popup_webapi_userdata_errtitle").AddComponent<CPopup>();
				CreatePopup(_popup_pod, error_code , CPopup.eBUTTON_TYPE.OK , CPopup.eBUTTON_TYPE.none, OnPopupButtonPressedTitleGetAll);
				break;
			// Only closes the popup; the failure callback below still runs.
			case (int)CWebApi.eERROR_CODE.NAME_FORMAT :
				CWaitAnime.waitEnd();
				CPopup _popup_n = new GameObject("Popup_webapi_userdata_errname").AddComponent<CPopup>();
				CreatePopup(_popup_n, error_code , CPopup.eBUTTON_TYPE.OK , CPopup.eBUTTON_TYPE.none ,OnPopupButtonPressed_name);
				break;
			
			// The server asks for a newer update_count. If the value is present, as a numeric
			// string or a boxed int, it is saved, written into the request table, and the request
			// is rebuilt through ApiCall; returning here skips the failure callback. A missing or
			// null value falls through to the failure callback.
			case (int)CWebApi.eERROR_CODE.OBJECT_UPDATE:	//	60010

				string[] name_tag	= {"update_count"};

				if( CJson.ContainsKey(_json_data, name_tag, false) == false )
				{
					break;
				}

				if( _json_data[ name_tag[0] ] != null)
				{
					int i_n = 0;
				if( _json_data[ name_tag[0] ].GetType() == typeof(string) )
				{
						string str = (string)_json_data[ name_tag[0] ];
						i_n = int.Parse(str);
				}
				else
				{
					i_n = (int)_json_data[ name_tag[0] ];
				}
					CSaveLoadManager.Save("update_count" , i_n );
					// The value written back is the one re-read from the save, not i_n directly.
					_send_data.m_hash["update_count"] = CSaveLoadManager.LoadInt("update_count" , false);
					ApiCall( _send_data.m_delegate , _send_data.m_type, _send_data.m_hash);
					return;
				}
				break;
		}
		// Every case that breaks, and any code with no case, ends here: the animation stops and
		// the caller gets 9999999.
		CWaitAnime.waitEnd();
		CallDelegate(9999999 , _send_data);
	}

	
	/// <summary>
	/// Looks up the message by the code's string form, for example 10010 becomes "10010".
	/// Regex.Unescape turns escape sequences such as \n in the stored text into real characters. A
	/// code missing from the table gives null and throws.
	/// </summary>
	void CreatePopup( CPopup _popup , int _code , CPopup.eBUTTON_TYPE _type1   ,CPopup.eBUTTON_TYPE _type2  , CPopup.m_press_func _press )
	{
		Hashtable json_t = (Hashtable)m_error_json[_code.ToString()];
		
		string	str1 = (string)json_t["mess"];
		string str2 = System.Text.RegularExpressions.Regex.Unescape(str1);
		
		_popup.CreatePopup( CPopup.eWINDOW_TYPE.NORMAL, CPopup.eTITLE_TYPE.notice, 615, str2,  _type1, _type2, true ) ;
		_popup.OnButtonPressed = _press;
	}
	//エラー時のデバック用
	void CreatePopupErrorDebug( CPopup _popup , int _code ,string _error_mes, CPopup.eBUTTON_TYPE _type1   ,CPopup.eBUTTON_TYPE _type2  , CPopup.m_press_func _press )
	{
		// Same lookup as CreatePopup, but adds the extra message on a new line after the table
		// text.
		Hashtable json_t = (Hashtable)m_error_json[_code.ToString()];
		
		string	str1 = (string)json_t["mess"];
		string str2 = System.Text.RegularExpressions.Regex.Unescape(str1);
		
		_popup.CreatePopup( CPopup.eWINDOW_TYPE.NORMAL, CPopup.eTITLE_TYPE.notice, 615, str2 + "\n" + _error_mes	,  _type1, _type2, true ) ;
		_popup.OnButtonPressed = _press;
	}
	
	void OnPopupButtonPressedNoHost( CPopup _popup , int _index )
	{
		// Resends the stored request whatever button index was pressed.
		ApiCallRetry(m_work_retry);
	}
		
	void OnPopupButtonPressedRetry(CPopup _popup , int _index )
	{			
		// The popup is destroyed first. Button 0 resends the stored request, and any other index
		// only closes the popup.
		Destroy(_popup.gameObject);
	
		if(_index == 0)
		{
			ApiCallRetry(m_work_retry);

		}
		else
		{
		}
	}
	
	void OnPopupButtonPressedAppUpdate(CPopup _popup , int _index )
	{			
		Destroy(_popup.gameObject);
		Application.OpenURL("https://play.google.com/store/apps/details?id=APP_PACKAGE_ID");
	}
	
	/// <summary>
	/// Unlocks view updates before the scene change. It needs a live object named
	/// SceneManagerObject with a CSceneManager, and fades over 0.17 seconds.
	/// </summary>
	void OnPopupButtonPressedMyPage(CPopup _popup , int _index )
	{			
		CCommonManager.Instance.SetUpdateViewLock(false);
		Destroy(_popup.gameObject);
		
		GameObject obj = GameObject.Find("SceneManagerObject");
		CSceneManager sm = obj.GetComponent<CSceneManager>();
		sm.NextSceneFadeAnime("MyPage" ,  0.17f, false, false, string.Empty );
	}

	/// <summary>
	/// Same as the MyPage handler, but fades to the Title scene.
	/// </summary>
	void OnPopupButtonPressedTitle(CPopup _popup , int _index )
	{			
		CCommonManager.Instance.SetUpdateViewLock(false);
		Destroy(_popup.gameObject);
		
		GameObject obj = GameObject.Find("SceneManagerObject");
		CSceneManager sm = obj.GetComponent<CSceneManager>();
		//タイトルに
		sm.NextSceneFadeAnime("Title" ,  0.17f, false, false, string.Empty );
	}

	void OnPopupButtonPressedTitleGetAll(CPopup _popup , int _index )
	{	
		// Queues the get_all_player_data call as a command string, then runs the queued command.
		CWebApiCommand.Instance.SetCommand("executionAPI(methods/get_all_player_data)");
		CWebApiCommand.Instance.CommandAction();

	}

	
	void OnPopupButtonPressed_name(CPopup _popup , int _index )
	{
		Destroy(_popup.gameObject);
	}
	

	
	void EscapeDataString(CWebApi.CSendData _send_data)
	{
	}
	

	public string UnEscape(string _str)
	{
		string str = System.Text.RegularExpressions.Regex.Unescape(_str);
		return str;
	}

	public string UnEscapeDataString(string _str)
	{
		// Decodes percent escapes, for example "a%20b" becomes "a b".
		string str = System.Uri.UnescapeDataString(_str);
		return str;
	}
	
	public string EscapeUriString(string _str)
	{
		// Escapes characters not allowed in a URI but keeps reserved ones such as '/' and '?', for
		// example "a/b c" becomes "a/b%20c".
		string str = System.Uri.EscapeUriString(_str);
		return str;
	}
	
	public string EscapeDataString(string _str)
	{
		// Also escapes reserved characters, for example "a/b c" becomes "a%2Fb%20c", so the result
		// fits inside one query value.
		string str = System.Uri.EscapeDataString(_str);
		return str;
	}

	/**
	 *　API発射後これが実行される。
	 * 
	 */
	public void ApiAnsCall(CWebApi.CSendData _send_data)
	{
		// Transport failures are checked before parsing. m_jsonData passed on these two paths
		// therefore still holds the previously parsed reply.
		if (_send_data.m_bLoadError == true) {
			ErrorCode(m_jsonData , _send_data, (int)CWebApi.eERROR_CODE.DOWNLOAD_ERROR );
			return;
		}

		if (_send_data.m_bSuccess == false) {
			ErrorCode(m_jsonData , _send_data, (int)CWebApi.eERROR_CODE.NO_HOST );
			return;
		}

		m_jsonData				= CJsonmap.getData(_send_data.m_text);
		string[]		search_t	= {"error_code"};

		m_jsonErrorCode				= 0;
		if(CJson.ContainsKey(m_jsonData, search_t, false) == true )
		{
			// error_code must be a boxed int. The one-shot override from ErrorSet replaces it and
			// is reset.
			m_jsonErrorCode				= (int)(m_jsonData[ search_t[0]]);
			if( m_error_sp != -999999999 ){
				m_jsonErrorCode = m_error_sp;
				m_error_sp = -999999999;
			}
			// Positive codes are errors, except OBJECT_UPDATE, which is processed like success
			// first and then handled at the end of ApiAnsCallExe. Zero or negative codes continue
			// normally.
			if( m_jsonErrorCode > 0 && m_jsonErrorCode != (int)CWebApi.eERROR_CODE.OBJECT_UPDATE ) {
				ErrorCode(m_jsonData , _send_data, m_jsonErrorCode );
				return;
			}
		} else {
			//register で必要
		}

		// Registered before TypeUrl queues anything, so finish() reaches this object for this
		// batch.
		CDownloadManager.Instance.setDownloadDelegate = this;
		TypeUrl(m_jsonData , _send_data );

		// With nothing queued, the response is processed at once. Otherwise the request is stored
		// and Mode resumes it after finish().
		if(CDownloadManager.Instance.get_TaskNum() == 0)
		{
			Debug.Log("DownLoadStart");
			ApiAnsCallExe(_send_data);
		} else {
			m_sWork = _send_data;
			m_update_url_step = 1;
		}
	}

	/**
	 *　API発射後これが実行される。
	 * 
	 */
	public void ApiAnsCallExe(CWebApi.CSendData _send_data)
	{
		// Processes a reply in a fixed order. Takeover runs before the objects so a new pid is
		// saved first. The download flag from TypeObject decides how TypeResult and update_count
		// are stored. Commands are queued before the final callback.
		if(_send_data == null) return;

		switch(_send_data.m_type)
		{
			// Registration saves the new player_id as pid, resets update_count to 0 and sets the
			// restore flag to 1.
			case CWebApiUrl.eTYPE.REGIST:
				if(m_jsonData["player_id"] != null)
				{
					int cutry_id =(int)(m_jsonData["player_id"]);
					CSaveLoadManager.Save("update_count" , 0);

					CSaveLoadManager.Save("restore", 1);
					CSaveLoadManager.Save("pid", cutry_id);
					

				}
				break;
		}
		Debug.Log("==================================");


		TypeExecuteTakeOver(m_jsonData , _send_data );
	    bool _downloadFlg = TypeObject(m_jsonData , _send_data );
		TypeResult(m_jsonData , _send_data , _downloadFlg);
		TypeRiseLove(m_jsonData , _send_data );	//CResult<String> json型の格納なし


		TypeCommand(m_jsonData , _send_data );

		//サーバーの時間を更新
		string str ="server_date" ;
		string[]		name_tag	= {str};

		// A server_date string, when present, resets the client's server clock.
		if( CJson.ContainsKey(m_jsonData, name_tag, false) == true )
		{
			string	str1 =(string)(m_jsonData[name_tag[0]]);
			CTimeManager.Instance.SetServerTime( str1 );
		}
		

		string[]		search_t	= {"update_count"};

		// update_count may arrive as a numeric string or a boxed int and is saved on both
		// download-flag branches.
		if(CJson.ContainsKey(m_jsonData, search_t, false) == false )
		{
		}
		else
		if(m_jsonData[ search_t[0]] != null)
		{
			int n = 0;
			if( m_jsonData[ search_t[0]].GetType() == typeof(string) )
			{
				string str2 = (string)m_jsonData[ search_t[0] ];
				n = int.Parse(str2);
			}
			else
			{
				n = (int)m_jsonData[ search_t[0] ];
			}
			if( _downloadFlg == false)
			{
				CSaveLoadManager.Save("update_count" , n );
				Debug.Log("update_count save  " + n + "   ********************************");

			}
			else
			{
				Debug.Log("update_count SET : " + n + " ***********************");
				GameObject obj = GameObject.Find("SceneManagerObject");
				CSaveLoadManager.Save("update_count" , n );
			}
		}
		
		// A get_all_player_data reply only stops the wait animation; no callback and no
		// OBJECT_UPDATE handling follow. Any other URL either re-enters ErrorCode for
		// OBJECT_UPDATE or reports success with 0.
		if(_send_data.m_url.IndexOf("get_all_player_data") >= 0)
		{
			CWaitAnime.waitEnd();
		}
		else
		if(m_jsonErrorCode == (int)CWebApi.eERROR_CODE.OBJECT_UPDATE)
		{
			ErrorCode(m_jsonData , _send_data, (int)CWebApi.eERROR_CODE.OBJECT_UPDATE );
		}
		else
		{
			CallDelegate(0 , _send_data);
		}
	}

	
	private void TypeRiseLove(Hashtable _json_data , CWebApi.CSendData _send_data )
	{
	}
			
	/// <summary>
	/// Acts only on execute_takeover URLs whose result has non-null success, result_code and
	/// player_id, all boxed ints. When success is 1 and result_code is 8001, local avatar JSON and
	/// the download list are deleted and the new player_id becomes the saved pid.
	/// </summary>
	private void TypeExecuteTakeOver(Hashtable _json_data , CWebApi.CSendData _send_data )
	{
		string[] search_t = { "result" };
		if (CJson.ContainsKey(_json_data, search_t, false) == false)
		{
			return;
		}

		Hashtable data_t = (Hashtable)_json_data[search_t[0]];
		if (data_t != null && _send_data.m_url.IndexOf("methods/execute_takeover") >= 0)
		{
			if (data_t.ContainsKey("success") && data_t.ContainsKey("result_code") && data_t.ContainsKey("player_id") &&
				data_t["success"] != null && data_t["result_code"] != null && data_t["player_id"] != null)
			{
				int n_su = (int)data_t["success"];
				int n_re = (int)data_t["result_code"];
				int n_pid = (int)data_t["player_id"];
				if (n_su == 1 && n_re == 8001)
				{
					CAvatarManager.Instance.DeleteAvatarJson();
					CDownloadList.DeleteList();
					CSaveLoadManager.Save("pid", n_pid);
					if (data_t.ContainsKey("takeover_data") && data_t["takeover_data"] != null)
					{
						// takeover_data is only logged.
						string takeover_data = (string)data_t["takeover_data"];
						Debug.Log(" takeover_data " + takeover_data);
						if (takeover_data.Length > 0)
						{
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Reads fields from the reply's result table. refresh_count is saved directly when no download
	/// is pending; otherwise it is handed to the scene manager under REFRESH_COUNT. A
	/// create_takeover reply saves its key when result_code is 0. Purchase replies are reported to
	/// the payment tracker. The whole result is then written to a file.
	/// </summary>
	private void TypeResult(Hashtable _json_data , CWebApi.CSendData _send_data , bool _downloadFlg)
	{
		//01
		string[]		search_t	= {"result"};
				
		if(CJson.ContainsKey(_json_data, search_t, false) == false )
		{
			return;
		}

		Hashtable data_t = (Hashtable)_json_data[ search_t[0] ];
		if(data_t != null && data_t != null)
		{
			string[]		search2_t	= {"refresh_count"};
			if(CJson.ContainsKey(data_t, search2_t, false) == false )
			{

			}
			else if(data_t[ search2_t[0] ] != null && data_t[ search2_t[0] ].GetType() == typeof(int))
			{
				int n = (int)data_t[ search2_t[0] ];

			if( _downloadFlg == false)
			{
					Debug.Log("refresh_count Save : " + n + " ***********************");
					CSaveLoadManager.Save("refresh_count" , n );
			}
			else
			{
					Debug.Log("refresh_count SET : " + n + " ***********************");
				GameObject obj = GameObject.Find("SceneManagerObject");
				CSceneManager sm = obj.GetComponent<CSceneManager>();
				sm.setSceneData("REFRESH_COUNT" , (object)n );


				}
			}
			else
			{
				
			}

			// The takeover key is kept only when result_code is 0.
			if (_send_data.m_url.IndexOf("methods/create_takeover") >= 0 && data_t.ContainsKey("takeover_key") && data_t.ContainsKey("result_code"))
			{
				string takeover_key = (string)data_t["takeover_key"];
				int result_code = (int)data_t["result_code"];
				if (result_code == 0)
				{
					CSaveLoadManager.Save("takeover_key", takeover_key);
				}
			}

			// The longer "buy_jewel_set" must be tested before "buy_jewel", because any URL
			// containing methods/buy_jewel_set also contains methods/buy_jewel. "buy_set_jewel"
			// matches neither earlier test.
			if (_send_data.m_url.IndexOf("methods/buy_jewel_set") >= 0)	//2セット購入
			{
				if (data_t.ContainsKey("payment_value") && data_t.ContainsKey("result_code"))
				{
					int result_code = (int)data_t["result_code"];
					// The buyaddon flag is reset whatever result_code says. The two-set branch
					// reads addon_id from the request table, while the other two read it from the
					// reply.
					CSaveLoadManager.Save("buyaddon", 0);	//ここで0にしとく

					if (result_code == 0)
					{
						string addon_id = (string)_send_data.m_hash["addon_id"];
						// payment_value must be a boxed int and is widened to double, for example
						// 480 becomes 480.0, and sent with count 1 in JPY.
						double payment_value = (double)((int)data_t["payment_value"]);
						//PP送信
						Partytrack.sendPayment(addon_id, 1, "JPY", payment_value);
					}
				}
			}
			else if (_send_data.m_url.IndexOf("methods/buy_jewel") >= 0)	//1セット購入
			{
				if (data_t.ContainsKey("payment_value") && data_t.ContainsKey("result_code"))
				{
					int result_code = (int)data_t["result_code"];
					CSaveLoadManager.Save("buyaddon", 0);	//ここで0にしとく

					if (result_code == 0)
					{
						// Here addon_id comes from the reply's result, not from the request.
						string addon_id = (string)data_t["addon_id"];
						double payment_value = (double)((int)data_t["payment_value"]);
						//PP送信
						Partytrack.sendPayment(addon_id, 1, "JPY", payment_value);
					}
				}
			}
			else if (_send_data.m_url.IndexOf("methods/buy_set_jewel") >= 0)	//2分売り
			{
				if (data_t.ContainsKey("payment_value") && data_t.ContainsKey("result_code"))
				{
					// This branch leaves the buyaddon flag unchanged and reports only when
					// result_code is 0.
					int result_code = (int)data_t["result_code"];
					if (result_code == 0)
					{
						string addon_id = (string)data_t["addon_id"];
						double payment_value = (double)((int)data_t["payment_value"]);
						//PP送信
						Partytrack.sendPayment(addon_id, 1, "JPY", payment_value);
					}
				}
			}



			// The whole result table is saved under result/ with the enum name of the request
			// type, for example result/BUY_SHOP_SET.json.
			string strjson = CJson.getString(data_t);
			CFileManager.SaveObject ( "result/" + _send_data.m_type + ".json" , strjson );

			if(m_UserDataMove)
			{
			}
		}
		else
		{
				
		}
	}
	
	/// <summary>
	/// Item group names. GetItemGroupType matches entries 1 to 3 directly and reaches "AVATAR" only
	/// through the avatar type list.
	/// </summary>
	private string[] m_ItemGroupType = {"AVATAR", "PRESENT", "EVENT", "USABLE"};

	/**
	 * コマンドなど使い返し
	 * 
	 */
	private void TypeCommand(Hashtable _json_data , CWebApi.CSendData _send_data )
	{
		//01
		string[]		search_t	= {"result"};
		
		// A "command" string inside result is first URL-decoded, turning %xx and '+' into
		// characters, and then regex-unescaped. It is only queued with SetCommand; running it is
		// left to a later CommandAction call.
		if(CJson.ContainsKey(_json_data, search_t, false) == false )
		{
			return;
		}

		Hashtable data_t = (Hashtable)_json_data[ search_t[0] ];
		Debug.Log("type_command step 1");
		if(data_t != null)
		{
			Debug.Log("type_command step 2");
			if(CJson.ContainsKey(data_t, "command", false) == false )
			{
				return;
			}
			Debug.Log("type_command step 3");
			if(data_t != null)
			{
				
				if (data_t["command"] != null)
				{
					string str1 = (string)data_t["command"];
					str1 = WWW.UnEscapeURL(str1);
					Debug.Log("command " +str1);
					Debug.Log("type_command step 4" + str1);
					Debug.Log("result_code " + data_t);
					string str = System.Text.RegularExpressions.Regex.Unescape(str1);
					CWebApiCommand.Instance.SetCommand( str );
				}
				else
				{

				}
				
			}
			else
			{
			}
		}
	}

	/// <summary>
	/// Queues downloads for the url, l_url, s_url and m_url fields of result. Each call clears the
	/// manager's stop flag before Download. Any queued task makes ApiAnsCall defer processing, and
	/// step 5 calls this again to re-queue after a failed batch.
	/// </summary>
	private void TypeUrl(Hashtable _json_data , CWebApi.CSendData _send_data )
	{
		//01
		string[]		search_t	= {"result"};
		
		if(CJson.ContainsKey(_json_data, search_t, false) == false )
		{
			return;
		}

		Hashtable data_t = (Hashtable)_json_data[ search_t[0] ];
		if(data_t != null)
		{
			string[]		search2_t 	= {"url"};
			if(CJson.ContainsKey(data_t, search2_t, false) == false )
			{
			}
			else
			if(_send_data.m_type == CWebApiUrl.eTYPE.GET_AVATOR_IMAGE)
			{
				// For avatar images the download is named from the request's quality_level, which
				// must be a boxed int: level 2 gives "avator_2". Every other request type uses
				// "avator_1".
				string str	= (string)data_t[search2_t[0]];
				int i = (int)_send_data.m_hash[APIKEY_NAME_QUALITY_LEVEL];
				Debug.Log( "j_url:" +str);
				CDownloadManager.Instance.setStop(false);
				CDownloadManager.Instance.Download( str , null, "avator_" + i, null, 0 );
			}
			else
			{
				string str	= (string)data_t[search2_t[0]];
				Debug.Log( "j_url:" +str);
				CDownloadManager.Instance.setStop(false);
				CDownloadManager.Instance.Download( str , null, "avator_1", null, 0 );
			}

			string[]		search3_t 	= {"l_url"};
			if(CJson.ContainsKey(data_t, search3_t, false) == false )
				{
				}
			else
				{
				string str	= (string)data_t[search3_t[0]];
				Debug.Log( "j_url:" +str);
				CDownloadManager.Instance.setStop(false);
				CDownloadManager.Instance.Download( str , null, "l_url", null, 0 );
				}

			string[]		search4_t 	= {"s_url"};
			if(CJson.ContainsKey(data_t, search4_t, false) == false )
			{
			}
			else
			{
				string str	= (string)data_t[search4_t[0]];
				Debug.Log( "j_url:" +str);
				CDownloadManager.Instance.setStop(false);
				CDownloadManager.Instance.Download( str , null, "s_url", null, 0 );
			}
			string[]		search5_t 	= {"m_url"};
			if(CJson.ContainsKey(data_t, search5_t, false) == false )
			{
			}
			else
			{
				string str	= (string)data_t[search5_t[0]];
				Debug.Log( "j_url:" +str);
				CDownloadManager.Instance.setStop(false);
				CDownloadManager.Instance.Download( str , null, "m_url", null, 0 );
			}
		}
		else
		{
				
		}

	}

	/// <summary>
	/// m_object_updata_item is invoked once at the end of TypeObject when any player.item object
	/// was processed.
	/// </summary>
	public delegate void	delegate_m_object_updata_item();
	public	delegate_m_object_updata_item	m_object_updata_item;
	public	delegate void	delegate_m_object_updata_item_key( string key );
	public delegate_m_object_updata_item_key m_object_updata_item_key;

	/// <summary>
	/// Stores every entry of the reply's objects list by its type and returns true only when at
	/// least one resource was added to the download temp list. Per-key files go under
	/// &lt;type&gt;/&lt;keys...&gt;/header.json. An object is skipped when any key fails
	/// IsPathSegment. Player items are merged into the group tables, which are saved afterwards.
	/// </summary>
	public	bool TypeObject(Hashtable _json_data , CWebApi.CSendData _send_data)
	{
		string[]		name_tag	= {"objects"};

		//	JSON形式チェック
		if(CJson.ContainsKey(_json_data, name_tag, false) == false )
		{
			return false;
		}
		
		bool bool_item = false;
		bool bool_downloadFlag = false;
		bool bool_album_still_flg = false;    	 
		bool bool_album_voice_flg = false;
		ArrayList	m_j_object_list	= null;

		if(_json_data[ name_tag[0] ]  != null)
		{
			m_j_object_list	= (ArrayList)_json_data[ name_tag[0] ];
		}

		Hashtable result_list = null;
		if (_json_data["result"] != null)
		{
			result_list = (Hashtable)_json_data["result"];
		}
		//	json_data count
		if(m_j_object_list != null)
		{
			if(m_j_object_list.Count > 0)
			{
				int mainrevision = -1;

				// When result carries main_revision, mainrevision_tmp records it and
				// mainrevision_web is raised to it if lower. A stored int.MaxValue is treated as 0
				// and rewritten.
				CWebApi.Instance.ResourceRevisionCheckLoad();
				string[] revisiontag = { "main_revision" };
				CSaveLoadManager.Save("mainrevision_tmp", 0);
				if (result_list != null && CJson.ContainsKey(result_list, revisiontag, false) == true)
				{
					mainrevision = (int)(result_list[revisiontag[0]]);
					CSaveLoadManager.Save("mainrevision_tmp" , mainrevision);
					if (mainrevision > 0)
					{
						int mainrevision_web = CSaveLoadManager.LoadInt("mainrevision_web", false);
						if (mainrevision_web == int.MaxValue)
						{
							CSaveLoadManager.Save("mainrevision_web", 0);
							mainrevision_web = 0;
						}

						if (mainrevision_web < mainrevision)
						{
							CSaveLoadManager.Save("mainrevision_web", mainrevision);
						}
					}
				}
				
				int i;
				for(i = 0; i < m_j_object_list.Count; ++i)
				{
					Hashtable w_object = (Hashtable)m_j_object_list[ i ];
					
					string str			= string.Empty;
					
					if( w_object[ "type" ] != null)
					{
						str = (string)w_object[ "type" ];
					}
					
					// Resources with size 0 or below are ignored. ResourceRevisionCheck results of
					// 0 or 2 (or only 0, for mode 1) add mode 0 and mode 1 entries to the temp
					// download list. Without main_revision, only mode 0 is considered.
					if( str.CompareTo("resource") == 0 )
					{
						string[]		name_tag_2	= {"resource_key" , "resource_type" , "mode" , "sub_revision" , "url" , "mode"};
						// sub_revision, mode and resource_size must be boxed ints and resource_key
						// a string, or the cast throws.
						int n_rev = (int)w_object[name_tag_2[3]];
						string str_key = (string)w_object[name_tag_2[0]];
						int n_mode = (int)w_object[name_tag_2[5]];

						int n_size = (int)w_object["resource_size"];
						if(n_size > 0 )
						{
							if (mainrevision == -1)
							{
								int iRevisiton = CWebApi.Instance.ResourceRevisionCheck(str_key, n_rev, (string)(w_object["resource_type"]));
								if (iRevisiton == 0 || iRevisiton == 2)
								{
									switch (n_mode)
									{
										case 0:
											CDownloadList.ResourceTempDataAdd(str_key, n_mode, n_rev, str, (string)w_object["url"], (string)w_object["resource_type"], n_size);
											bool_downloadFlag = true;
											break;
										case 1:
											break;
										case 2:
											break;
									}
								}
							}
							else
							{
								switch (n_mode)
								{
									case 0:

										int iRevisiton2_0 = CWebApi.Instance.ResourceRevisionCheck(str_key, n_rev, (string)(w_object["resource_type"]));
										if (iRevisiton2_0 == 0 || iRevisiton2_0 == 2)
										{
											CDownloadList.ResourceTempDataAdd(str_key, n_mode, n_rev, str, (string)w_object["url"], (string)w_object["resource_type"], n_size);
											bool_downloadFlag = true;
										}

										break;
									case 1:
										int iRevisiton2_1 = CWebApi.Instance.ResourceRevisionCheck(str_key, n_rev, (string)(w_object["resource_type"]));
										if (iRevisiton2_1 == 0)
										{
											CDownloadList.ResourceTempDataAdd(str_key, n_mode, n_rev, str, (string)w_object["url"], (string)w_object["resource_type"], n_size);
											bool_downloadFlag = true;
										}
										break;
									case 2:

										int iRevisiton2_2 = CWebApi.Instance.ResourceRevisionCheck(str_key, n_rev, (string)(w_object["resource_type"]));
										// Mode 2 deletes the local files instead of downloading.
										// The key's dots become folders, so "chara.face" maps to
										// chara/face, and only when every dot-separated part
										// passes IsPathSegment.
										if (iRevisiton2_2 == 0 && System.Array.TrueForAll(str_key.Split('.'), IsPathSegment))
										{
											string[] files = CFileManager.GetFiles(CFileManager.GetPath(str_key.Replace('.', '/')), CFileManager.TYPE_PATH.TYPE_OTHER);
											if (files != null)
											{
												for (int j = 0; j < files.Length; j++)
												{
													CFileManager.DeleteExe(files[j]);
												}
											}
										}
										break;
								}
							}
						}

					}
					else
					if(str.CompareTo("character.banner") == 0 )
					{
						string str1 = CJson.getString(w_object);
						string str3 = (string)w_object["game_key"];
						string str4 = (string)w_object["character_key"];
						if (IsPathSegment(str3) && IsPathSegment(str4))
						{
							CFileManager.SaveObject( "character.banner" + "/" + str3 + "/" + str4 + "/" + "header.json" , str1  );
						}
					}
					else
					if(str.CompareTo("player.play_status") == 0 )
					{
						string str1 = CJson.getString(w_object ) ;
						CFileManager.SaveObject( str + "/" + "header.json" , str1  );
					}
					else
					if(str.CompareTo("game.status") == 0 )
					{
						string str1 = CJson.getString(w_object ) ;
						string str2 = (string)w_object["game_key"];
						if (IsPathSegment(str2))
						{
							CFileManager.SaveObject( "game.status" + "/" + str2 + "/" + "header.json" , str1  );
						}
					}
					else
					if(str.CompareTo("player.name") == 0 )
					{
						string str1 = CJson.getString(w_object ) ;
						CFileManager.SaveObject( str + "/" + "header.json" , str1  );
					}
					else
						if(str.CompareTo("player.vmail") == 0 )
					{

						string str1 = CJson.getString(w_object ) ;
						CFileManager.SaveObject( str + "/" + "header.json" , str1  );
						
					}
					else
					if(str.CompareTo("acquisition.item") == 0 )
					{
						
						string str1 = CJson.getString(w_object ) ;
						CFileManager.SaveObject( str + "/" + "header.json" , str1  );
					}
					else
					if(str.CompareTo("character.status") == 0 )
					{
						string str1 = CJson.getString(w_object ) ;
						string str3 = (string)w_object["game_key"];
						string str4 = (string)w_object["character_key"];	
						if (IsPathSegment(str3) && IsPathSegment(str4))
						{
							CFileManager.SaveObject( "character.status" + "/" + str3 + "/" + str4 + "/" + "header.json" , str1  );
						}
					}
					else
					if(str.CompareTo("character.room") == 0 )
					{
						string str1 = CJson.getString(w_object ) ;
						string str3 = (string)w_object["game_key"];
						string str4 = (string)w_object["character_key"];	
						if (IsPathSegment(str3) && IsPathSegment(str4))
						{
							CFileManager.SaveObject( "character.room" + "/" + str3 + "/" + str4 + "/" + "header.json" , str1  );
						}
						
					}
					else
					if(str.CompareTo("player.equip_item") == 0 )
					{
						string str1 = CJson.getString(w_object ) ;
						// Equipped items are filed by their numeric slot, for example index 3
						// gives player.equip_item/3/header.json.
						string str2 =  (int)w_object["equip_index"] +"";//分別けれるように
						CFileManager.SaveObject( str + "/" + str2 + "/" + "header.json" , str1  );
					}
					else
					if(str.CompareTo("player.item") == 0 )
					{
						//object_updata_item のデリゲート呼び出しは全部の処理完了後に呼びだすよう変更する！
						bool_item = true;
						// Item counts are merged into the group table first; the per-item header
						// file is written afterwards.
						TypeObjectItem(w_object);
						string str1 = CJson.getString(w_object ) ;
						string str2 = (string)w_object["item_key"];
						if (IsPathSegment(str2))
						{
							CFileManager.SaveObject( str + "/" + str2 + "/" + "header.json" , str1  );
						}
					}
					else
					if(str.CompareTo("player.wallet") == 0 )
					{
						string str1 = CJson.getString(w_object ) ;
						CFileManager.SaveObject( str + "/" +  "header.json" , str1  );
						// Saving the wallet also refreshes the item display through the common
						// manager.
						CCommonManager.Instance.UpdateItem();
					}
					else
					if(str.CompareTo("acquisition.wallet") == 0 )
					{
						string str1 = CJson.getString(w_object ) ;
						CFileManager.SaveObject( str + "/" + "header.json" , str1  );
					}

					else
					if(str.CompareTo("scenario.pass") == 0 )
					{
						
						string str1 = CJson.getString(w_object ) ;
						string str3 = (string)w_object["scenario_key"];
						string str4 = (string)w_object["pass_key"];
						string str5 = (string)w_object["game_key"];
						if (IsPathSegment(str5) && IsPathSegment(str3) && IsPathSegment(str4))
						{
							CFileManager.SaveObject( str + "/" + str5 + "/" + str3 + "/" + str4 + "/" + "header.json" , str1  );
						}
					}
					else
					if(str.CompareTo("character.album_still") == 0 )
					{
						bool_album_still_flg = true;
					   	
						string str1 = CJson.getString(w_object ) ;
						string str3 = (string)w_object["game_key"];
						string str4 = (string)w_object["character_key"];
						string str5 = (string)w_object["album_still_key"];
						
						if (IsPathSegment(str3) && IsPathSegment(str4) && IsPathSegment(str5))
						{
							CFileManager.SaveObject( str + "/" + str3 + "/" + str4 + "/" + str5 + "/" + "header.json" , str1);
						}
						}
					else
					if(str.CompareTo("character.album_voice") == 0 )
					{
						bool_album_voice_flg = true;
						
						string str1 = CJson.getString(w_object ) ;
						string str3 = (string)w_object["game_key"];
						string str4 = (string)w_object["character_key"];
						string str5 = (string)w_object["album_voice_key"];
						if (IsPathSegment(str3) && IsPathSegment(str4) && IsPathSegment(str5))
						{
							CFileManager.SaveObject( str + "/" + str3 + "/" + str4 + "/" + str5 + "/" + "header.json" , str1  );
						}
					}
					else
						if(str.CompareTo("player.batch_status") == 0 )
					{
						// The three badge counts must be boxed ints; nothing is written to a file
						// for this type.
						int liew = (int)w_object["mypage"];
						CCommonManager.Instance.SetBadge(CCommon6Tab.eBADGE.MYPAGE,liew);
						int liew1 = (int)w_object["myroom"];
						CCommonManager.Instance.SetBadge(CCommon6Tab.eBADGE.MYROOM,liew1);
						int liew2 = (int)w_object["character_room"];
						CCommonManager.Instance.SetBadge(CCommon6Tab.eBADGE.KARE,liew2);
						
					}
					else
						if(str.CompareTo("character.album") == 0 )
					{
						string str1 = CJson.getString(w_object ) ;
						string str3 = (string)w_object["character_key"];
						if (IsPathSegment(str3))
						{
							CFileManager.SaveObject( str + "/" + str3 + "/" + "header.json" , str1  );
						}
					}
				}
				
				// Resources to fetch are saved as resource_list/<type>.tmp before the temp list is
				// cleared at the end.
				if( bool_downloadFlag == true && _send_data != null)
				{
					CDownloadList.ResourceTempDataSave("resource_list/" , _send_data.m_type + ".tmp");
				}
			}
		}
		else
		{
				
		}
			
		// Group tables are written back on every call, whether or not any item changed.
		TypeObjectItemSave();
		
		if(bool_item && m_object_updata_item != null)
		{
			m_object_updata_item();
		}
		
		if(bool_album_still_flg == false && bool_album_voice_flg == true)
		{
		}
		// mainrevision advances only when nothing needed downloading. For example, a tmp of 12
		// over a stored 10 saves 12. In both branches the in-memory temp list is cleared.
		if(bool_downloadFlag) {
			CDownloadList.ResourceTempDataClear();
			return bool_downloadFlag;
		} else {
			int mainrevision = CSaveLoadManager.LoadInt("mainrevision_tmp", false);
			if (mainrevision > 0)
			{
				int mainrevision_web = CSaveLoadManager.LoadInt("mainrevision", false);
				if (mainrevision_web < mainrevision)
				{
					CSaveLoadManager.Save("mainrevision", mainrevision);
				}
			}
			CSaveLoadManager.Save("mainrevision_tmp", 0);
			CDownloadList.ResourceTempDataClear();
			return bool_downloadFlag;
		}
	}

	//ツール側で オブジェクトのデータを一度に取得しないことがわかったので
	//オブジェクト処理を２段階に分ける＝＞アバター、アイテムに限って
	
	//はじめは
	//db143.player_item テーブル側にアバター、アイテム類は一時保存
	
	//２段階目
	//一時保存していたデータで
	//アバター、アイテムをdb143.※テーブル側に格納する処理
	
	//アバター、アイテム以外の持ち物はアイテムの役目がないので
	//表示する画面もないしで
	//一時保存はなし
	private void TypeObjectItemSave()
	{
		// Writes each loaded group table to player.item/<group>.json.
		foreach(DictionaryEntry pair in m_objyect_item_table)
		{
			string path = "player.item/" + pair.Key + ".json";
			CAvatarDataObject.AvatarDataSave( (Hashtable)pair.Value , path );
		}
	}

	/**
	 *　アバター、アイテムだけを、db143.player_item テーブル側に格納
	 *　ここにきて元からあったらパラメータを加算
	 * 
	 */
	private void TypeObjectItem(Hashtable _j_objects_t)
	{
		// The item must carry string player_item_type, item_key and inc_date, and boxed int count
		// and know. A batch_status value replaces know and flags the avatar badge for update.
		string str_type		= (string)_j_objects_t[ "player_item_type" ];
		string str_key		= (string)_j_objects_t[ "item_key" ];
		int c = (int)_j_objects_t["count"];
		int know = (int)_j_objects_t["know"];

		string str_date		= (string)_j_objects_t[ "inc_date" ];

		if( _j_objects_t.ContainsKey( "batch_status" ) == true )
		{

			know = (int)_j_objects_t[ "batch_status" ];
			CAvatarManager.Instance.SetUpdateBadgeFlg(true);

		}

		// The group table is loaded from its save on first use, or started empty, and stays cached
		// in m_objyect_item_table.
		string key = GetItemGroupType(str_type);
		if( m_objyect_item_table.ContainsKey(key) == false )
		{
			//セーブファイルがあるか
			//ない場合は新規
			string path = "player.item/" + key + ".json";
			Hashtable work = CAvatarDataObject.AvatarDataLoad(path);
			if(work != null)
			{
				//あり
				m_objyect_item_table.Add(key  , work );
			}
			else
			{
				//新規
				m_objyect_item_table.Add(key  , new Hashtable() );
			}
		}

		Hashtable item_t = (Hashtable)m_objyect_item_table[key];
		CAvatarDataObject.AvatarDataUpdate( item_t , str_type , str_key , str_date , c , know  );
	}

	private static bool IsPathSegment(string _name)
	{
		// Accepts a name usable as one folder level. It rejects null, empty, "." and "..", and any
		// name with '/' or '\'; "room_01" passes and "a/b" fails.
		return !string.IsNullOrEmpty(_name) && _name != "." && _name != ".."
			&& _name.IndexOfAny(new char[] { '/', '\\' }) < 0;
	}

	private string GetItemGroupType(string _item_type)
	{
		// Any type in the avatar type list maps to AVATAR. Otherwise "PRESENT", "EVENT" or
		// "USABLE" map to themselves, and everything else, including the literal "AVATAR" if it is
		// not in that list, maps to EVENT.
		for( int i = 0; i < CAvatarManager.Instance.AVATAR_TYPE_NAME.Length; ++i)
		{
			if (CAvatarManager.Instance.AVATAR_TYPE_NAME[i] == _item_type)
			{
				return "AVATAR";
			}
		}

		for( int i = 1; i < m_ItemGroupType.Length; ++i)
		{
			if( m_ItemGroupType[i] == _item_type)
			{
				return m_ItemGroupType[i];
			}
		}

		return "EVENT";
	}

	public void ClearItemDataTable()
	{
		// Empties each group table before dropping them, so any other holder of those Hashtables
		// also sees them empty.
		for( int i = 0; i < m_ItemGroupType.Length; ++i)
		{
			if( m_objyect_item_table.ContainsKey((m_ItemGroupType[i])) == true )
			{
				Hashtable item_t = (Hashtable)m_objyect_item_table[m_ItemGroupType[i]];
				item_t.Clear();
			}
		}
		m_objyect_item_table.Clear();
	}
}
