using System.Collections;
using UnityEngine;

// SKELETON (wip): signatures only, filled by issue 4.
public class CWebApi
{
	public const int WEBAPI_NO_ERROR = 0;

	public enum eERROR_CODE
	{
		NO_HOST = 1,
		RETRY_ERROR = 2,
		UPDATE = 3,
		REVISION = 4,
		DOWNLOAD_ERROR = 5,
		NAME_FORMAT = 6,
		OBJECT_UPDATE = 60010,
		INTERNAL_ERROR_4 = 91000,
		PLAYER_ID_OTHER = 94000,
	}

	public class CSendData
	{
		public CWebApiUrl.eTYPE m_type;
		public string m_url;
		public Hashtable m_hash;
		public string m_text;
		public CWebApiUserDataDelegate m_delegate;
		public bool m_bExecutionAPI;
		public bool m_bLoadError;
		public bool m_bSuccess;
	}

	private static CWebApi instance;
	public static CWebApi Instance { get { if (instance == null) instance = new CWebApi(); return instance; } }

	private static System.Exception Todo() { return new System.NotImplementedException("CWebApi (issue 4)"); }

	public bool CheckMove() { throw Todo(); }
	public void CreateWork(CWebApiUserDataDelegate _delegate, string _url, Hashtable _hash, CWebApiUrl.eTYPE _type) { throw Todo(); }
	public void ResourceRevisionCheckLoad() { throw Todo(); }
	public int ResourceRevisionCheck(string _key, int _rev, string _type) { throw Todo(); }

	public void SendRegist(CWebApiUserDataDelegate _delegate) { throw Todo(); }
	public void SendReregist(CWebApiUserDataDelegate _delegate) { throw Todo(); }
	public void SendCheckRevision(CWebApiUserDataDelegate _delegate) { throw Todo(); }
	public void SendInitGame(CWebApiUserDataDelegate _delegate) { throw Todo(); }
	public void SendGetProductidList(CWebApiUserDataDelegate _delegate) { throw Todo(); }
	public void SendCancelTakeOverKey(CWebApiUserDataDelegate _delegate) { throw Todo(); }
	public void SendGetAllPlayerData(CWebApiUserDataDelegate _delegate) { throw Todo(); }
	public void SendGetLoginBonus(CWebApiUserDataDelegate _delegate) { throw Todo(); }
	public void SendForcingADV(CWebApiUserDataDelegate _delegate) { throw Todo(); }
	public void SendGetPlayerBatchStatus(CWebApiUserDataDelegate _delegate) { throw Todo(); }
	public void SendRestoreAllData(CWebApiUserDataDelegate _delegate) { throw Todo(); }
	public void SendRefreshItemList(CWebApiUserDataDelegate _delegate) { throw Todo(); }
	public void SendInformationList(CWebApiUserDataDelegate _delegate) { throw Todo(); }
	public void SendInitLoadFinish(CWebApiUserDataDelegate _delegate, string _a) { throw Todo(); }
	public void SendPlayScenario(CWebApiUserDataDelegate _delegate, string _a) { throw Todo(); }
	public void SendFinishScenario(CWebApiUserDataDelegate _delegate, string _a) { throw Todo(); }
	public void SendUseItem(CWebApiUserDataDelegate _delegate, string _a) { throw Todo(); }
	public void SendCreateTakeOverKey(CWebApiUserDataDelegate _delegate, string _a) { throw Todo(); }
	public void SendExecuteTakeOverKey(CWebApiUserDataDelegate _delegate, string _a) { throw Todo(); }
	public void SendSendVmail(CWebApiUserDataDelegate _delegate, string _a) { throw Todo(); }
	public void SendInitPlayer(CWebApiUserDataDelegate _delegate, string _a, string _b) { throw Todo(); }
	public void SendSetPlayerName(CWebApiUserDataDelegate _delegate, string _a, string _b) { throw Todo(); }
	public void SendEnterCharacterRoom(CWebApiUserDataDelegate _delegate, string _a, string _b) { throw Todo(); }
	public void SendGetLoveDetailInfo(CWebApiUserDataDelegate _delegate, string _a, string _b) { throw Todo(); }
	public void SendEquipAvatar(CWebApiUserDataDelegate _delegate, string _a, string _b) { throw Todo(); }
	public void SendSetAlbumStillFlag(CWebApiUserDataDelegate _delegate, string _a, string _b, string _c) { throw Todo(); }
	public void SendSetAlbumVoiceFlag(CWebApiUserDataDelegate _delegate, string _a, string _b, string _c) { throw Todo(); }
	public void SendGetQuestStatus(CWebApiUserDataDelegate _delegate, string _a, string _b, string _c) { throw Todo(); }
	public void SendSetScenarioPass(CWebApiUserDataDelegate _delegate, string _a, string _b, string _c, string _d, string _e) { throw Todo(); }
	public void SendPresentItem(CWebApiUserDataDelegate _delegate, string _a, string _b, string _c, int _d) { throw Todo(); }
	public void SendReceiptJewel(CWebApiUserDataDelegate _delegate, string _a, string _b, string _c, int _d) { throw Todo(); }
	public void SendBuyShopSet(CWebApiUserDataDelegate _delegate, string _a, int _b) { throw Todo(); }
	public void SendSaleItem(CWebApiUserDataDelegate _delegate, string _a, int _b) { throw Todo(); }
	public void SendGetAvatorImage(CWebApiUserDataDelegate _delegate, string _a, int _b) { throw Todo(); }
	public void SendBuyCapsule(CWebApiUserDataDelegate _delegate, string _a, int _b) { throw Todo(); }
	public void SendSetEquipAvatorItem(CWebApiUserDataDelegate _delegate, int _a, string _b) { throw Todo(); }
	public void SendDeleteVmail(CWebApiUserDataDelegate _delegate, int _a) { throw Todo(); }
	public void SendOpenVmail(CWebApiUserDataDelegate _delegate, int _a) { throw Todo(); }
	public void SendGetItemList(CWebApiUserDataDelegate _delegate, Hashtable _a) { throw Todo(); }
	public void SendDeleteAvatarBatch(CWebApiUserDataDelegate _delegate, Hashtable _a) { throw Todo(); }
	public void SendDeleteAvatarBatch(CWebApiUserDataDelegate _delegate, string _a) { throw Todo(); }
	public void SendAcceptanceGet(CWebApiUserDataDelegate _delegate, Hashtable _a) { throw Todo(); }
	public void SendAcceptanceGet(CWebApiUserDataDelegate _delegate, string _a) { throw Todo(); }
	public void SendAcceptanceDel(CWebApiUserDataDelegate _delegate, Hashtable _a) { throw Todo(); }
	public void SendAcceptanceDel(CWebApiUserDataDelegate _delegate, string _a) { throw Todo(); }
}
