using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// WebAPI 通信クラス
/// 送信データ(CSendData)を順番に WWWForm で POST し、受信結果を CWebApiUserData.ApiAnsCall に渡す
/// </summary>
public class CWebApi : MonoBehaviour
{
	public const int WEBAPI_NO_ERROR = 0;

	public enum eERROR_CODE
	{
		NO_HOST				= -100000,	// サーバーに接続できない（リトライ）
		DOWNLOAD_ERROR		= -200000,	// 受信データが読み込めない
		NAME_FORMAT			= 20010,	// 名前の形式エラー
		OBJECT_UPDATE		= 60010,	// オブジェクト更新（update_count を更新して再送）
		INTERNAL_ERROR_4	= 91000,	// プレイヤーデータなし
		PLAYER_ID_OTHER		= 94000,	// アカウント引き継ぎが実行されたアカウント
		UPDATE				= 95000,	// アプリのアップデート
		REVISION			= 96000,	// データの更新
		RETRY_ERROR			= 97000,	// リトライ
	}

	public class CSendData
	{
		public CWebApiUrl.eTYPE				m_type;
		public string						m_url;
		public Hashtable					m_hash;		// POST データ
		public string						m_text;		// 受信テキスト
		public CWebApiUserDataDelegate		m_delegate;
		public bool							m_bExecutionAPI;	// URL 指定で送信（リトライは CreateWork で）
		public bool							m_bLoadError;	// 受信データが読み込めない
		public bool							m_bSuccess;		// 通信成功
	}

	//送信待ちリスト（先頭が送信中）
	private List<CSendData> m_work_list = new List<CSendData>();
	private bool m_bSend = false;

	private CWebApiPostData m_post_data = new CWebApiPostData();
	private CWebApiUrl m_api_url = new CWebApiUrl();

