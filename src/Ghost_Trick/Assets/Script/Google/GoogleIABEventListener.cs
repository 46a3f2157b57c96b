using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 課金プラグイン(GoogleIAB)の結果受信
/// 結果はStatusType等に保持し、CAddOnが毎フレーム参照する
/// </summary>
public class GoogleIABEventListener : MonoBehaviour
{
	public enum IAB_SPSTATE { OK, READY, RETRY, INIT_START, INIT_SUCCESS, SETUP_FAIL, UNSUPPORTED, IABH_INIT_ERROR, IAB_NO_INITIALIZE }
	public enum Status_Type { NONE, PURCHASE_OK, PURCHASE_FAILED, RESTORE_OK, RESTORE_FAILED, CONSUME_OK, CONSUME_FAILED }

	const int BILLING_UNAVAILABLE = 3;						// 端末が課金に対応していない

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
		GoogleIAB.Answered += OnAnswered;
	}

	void OnDisable()
	{
		GoogleIAB.Answered -= OnAnswered;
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

	// CAddOnがリストを参照したまま使うので、リストは書き換えずに作り直す
	void OnAnswered( GoogleIABResult _result )
	{
		switch( _result.Call ) {
		case "init":
			if( _result.Success ) {
				m_iabsupport = IAB_SPSTATE.OK;
			} else if( m_iabsupport == IAB_SPSTATE.SETUP_FAIL || m_iabsupport == IAB_SPSTATE.UNSUPPORTED ) {
				m_iabsupport = IAB_SPSTATE.IABH_INIT_ERROR;		// ショップの再接続(ReInit)も失敗した
			} else if( _result.Response == BILLING_UNAVAILABLE ) {
				m_iabsupport = IAB_SPSTATE.UNSUPPORTED;
			} else {
				m_iabsupport = IAB_SPSTATE.SETUP_FAIL;
			}
			break;

		case "purchaseProduct":
			if( _result.Success ) {
				m_game_api_receiptdata = Receipt( _result.Purchase );
				SetPurchases( new List<GooglePurchase>{ _result.Purchase } );
				StatusType = Status_Type.PURCHASE_OK;
			} else {
				m_error = _result.Argument + ":" + _result.Response + ":" + _result.Error;		// CAddOn.onFailedがエラーコードを取り出す
				StatusType = Status_Type.PURCHASE_FAILED;
			}
			break;

		case "queryInventory":
			if( _result.Success ) {
				SetPurchases( _result.Purchases );
				StatusType = Status_Type.RESTORE_OK;
			} else {
				m_error = _result.Error;
				StatusType = Status_Type.RESTORE_FAILED;
			}
			break;

		case "consumeProduct":
			if( _result.Success ) {
				List<GooglePurchase> rest = new List<GooglePurchase>( m_purchases );
				rest.RemoveAll( p => p.productId == _result.Purchase.productId );
				SetPurchases( rest );
				StatusType = Status_Type.CONSUME_OK;
			} else {
				m_error = _result.Error;
				StatusType = Status_Type.CONSUME_FAILED;
			}
			break;
		}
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
