using System.Collections;
using UnityEngine;

/// <summary>
/// アドオン課金の購入手順
/// 商品IDリストの取得、購入、中断した購入の復帰、レシートのサーバー送信(SEND_RECEIPT_JEWEL)
/// </summary>
public class CAddOnCheck : MonoBehaviour, CWebApiUserDataDelegate
{
	const float TIME_OUT = 60.0f;						// 課金処理の応答待ち(秒)

	private static CAddOnCheck instance;
	public static CAddOnCheck Instance
	{
		get {
			if(instance == null) {
				instance = new GameObject("CAddOnCheck").AddComponent<CAddOnCheck>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	public string	m_received_addon_id;				// 消費するアドオンID(再試行用)
	public bool		m_getidlistcomplete;				// 商品IDリスト取得完了

	private bool	m_getidlist_send;					// 商品IDリスト要求済み
	private float	m_timeout = -1.0f;					// タイムアウトまでの秒(負:停止中)
	private int		m_popup_count;						// 再試行ポップアップの表示回数
	private string	m_jewel_set_id = string.Empty;		// 購入するジュエルセットID
	private string	m_send_addon_id;					// サーバーへ送ったレシートのアドオンID

	void Awake()
	{
		CAddOn.Instance.onAddonBuyComplete = OnAddonBuyComplete;
		CAddOn.Instance.onAddonFailed = OnAddonFailed;
	}

	void Update()
	{
		if( m_timeout < 0.0f ) {
			return;
		}
		m_timeout -= Time.deltaTime;
		if( m_timeout < 0.0f ) {
			// 応答がないので待つのをやめる
			CPurchaseLog.AddLineText( "addon timeout" );
			CWaitAnime.waitEnd();
			CAddOn.Instance.setBuyEndFlg( false );
		}
	}

	//========================================
	// 商品IDリスト
	//========================================
	/// <summary>
	/// 商品IDリストを取得済みか(まだなら要求する)
	/// </summary>
	public bool getServerProductIDList()
	{
		// エラーのポップアップが出ている間は要求しない
		if( !m_getidlistcomplete && !m_getidlist_send && !CPopup.m_active_flg ) {
			m_getidlist_send = true;
			CWebApiUserData.Instance.ApiCall( this, CWebApiUrl.eTYPE.GET_PRODUCTID_LIST );
		}
		return m_getidlistcomplete;
	}

	public void getServerProductIDListInit()
	{
		m_getidlist_send = false;
	}

	public void setServerProductIDListComplete( bool _flag )
	{
		m_getidlistcomplete = _flag;
	}

	//========================================
	// タイムアウト、ポップアップ回数
	//========================================
	public void callTimeOutCheck()
	{
		m_timeout = TIME_OUT;
	}

	public void callTimeOutStop()
	{
		m_timeout = -1.0f;
	}

	public void resetPopupCount()
	{
		m_popup_count = 0;
	}

	public int addPopupCount()
	{
		return ++m_popup_count;
	}

	//========================================
	// 購入
	//========================================
	/// <summary>
	/// 中断した購入があれば復帰を始める
	/// </summary>
	/// <returns>true:復帰中(新しい購入はしない)</returns>
	/// <param name="_buyaddon">セーブデータの購入中フラグ</param>
	/// <param name="_receipt">保存しているレシート(なければnull)</param>
	public bool dataCheck( int _buyaddon, string _receipt )
	{
		if( _buyaddon != 1 && _receipt == null ) {
			return false;
		}
		CPurchaseLog.AddLineText( "dataCheck buyaddon=" + _buyaddon + " receipt=" + ( _receipt != null ) );
		m_jewel_set_id = string.Empty;
		CAddOn.Instance.m_newbuyflg = 0;
		if( _receipt != null ) {
			// 保存しているレシートをサーバーへ送り直して消費する(消費済みならCAddOnがレシートを解放する)
			GoogleIABEventListener.Instance.StateReset();
			CAddOn.Instance.onComplete( _receipt );
		} else {
			// レシートを受け取る前に中断した: 購入済みのアイテムを問い合わせる
			CAddOn.Instance.check();
		}
		return true;
	}

	/// <summary>
	/// 購入済みで未消費のアイテムを問い合わせ、サーバーへ送り直す
	/// </summary>
	public void OnBeginCheckStart()
	{
		m_jewel_set_id = string.Empty;
		CAddOn.Instance.check();
	}

	public void BuyAddon( string _addon_id, string _jewel_set_id )
	{
		m_jewel_set_id = ( _jewel_set_id != null ) ? _jewel_set_id : string.Empty;
		CAddOn.Instance.m_newbuyflg = 1;
		GoogleIABEventListener.Instance.StateReset();
		CAddOn.Instance.BuyAddOn( _addon_id );
	}

	// 購入できた(または未消費のアイテムがあった): レシートをサーバーへ
	void OnAddonBuyComplete( Hashtable _result )
	{
		m_send_addon_id = (string)_result["addon_id"];

		Hashtable table = new Hashtable();
		table.Add( "receipts", _result["receipt"] );
		table.Add( "signature", _result["signature"] );
		table.Add( "buy_log", m_jewel_set_id );
		table.Add( "return_purchase", ( CAddOn.Instance.m_newbuyflg == 1 ) ? 0 : 1 );		// 1:中断した購入の送り直し
		CAddOn.Instance.m_newbuyflg = 0;

		CWebApiUserData.Instance.ApiCall( this, CWebApiUrl.eTYPE.SEND_RECEIPT_JEWEL, table );
	}

	void OnAddonFailed( string _key )
	{
		callTimeOutStop();
		if( CAddOn.Instance.m_primeState != CAddOn.Prime_State.NO ) {
			return;		// 購入済みのアイテムの復帰中(OnBeginCheckStart)
		}
		CAddOn.Instance.m_buypopupflg = true;
		CPopup popup = new GameObject( "Popup_addon_failed" ).AddComponent<CPopup>();
		popup.PopupID = 1;
		popup.OnButtonPressed = OnPopupFailedPressed;
		popup.CreatePopup( CPopup.eWINDOW_TYPE.NORMAL, CPopup.eTITLE_TYPE.notice, CPopup.WINDOW_HEIGHT_SMALL, "購入できませんでした。", CPopup.eBUTTON_TYPE.OK, CPopup.eBUTTON_TYPE.none );
	}

	void OnPopupFailedPressed( CPopup _popup, int _index )
	{
		CAddOn.Instance.m_buypopupflg = false;
		CAddOn.Instance.setBuyEndFlg( false );
		Destroy( _popup.gameObject );
	}

	//========================================
	// API結果
	//========================================
	public void Complete( int _error_code, CWebApi.CSendData _send_data, bool _download_flag )
	{
		switch( _send_data.m_type ) {
		case CWebApiUrl.eTYPE.GET_PRODUCTID_LIST:
			if( _error_code != CWebApi.WEBAPI_NO_ERROR ) {
				m_getidlist_send = false;		// 次の問い合わせで要求し直す
				break;
			}
			Hashtable result = (Hashtable)CJsonmap.getData( _send_data.m_text )["result"];
			ArrayList list = ( result != null ) ? (ArrayList)result["productid_list"] : null;
			CAddOn.Instance.setProductIDList( ( list != null ) ? (string[])list.ToArray( typeof(string) ) : new string[0] );
			m_getidlistcomplete = true;
			break;

		case CWebApiUrl.eTYPE.SEND_RECEIPT_JEWEL:
			if( _error_code != CWebApi.WEBAPI_NO_ERROR ) {
				// 届かなかった: レシートは残して次のタイトルで送り直す
				CWaitAnime.waitEnd();
				callTimeOutStop();
				CAddOn.Instance.setBuyEndFlg( false );
				break;
			}
			// サーバーが判定したので消費する
			CAddOn.Instance.finish( m_send_addon_id );
			break;
		}
	}
}