	private static CWebApi instance;
	public static CWebApi Instance {
		get {
			if (instance == null) {
				instance = new GameObject("CWebApi").AddComponent<CWebApi>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	/// <summary>
	/// 通信中か（シーン移動させない）
	/// </summary>
	public bool CheckMove()
	{
		return m_work_list.Count > 0;
	}

	/// <summary>
	/// 送信データを作って送信待ちに積む
	/// </summary>
	public void CreateWork(CWebApiUserDataDelegate _delegate, string _url, Hashtable _hash, CWebApiUrl.eTYPE _type)
	{
		CSendData work = new CSendData();
		work.m_type = _type;
		work.m_url = _url;
		work.m_hash = _hash;
		work.m_delegate = _delegate;
		work.m_bExecutionAPI = (_type == CWebApiUrl.eTYPE.NO);
		m_work_list.Add(work);
	}

	void Update()
	{
		if (m_bSend == false && m_work_list.Count > 0) {
			StartCoroutine(SendWork(m_work_list[0]));
		}
	}

	private IEnumerator SendWork(CSendData _work)
	{
		m_bSend = true;
		WWWForm form = new WWWForm();
		m_post_data.WWWFormToHash(form, _work.m_hash);
		WWW www = new WWW(_work.m_url, form);
		yield return www;

		//サーバーの返事がない：NO_HOST　返事が読めない：DOWNLOAD_ERROR
		bool answered = www.error == null || (www.responseHeaders != null && www.responseHeaders.Count > 0);
		_work.m_bSuccess = answered;
		_work.m_bLoadError = answered && (www.error != null || www.text.IndexOf('{') < 0);
		_work.m_text = (_work.m_bSuccess && !_work.m_bLoadError) ? www.text : null;

		m_work_list.Remove(_work);
		m_bSend = false;
		CWebApiUserData.Instance.ApiAnsCall(_work);
	}

	//-----------------------------------------------------------------------------
	// リソースのリビジョン
	//-----------------------------------------------------------------------------
	public void ResourceRevisionCheckLoad()
	{
		CDownloadList.ResourceRevisionDataLoad();
	}

	/// <summary>
	/// 0:新規データ 1:最新 2:更新データ
	/// </summary>
	public int ResourceRevisionCheck(string _key, int _rev, string _type)
	{
		switch (CDownloadList.ResourceRevisionCheck(_key, _rev, _type)) {
			case CDownloadList.eRVER_DATA_STATE.NEWDATA:
				return 0;
			case CDownloadList.eRVER_DATA_STATE.UPDATE:
				return 2;
		}
		return 1;
	}

	//-----------------------------------------------------------------------------
	// 各API
	//-----------------------------------------------------------------------------
	private void Send(CWebApiUserDataDelegate _delegate, CWebApiUrl.eTYPE _type, Hashtable _hash)
	{
		CreateWork(_delegate, m_api_url.GetURLApi(_type), _hash, _type);
	}

	public void SendRegist(CWebApiUserDataDelegate _delegate) { Send(_delegate, CWebApiUrl.eTYPE.REGIST, m_post_data.GetPostDataHashRegist()); }
	public void SendReregist(CWebApiUserDataDelegate _delegate) { Send(_delegate, CWebApiUrl.eTYPE.REREGIST, m_post_data.GetPostDataHashReregist()); }
	public void SendCheckRevision(CWebApiUserDataDelegate _delegate) { Send(_delegate, CWebApiUrl.eTYPE.CHECK_REVISION, m_post_data.GetPostDataHashCheckRevision()); }
	public void SendInitGame(CWebApiUserDataDelegate _delegate) { Send(_delegate, CWebApiUrl.eTYPE.INIT_GAME, m_post_data.GetPostDataHashInitGame()); }
	public void SendGetProductidList(CWebApiUserDataDelegate _delegate) { Send(_delegate, CWebApiUrl.eTYPE.GET_PRODUCTID_LIST, m_post_data.GetPostDataHashGetProductidList()); }
	public void SendCancelTakeOverKey(CWebApiUserDataDelegate _delegate) { Send(_delegate, CWebApiUrl.eTYPE.CANCEL_TAKEOVER, m_post_data.GetPostDataHashCancelTakeover()); }
	public void SendGetAllPlayerData(CWebApiUserDataDelegate _delegate) { Send(_delegate, CWebApiUrl.eTYPE.GET_ALL_PLAYER_DATA, m_post_data.GetPostDataHashGetAllPlayerData()); }
	public void SendGetLoginBonus(CWebApiUserDataDelegate _delegate) { Send(_delegate, CWebApiUrl.eTYPE.LOGIN_BONUS, m_post_data.GetPostDataHashGetLoginBonus()); }
	public void SendForcingADV(CWebApiUserDataDelegate _delegate) { Send(_delegate, CWebApiUrl.eTYPE.FORCING_ADV, m_post_data.GetPostDataHashForcingADV()); }
	public void SendGetPlayerBatchStatus(CWebApiUserDataDelegate _delegate) { Send(_delegate, CWebApiUrl.eTYPE.GET_PLAYER_BATCH_STATUS, m_post_data.GetPlayerBatchStatus()); }
	public void SendRestoreAllData(CWebApiUserDataDelegate _delegate) { Send(_delegate, CWebApiUrl.eTYPE.RESTORE_ALL_DATA, m_post_data.GetPostDataHashRestoreAllData()); }
	public void SendRefreshItemList(CWebApiUserDataDelegate _delegate) { Send(_delegate, CWebApiUrl.eTYPE.REFRESH_ITEM_LIST, m_post_data.RefreshItemList()); }
	public void SendInformationList(CWebApiUserDataDelegate _delegate) { Send(_delegate, CWebApiUrl.eTYPE.INFORMATION_LIST, m_post_data.InformationList()); }

	public void SendInitLoadFinish(CWebApiUserDataDelegate _delegate, string _game_key) { Send(_delegate, CWebApiUrl.eTYPE.INIT_LOAD_FINISH, m_post_data.GetPostDataHashInitLoadFinish(_game_key)); }
	public void SendPlayScenario(CWebApiUserDataDelegate _delegate, string _target_key) { Send(_delegate, CWebApiUrl.eTYPE.PLAY_SCENARIO, m_post_data.GetPostDataHashPlayScenario(_target_key)); }
	public void SendFinishScenario(CWebApiUserDataDelegate _delegate, string _target_key) { Send(_delegate, CWebApiUrl.eTYPE.FINISH_SCENARIO, m_post_data.GetPostDataHashFinishScenario(_target_key)); }
	public void SendUseItem(CWebApiUserDataDelegate _delegate, string _item_key) { Send(_delegate, CWebApiUrl.eTYPE.USE_ITEM, m_post_data.GetPostDataHashUseItem(_item_key)); }
	public void SendCreateTakeOverKey(CWebApiUserDataDelegate _delegate, string _takeover_data) { Send(_delegate, CWebApiUrl.eTYPE.CREATE_TAKEOVER_KEY, m_post_data.GetPostDataHashCreateTakeoverKey(_takeover_data)); }
	public void SendExecuteTakeOverKey(CWebApiUserDataDelegate _delegate, string _takeover_key) { Send(_delegate, CWebApiUrl.eTYPE.EXECUTE_TAKEOVER, m_post_data.GetPostDataHashExecuteTakeover(_takeover_key)); }
	public void SendSendVmail(CWebApiUserDataDelegate _delegate, string _vmail_key) { Send(_delegate, CWebApiUrl.eTYPE.SEND_VMAIL, m_post_data.GetPostDataHashSendVmail(_vmail_key)); }

	public void SendInitPlayer(CWebApiUserDataDelegate _delegate, string _first_name, string _second_name) { Send(_delegate, CWebApiUrl.eTYPE.INIT_PLAYER, m_post_data.GetPostDataHashInitPlayer(_first_name, _second_name)); }
	public void SendSetPlayerName(CWebApiUserDataDelegate _delegate, string _first_name, string _second_name) { Send(_delegate, CWebApiUrl.eTYPE.SET_PLAYER_NAME, m_post_data.GetPostDataHashSetPlayerName(_first_name, _second_name)); }
	public void SendEnterCharacterRoom(CWebApiUserDataDelegate _delegate, string _game_key, string _character_key) { Send(_delegate, CWebApiUrl.eTYPE.ENTER_CHARACTER_ROOM, m_post_data.GetPostDataHashEnterCharacterRoom(_game_key, _character_key)); }
	public void SendGetLoveDetailInfo(CWebApiUserDataDelegate _delegate, string _game_key, string _character_key) { Send(_delegate, CWebApiUrl.eTYPE.GET_LOVE_DETAIL_INFO, m_post_data.GetPostDataHashGetLoveDetailInfo(_game_key, _character_key)); }
	public void SendEquipAvatar(CWebApiUserDataDelegate _delegate, string _equip_index, string _item_key) { Send(_delegate, CWebApiUrl.eTYPE.EQUIP_AVATAR, m_post_data.EquipAvatar(_equip_index, _item_key)); }

	public void SendSetAlbumStillFlag(CWebApiUserDataDelegate _delegate, string _game_key, string _character_key, string _album_still_key) { Send(_delegate, CWebApiUrl.eTYPE.SET_ALBUM_STILL_FLAG, m_post_data.GetPostDataHashSetAlbumStillFlag(_game_key, _character_key, _album_still_key)); }
	public void SendSetAlbumVoiceFlag(CWebApiUserDataDelegate _delegate, string _game_key, string _character_key, string _album_voice_key) { Send(_delegate, CWebApiUrl.eTYPE.SET_ALBUM_VOICE_FLAG, m_post_data.GetPostDataHashSetAlbumVoiceFlag(_game_key, _character_key, _album_voice_key)); }
	public void SendGetQuestStatus(CWebApiUserDataDelegate _delegate, string _game_key, string _character_key, string _quest_key) { Send(_delegate, CWebApiUrl.eTYPE.GET_QUEST_STATUS, m_post_data.GetPostDataHashGetQuestStatus(_game_key, _character_key, _quest_key)); }
	public void SendSetScenarioPass(CWebApiUserDataDelegate _delegate, string _game_key, string _scenario_key, string _pass_key, string _pass_type, string _values) { Send(_delegate, CWebApiUrl.eTYPE.SET_SCENARIO_PASS, m_post_data.GetPostDataHashSetScenarioPass(_game_key, _scenario_key, _pass_key, _pass_type, _values)); }
	public void SendPresentItem(CWebApiUserDataDelegate _delegate, string _game_key, string _character_key, string _item_key, int _count) { Send(_delegate, CWebApiUrl.eTYPE.PRESENT_ITEM, m_post_data.GetPostDataHashPresentItem(_game_key, _character_key, _item_key, _count)); }
	public void SendReceiptJewel(CWebApiUserDataDelegate _delegate, string _receipts, string _signature, string _buy_log, int _return_purchase) { Send(_delegate, CWebApiUrl.eTYPE.SEND_RECEIPT_JEWEL, m_post_data.GetPostDataHashSendReceiptJewel(_receipts, _signature, _buy_log, _return_purchase)); }

	public void SendBuyShopSet(CWebApiUserDataDelegate _delegate, string _shop_set_key, int _count) { Send(_delegate, CWebApiUrl.eTYPE.BUY_SHOP_SET, m_post_data.GetPostDataHashBuyShopSet(_shop_set_key, _count)); }
	public void SendSaleItem(CWebApiUserDataDelegate _delegate, string _item_key, int _count) { Send(_delegate, CWebApiUrl.eTYPE.SALE_ITEM, m_post_data.GetPostDataHashSaleItem(_item_key, _count)); }
	public void SendGetAvatorImage(CWebApiUserDataDelegate _delegate, string _item_key, int _quality_level) { Send(_delegate, CWebApiUrl.eTYPE.GET_AVATOR_IMAGE, m_post_data.GetPostDataHashGetAvatorImage(_item_key, _quality_level)); }
	public void SendBuyCapsule(CWebApiUserDataDelegate _delegate, string _capsule_key, int _capsule_index) { Send(_delegate, CWebApiUrl.eTYPE.BUY_CAPSULE, m_post_data.GetPostDataHashBuyCapsule(_capsule_key, _capsule_index)); }
	public void SendSetEquipAvatorItem(CWebApiUserDataDelegate _delegate, int _equip_index, string _item_key) { Send(_delegate, CWebApiUrl.eTYPE.EQUIP_AVATOR_ITEM, m_post_data.GetPostDataHashEquipAvatorItem(_equip_index, _item_key)); }
	public void SendDeleteVmail(CWebApiUserDataDelegate _delegate, int _vmail_id) { Send(_delegate, CWebApiUrl.eTYPE.DELETE_VMAIL, m_post_data.GetPostDataHashDeleteVmail(_vmail_id)); }
	public void SendOpenVmail(CWebApiUserDataDelegate _delegate, int _vmail_id) { Send(_delegate, CWebApiUrl.eTYPE.OPEN_VMAIL, m_post_data.GetPostDataHashOpenVmail(_vmail_id)); }

	public void SendGetItemList(CWebApiUserDataDelegate _delegate, Hashtable _item_key) { Send(_delegate, CWebApiUrl.eTYPE.GET_ITEM_LIST, m_post_data.GetItemList(_item_key)); }
	public void SendDeleteAvatarBatch(CWebApiUserDataDelegate _delegate, Hashtable _item_key) { Send(_delegate, CWebApiUrl.eTYPE.DELETE_AVATAR_BATCH, m_post_data.DeleteAvatarBatch(_item_key)); }
	public void SendDeleteAvatarBatch(CWebApiUserDataDelegate _delegate, string _item_key) { Send(_delegate, CWebApiUrl.eTYPE.DELETE_AVATAR_BATCH, m_post_data.DeleteAvatarBatch(_item_key)); }
	public void SendAcceptanceGet(CWebApiUserDataDelegate _delegate, Hashtable _acceptance_id) { Send(_delegate, CWebApiUrl.eTYPE.ACCEPTANCE_GET, m_post_data.AcceptanceGet(_acceptance_id)); }
	public void SendAcceptanceGet(CWebApiUserDataDelegate _delegate, string _acceptance_id) { Send(_delegate, CWebApiUrl.eTYPE.ACCEPTANCE_GET, m_post_data.AcceptanceGet(_acceptance_id)); }
	public void SendAcceptanceDel(CWebApiUserDataDelegate _delegate, Hashtable _acceptance_id) { Send(_delegate, CWebApiUrl.eTYPE.ACCEPTANCE_DEL, m_post_data.AcceptanceDel(_acceptance_id)); }
	public void SendAcceptanceDel(CWebApiUserDataDelegate _delegate, string _acceptance_id) { Send(_delegate, CWebApiUrl.eTYPE.ACCEPTANCE_DEL, m_post_data.AcceptanceDel(_acceptance_id)); }
}
