using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 課金プラグイン(GoogleIAB)の結果受信(GoogleIABManagerのイベント)
/// 結果はStatusType等に保持し、CAddOnが毎フレーム参照する
/// </summary>
public class GoogleIABEventListener : MonoBehaviour
{
	public enum IAB_SPSTATE { OK, READY, RETRY, INIT_START, INIT_SUCCESS, SETUP_FAIL, UNSUPPORTED, IABH_INIT_ERROR, IAB_NO_INITIALIZE }
	public enum Status_Type { NONE, PURCHASE_OK, PURCHASE_FAILED, RESTORE_OK, RESTORE_FAILED, CONSUME_OK, CONSUME_FAILED }

	private static GoogleIABEventListener instance;
	public static GoogleIABEventListener Instance
	{
		get {
			if(instance == null) {
				instance = new GameObject("GoogleIABEventListener").AddComponent<GoogleIABEventListener>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	public IAB_SPSTATE m_iabsupport = IAB_SPSTATE.IAB_NO_INITIALIZE;	// 課金サポート状態
	public Status_Type StatusType;											// 最後に受けた結果
	public string m_game_api_receiptdata;									// 購入レシート "addon_id&receipt&signature"
	public string m_error;													// 失敗内容
	public List<string> m_restorelist = new List<string>();				// 未消費のレシート
	public List<GooglePurchase> m_purchases = new List<GooglePurchase>();	// 未消費の購入

	void OnEnable()
	{
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}

	void OnDisable()
	{
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}

	/// <summary>
	/// 前回の結果を忘れる(次の結果を待つ)
	/// </summary>
	public void StateReset()
	{
		StatusType = Status_Type.NONE;
		m_game_api_receiptdata = string.Empty;
		m_error = string.Empty;
		m_restorelist = new List<string>();
		m_purchases = new List<GooglePurchase>();
	}

	void billingSupportedEvent()
	{
		m_iabsupport = IAB_SPSTATE.OK;
	}

	void billingNotSupportedEvent( string _error )
	{
		if( m_iabsupport == IAB_SPSTATE.SETUP_FAIL || m_iabsupport == IAB_SPSTATE.UNSUPPORTED ) {
			m_iabsupport = IAB_SPSTATE.IABH_INIT_ERROR;		// ショップの再接続(ReInit)も失敗した
		} else {
			m_iabsupport = IAB_SPSTATE.RETRY;				// タイトルがGoogleアカウントの登録を促して再接続する
		}
	}

	// CAddOnがリストを参照したまま使うので、リストは書き換えずに作り直す
	void queryInventorySucceededEvent( List<GooglePurchase> _purchases, List<GoogleSkuInfo> _skus )
	{
		SetPurchases( _purchases );
		StatusType = Status_Type.RESTORE_OK;
	}

	void queryInventoryFailedEvent( string _error )
	{
		Failed( _error, Status_Type.RESTORE_FAILED );
	}

	void purchaseSucceededEvent( GooglePurchase _purchase )
	{
		m_game_api_receiptdata = Receipt( _purchase );
		SetPurchases( new List<GooglePurchase>{ _purchase } );
		StatusType = Status_Type.PURCHASE_OK;
	}

	void purchaseFailedEvent( string _error )
	{
		Failed( _error, Status_Type.PURCHASE_FAILED );		// CAddOn.onFailedがエラーコードを取り出す "... (response: コード:説明)"
	}

	void consumePurchaseSucceededEvent( GooglePurchase _purchase )
	{
		List<GooglePurchase> rest = new List<GooglePurchase>( m_purchases );
		rest.RemoveAll( p => p.productId == _purchase.productId );
		SetPurchases( rest );
		StatusType = Status_Type.CONSUME_OK;
	}

	void consumePurchaseFailedEvent( string _error )
	{
		Failed( _error, Status_Type.CONSUME_FAILED );
	}

	void Failed( string _error, Status_Type _type )
	{
		if( m_iabsupport == IAB_SPSTATE.RETRY ) {
			m_iabsupport = IAB_SPSTATE.UNSUPPORTED;		// 課金が使えないと答えた: ショップは次の購入の前に再接続する
		}
		m_error = _error;
		StatusType = _type;
	}

	void SetPurchases( List<GooglePurchase> _purchases )
	{
		m_purchases = new List<GooglePurchase>( _purchases );
		m_restorelist = m_purchases.ConvertAll( p => Receipt( p ) );
	}

	// サーバーへ送るレシート(CAddOn.onCompleteが'&'で分ける)
	static string Receipt( GooglePurchase _purchase )
	{
		return _purchase.productId + "&" + _purchase.originalJson + "&" + _purchase.signature;
	}
}
