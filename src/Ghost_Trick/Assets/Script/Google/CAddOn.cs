/*
 * Runs Google Play in-app purchases as a state machine that is checked once per frame. BuyAddOn,
 * check, finish and the retry popups each set m_primeState and start a GoogleIAB call. Update then
 * reads GoogleIABEventListener's status every frame until it reports success or failure. Receipts
 * go to ReceiptManager under "android_receipt", and results reach subscribers through delegates
 * such as onAddonBuyComplete and onAddonFailed. The "buyaddon" save value is set to 1 when a
 * purchase starts and set back to 0 on the paths where the flow ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アドオン課金モジュールのラッパークラス
/// </summary>
public class CAddOn : MonoBehaviour
{
	/// <summary>
	/// NO means idle. Each other value names which GoogleIAB reply UpdateAddon is waiting for.
	/// </summary>
	public enum Prime_State :
		int
	{
		NO = 0,
		GET_IDLIST,
		RECEIPT,
		RESTORE,
		CONSUME,
		CONSUME_RESTORESTART
	};

	private checkFunc		onTransactionCheckEnded;		// トランザクションチェック完了通知
	/// <summary>
	/// onAddonComplete and onAddonFailed receive the raw result string. onAddonBuyComplete instead
	/// gets the Hashtable that onComplete builds.
	/// </summary>
	public resultFunc		onAddonComplete;				// 完了通知
	public resultFunc		onAddonFailed; 					// 失敗通知
	public resultFunc		onAddonCheckFailed;				// 失敗通知
	public resultFunc		onAddonFinish;					// 購入完了通知
	public resultFunc		onAddonError;
	public buyResultFunc	onAddonBuyComplete; 			// 汎用：購入完了通知

	private finishFunc		onFinishAllTransactionEnded;	// 汎用：トランザクション完了通知

	private GameObject 		GetObj;							// 画面微調整用

	/// <summary>
	/// BuyAddOn sets this to true. It goes back to false when a restore or consume finds nothing
	/// left, on most onFailed codes, or when a retry popup is cancelled.
	/// </summary>
	public bool	m_buyendflg{ get; private set; }			// 課金処理最中フラグ
	public bool m_buypopupflg { get; set; }					// 課金確認ダイアログ表示フラグ

	private bool	m_shopin_flg;							// ショップ内フラグ
	/// <summary>
	/// m_restorelist and m_purchases are used as parallel lists: after a successful consume, index
	/// 0 is removed from both together.
	/// </summary>
	private List<String> m_restorelist;						// リストアリスト
	private List<GooglePurchase> m_purchases;
	private bool	m_restoreflg;

	private string[]	m_productIDList;					// 商品IDリスト

	public Prime_State	m_primeState { get; private set; }

	private string		m_getlist_after_addonid;			// 商品IDリスト取得後に引くアドオンID
	/// <summary>
	/// GET_IDLIST moves to this state when the list arrives. It keeps whatever value was last set,
	/// and is NO (the enum's zero) if it was never set.
	/// </summary>
	private Prime_State	m_getlist_after_state;				// 商品IDリスト取得後のステータス
	public int			m_newbuyflg { get; set; }
	private static CAddOn instance;
	/// <summary>
	/// The first access creates a GameObject carrying this component and marks it DontDestroyOnLoad
	/// so it survives scene loads. AddComponent runs Awake, so the lists already exist when the
	/// instance is returned.
	/// </summary>
	public static CAddOn Instance
	{
		get {
			if(instance == null) {
				instance = new GameObject("CAddOn").AddComponent<CAddOn>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}   
	}

	/// <summary>
	/// BuyAddOn checks this. The completion, failure and close callbacks reset it to false.
	/// </summary>
	private static bool move_now=false;  //多重起動防止

	public void Init()
	{
		m_shopin_flg = false;				// ショップ内フラグ

		// The listener status is reset before the plugin starts, so a status left from earlier is
		// not read as a new reply.
		GoogleIABEventListener.Instance.StateReset();
		GoogleIAB.init("");
		GoogleIAB.setAutoVerifySignatures( false );
		GoogleIAB.enableLogging( true );

		ReceiptSyori.ReceiptManager.Instance.initData();			// データコンバート
	}

	public void ReInit()
	{
		GoogleIAB.init("");				// 再コネクト
	}


	public void setBuyEndFlg( bool _flg ) {
		this.m_buyendflg = _flg;
	}


	public string[] getProductIDList(){
		return m_productIDList;
	}



	// プロダクトIDリストを保存
	public void setProductIDList( string[] str ) {
		// The array is cloned, so later changes to the caller's array do not change the stored
		// list. A null argument throws.
		m_productIDList = (string[])str.Clone();
	}

	/// <summary>
	/// ショップ内フラグを設定
	/// </summary>
	public void SetShopInFlg( bool _flg ) { m_shopin_flg = _flg; }


	// 商品IDリスト取得開始
	public void ServerProductIDListGetBegin( string addon_id ) {
		// This only records the ID and enters GET_IDLIST. The state reached after the list arrives
		// comes from m_getlist_after_state.
		m_getlist_after_addonid = addon_id;
		m_primeState = Prime_State.GET_IDLIST;
	}

	// 商品IDリスト取得開始(ステータスを直接設定する)
	public void ServerProductIDListGetBeginState( Prime_State state ) {
		m_getlist_after_state = state;
		m_primeState = Prime_State.GET_IDLIST;
	}

	/// <summary>
	/// 初期化(コンストラクタ代わり)
	/// </summary>
	private void Awake()
	{
		m_buypopupflg = false;

		m_buyendflg = false;
		m_restorelist = new List<String>();
		m_purchases = new List<GooglePurchase>();
		m_restoreflg = false;

		m_primeState = Prime_State.NO;

		m_newbuyflg = 0;
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		UpdateAddon();
	}

	/// <summary>
	/// アドオン更新
	/// </summary>
	private void UpdateAddon()
	{

		// A case acts only when the listener reports a final status for the pending operation.
		// Otherwise the state stays the same and is checked again on the next frame.
		switch( m_primeState ) {
		case Prime_State.NO:
			break;

		case Prime_State.GET_IDLIST:			// リスト取得成功チェック中
			// CAddOnCheck is polled each frame until the server product ID list is available.
			if( CAddOnCheck.Instance.getServerProductIDList() ) {
				// For CONSUME_RESTORESTART the lists are not cleared, because that state replaces
				// them from the listener on RESTORE_OK. Any other target starts with empty lists.
				if( m_getlist_after_state == Prime_State.CONSUME_RESTORESTART ) {
					GoogleIABEventListener.Instance.StateReset();
					m_primeState = m_getlist_after_state;
					string[] pro = m_productIDList;
					GoogleIAB.queryInventory( pro );
				} else {
					GoogleIABEventListener.Instance.StateReset();
					m_primeState = m_getlist_after_state;
					string[] pro = m_productIDList;
					m_restorelist.Clear();
					m_purchases.Clear();
					m_restoreflg = true;
					GoogleIAB.queryInventory( pro );
				}
			}
			break;

		case Prime_State.RECEIPT:		// レシート処理中（購入時）

			if(GoogleIABEventListener.Instance.StatusType == GoogleIABEventListener.Status_Type.PURCHASE_OK) {
				PlayerPrefs.SetString( "BuyAddonID", null );
				// The receipt string is stored first, then handed to onComplete, which splits it
				// on '&'.
				ReceiptSyori.ReceiptManager.Instance.add( GoogleIABEventListener.Instance.m_game_api_receiptdata, "android_receipt" );
				onComplete( GoogleIABEventListener.Instance.m_game_api_receiptdata );				// 購入成功！
				m_primeState = Prime_State.NO;

			} else if(GoogleIABEventListener.Instance.StatusType == GoogleIABEventListener.Status_Type.PURCHASE_FAILED) {
				// A failed purchase resets m_newbuyflg and returns to idle before onFailed reads
				// the error text.
				m_newbuyflg = 0;
				m_primeState = Prime_State.NO;
				onFailed(GoogleIABEventListener.Instance.m_error);								// 購入失敗！（リストアしてください。）
			}
			break;

		case Prime_State.RESTORE:		// リストア処理中

			if(GoogleIABEventListener.Instance.StatusType == GoogleIABEventListener.Status_Type.RESTORE_OK) {

				CWaitAnime.waitEnd();
				CAddOnCheck.Instance.callTimeOutStop();
				CPurchaseLog.clearText();

				m_primeState = Prime_State.NO;

				// Example: the listener returns receipts [A, B]. Both are added to ReceiptManager
				// and onComplete reports A. B is reported only after A's consume succeeds in
				// CONSUME.
				if( GoogleIABEventListener.Instance.m_restorelist.Count > 0 ) {
					// The listener's own list objects are assigned, not copies, so the later
					// RemoveAt calls in CONSUME change the listener's lists too.
					m_restorelist = GoogleIABEventListener.Instance.m_restorelist;
					m_purchases   = GoogleIABEventListener.Instance.m_purchases;
					m_restoreflg = true;
					PlayerPrefs.SetString( "BuyAddonID", null );			// 成功したらBuyAddonIDのセーブデータを削除
					for( int i=0; i<m_restorelist.Count; i++ ) {
						ReceiptSyori.ReceiptManager.Instance.add( m_restorelist[i], "android_receipt" );		// QueInventoryで取得してきたレシートを処理する
					}
					onComplete( m_restorelist[0] ); 												// 購入成功！
				} else {
					// 購入未完了のデータはなかった。
					m_buyendflg = false;
					CSaveLoadManager.Save("buyaddon", 0);		// Addon処理終了
				}

			} else if(GoogleIABEventListener.Instance.StatusType == GoogleIABEventListener.Status_Type.RESTORE_FAILED) {

				CWaitAnime.waitEnd();
				CAddOnCheck.Instance.callTimeOutStop();

				string connectionFailedStr = "Can\'t start async operation (refresh inventory) because another async operation(launchPurchaseFlow) is in progress.";	// 通信エラー文言
				// If the error text equals this fixed message, the state stays RESTORE.
				// CAddOnCheck.BuyAddon is then called again with the saved ID and an empty second
				// argument.
				if( GoogleIABEventListener.Instance.m_error.CompareTo( connectionFailedStr ) == 0 ) {		// 通信エラー時
					string addonid = string.Empty;
					if( PlayerPrefs.GetString( "BuyAddonID" ) == null ) {
						// 特殊アドオンはAddonIDがないのでここには来ない
					} else {
						CAddOnCheck.Instance.BuyAddon( PlayerPrefs.GetString( "BuyAddonID" ), addonid );
					}
				}
				else {
					m_primeState = Prime_State.NO;
					if( PlayerPrefs.GetString( "BuyAddonID" ) != null ) {
						{
							CPopup popup = new GameObject().AddComponent<CPopup>();
							popup.PopupID = 1;

							popup.OnButtonPressed = this.OnPopupRestoreConnectionFailedPressed;

							// Below 4 the popup offers retry only. From 4 on, it also offers
							// cancel, which lets the user leave after repeated failures.
							if( CAddOnCheck.Instance.addPopupCount() < 4 ) {
								popup.CreatePopup( CPopup.eWINDOW_TYPE.NORMAL, CPopup.eTITLE_TYPE.confirm, 615, "通信エラーが発生しました。", CPopup.eBUTTON_TYPE.retry, CPopup.eBUTTON_TYPE.none );
							} else {
								popup.CreatePopup( CPopup.eWINDOW_TYPE.NORMAL, CPopup.eTITLE_TYPE.confirm, 615, "通信エラーが発生しました。\n再試行しますか？", CPopup.eBUTTON_TYPE.retry, CPopup.eBUTTON_TYPE.cancel );
							}
						}
					}
				}

			}
			break;

		case Prime_State.CONSUME:		// コンシューム処理中

			if(GoogleIABEventListener.Instance.StatusType == GoogleIABEventListener.Status_Type.CONSUME_OK) {
				CWaitAnime.waitEnd();
				CAddOnCheck.Instance.callTimeOutStop();

				m_primeState = Prime_State.NO;

				// Example: with [A, B], A is removed, the receipt is deleted and B is reported.
				// The next successful consume leaves the list empty, clears the flags and saves
				// buyaddon as 0.
				if( m_restorelist.Count > 0 ) {
					m_restorelist.RemoveAt(0);
					m_purchases.RemoveAt(0);

					ReceiptSyori.ReceiptManager.Instance.delete( "android_receipt" );		// コンシュームが成功したらレシートを削除して解放する
					if( m_restorelist.Count > 0 ) {
						onComplete( m_restorelist[0] ); 												// 購入成功！
					} else {
						m_restoreflg = false;
						m_buyendflg = false;
						CSaveLoadManager.Save("buyaddon", 0);		// Addon処理終了
					}
				} else {
					// 購入未完了のデータはなかった。
					m_restoreflg = false;
					CSaveLoadManager.Save("buyaddon", 0);		// Addon処理終了
					ReceiptSyori.ReceiptManager.Instance.delete( "android_receipt" );		// リストアが終了時にレシートを解放
					m_buyendflg = false;
				}

			} else if(GoogleIABEventListener.Instance.StatusType == GoogleIABEventListener.Status_Type.CONSUME_FAILED) {		// コンシュームは再実行する

				CWaitAnime.waitEnd();
				CAddOnCheck.Instance.callTimeOutStop();

				m_primeState = Prime_State.NO;

				// After a failure the list is read again from the listener. An empty list means
				// the item is already consumed, so the flow ends instead of offering a retry.
				m_restorelist = GoogleIABEventListener.Instance.m_restorelist;
				// A retry needs the addon ID that finish saved. Without it, no popup is shown and
				// the state just returns to NO.
				if( CAddOnCheck.Instance.m_received_addon_id != null ) {
					if( m_restorelist.Count == 0 ) {
						// リストがないので消費済みで上書きされた。
						m_restoreflg = false;
						CSaveLoadManager.Save("buyaddon", 0);		// Addon処理終了
						ReceiptSyori.ReceiptManager.Instance.delete( "android_receipt" );		// リストアが終了時にレシートを解放
						m_buyendflg = false;
					} else {
						CPopup popup = new GameObject().AddComponent<CPopup>();
						popup.SetStatus( "addonid", CAddOnCheck.Instance.m_received_addon_id );
						popup.PopupID = 1;

						popup.OnButtonPressed = this.OnPopupConsumeConnectionFailedPressed;

						if( CAddOnCheck.Instance.addPopupCount() < 4 ) {
							popup.CreatePopup( CPopup.eWINDOW_TYPE.NORMAL, CPopup.eTITLE_TYPE.confirm, 615, "エラーが発生しました。", CPopup.eBUTTON_TYPE.retry, CPopup.eBUTTON_TYPE.none );
						} else {
							popup.CreatePopup( CPopup.eWINDOW_TYPE.NORMAL, CPopup.eTITLE_TYPE.confirm, 615, "エラーが発生しました。\n再試行しますか？", CPopup.eBUTTON_TYPE.retry, CPopup.eBUTTON_TYPE.cancel );
						}
					}
				}
			}
			break;
		case Prime_State.CONSUME_RESTORESTART:
			{
				if(GoogleIABEventListener.Instance.StatusType == GoogleIABEventListener.Status_Type.RESTORE_OK) {
					CWaitAnime.waitEnd();
					CAddOnCheck.Instance.callTimeOutStop();
					CPurchaseLog.clearText();
					m_primeState = Prime_State.NO;
					// Here the purchase count decides the branch. Success calls finish on the
					// first purchase's productId, starting a consume directly rather than
					// reporting through onComplete.
					if( GoogleIABEventListener.Instance.m_purchases.Count > 0 ) {
						m_restorelist = GoogleIABEventListener.Instance.m_restorelist;
						m_purchases   = GoogleIABEventListener.Instance.m_purchases;
						m_restoreflg = true;
						PlayerPrefs.SetString( "BuyAddonID", null );			// 成功したらBuyAddonIDのセーブデータを削除
						for( int i=0; i<m_restorelist.Count; i++ ) {
							ReceiptSyori.ReceiptManager.Instance.add( m_restorelist[i], "android_receipt" );		// QueInventoryで取得してきたレシートを処理する
						}
						finish( m_purchases[0].productId );														// アドオンID指定して購入成功処理
					} else {
						m_restoreflg = false;
						CSaveLoadManager.Save("buyaddon", 0);		// Addon処理終了
						ReceiptSyori.ReceiptManager.Instance.delete( "android_receipt" );		// リストアが終了時にレシートを解放
						m_buyendflg = false;
					}
				} else if(GoogleIABEventListener.Instance.StatusType == GoogleIABEventListener.Status_Type.RESTORE_FAILED) {
					CWaitAnime.waitEnd();
					CAddOnCheck.Instance.callTimeOutStop();

					m_primeState = Prime_State.NO;

					if( CAddOnCheck.Instance.m_received_addon_id != null ) {
						CPopup popup = new GameObject().AddComponent<CPopup>();
						popup.SetStatus( "addonid", CAddOnCheck.Instance.m_received_addon_id );
						popup.PopupID = 1;

						popup.OnButtonPressed = this.OnPopupConsumeConnectionFailedPressed;

						if( CAddOnCheck.Instance.addPopupCount() < 4 ) {
							popup.CreatePopup( CPopup.eWINDOW_TYPE.NORMAL, CPopup.eTITLE_TYPE.confirm, 615, "通信エラーが発生しました。", CPopup.eBUTTON_TYPE.retry, CPopup.eBUTTON_TYPE.none );
						} else {
							popup.CreatePopup( CPopup.eWINDOW_TYPE.NORMAL, CPopup.eTITLE_TYPE.confirm, 615, "通信エラーが発生しました。\n再試行しますか？", CPopup.eBUTTON_TYPE.retry, CPopup.eBUTTON_TYPE.cancel );
						}
					}
				}
			}
			break;
		default:		// 未定義
			break;
		}
	}
		
	#region popupcallback
	/// <summary>
	/// Index 0 is the retry button, the first button passed to CreatePopup. Retry queries the
	/// inventory for this single addon and waits again in RESTORE. Any other index ends the
	/// purchase flow.
	/// </summary>
	void OnPopupRestoreConnectionFailedPressed( CPopup popup, int index ) {
		string addonid = (string)popup.GetStatus( "addonid" );
		UnityEngine.Object.Destroy( popup.gameObject );
		if( index == 0 ) {
			CWaitAnime.waitStart();
			GoogleIABEventListener.Instance.StateReset();
			string[] products = { addonid };
			m_restorelist.Clear();
			m_purchases.Clear();
			m_restoreflg = true;
			GoogleIAB.queryInventory( products );
			m_primeState = Prime_State.RESTORE;
		} else {
			m_buyendflg = false;
		}
	}
	/// <summary>
	/// Retry waits in CONSUME_RESTORESTART, which on success consumes the first purchase it finds.
	/// Any other index ends the flow.
	/// </summary>
	void OnPopupConsumeConnectionFailedPressed( CPopup popup, int index ) {
		string addonid = (string)popup.GetStatus( "addonid" );
		UnityEngine.Object.Destroy( popup.gameObject );
		if( index == 0 ) {
			CWaitAnime.waitStart();
			GoogleIABEventListener.Instance.StateReset();
			string[] products = { addonid };
			GoogleIAB.queryInventory( products );
			m_primeState = Prime_State.CONSUME_RESTORESTART;
		} else {
			m_buyendflg = false;
		}
	}
	#endregion	// popupcallback


	/// <summary>
	/// Saves buyaddon as 1 to mark a purchase in progress and clears the restore lists. It enters
	/// RECEIPT before calling purchaseProduct, so the reply is handled in that case.
	/// </summary>
	public void	BuyAddOn( string _addon_id)
	{
		if (!move_now) {
			CWaitAnime.waitStart();

			CPurchaseLog.AddLineText("buyAddOn addon_id=" + _addon_id);

			CSaveLoadManager.Save( "buyaddon", 1 );				// アドオン購入中フラグセーブ(購入中)

			Debug.Log("buyAddOn : "+_addon_id);

			m_restorelist.Clear();
			m_purchases.Clear();

			m_primeState = Prime_State.RECEIPT;
			GoogleIAB.purchaseProduct( _addon_id );

			m_buyendflg = true;
		}
	}


	//
	// GoogleIABモジュール強制終了後の復帰に対応するための不通課金完了を要求する関数（再呼び出し可）
	//
	public void finish( string addon_id )
	{
		// A null ID becomes empty so it can be stored for retries and passed to consumeProduct.
		if( addon_id == null ) {
			addon_id = string.Empty;
		}

		// The consume-failure popups read this ID for their retry query.
		CAddOnCheck.Instance.m_received_addon_id = addon_id;			// 再試行のために購入したアドオンID保存

		m_primeState = Prime_State.CONSUME;

		GoogleIAB.consumeProduct( addon_id );
	}


	/// <summary>
	/// If the product ID list is not fetched yet, the flow goes through GET_IDLIST and then
	/// RESTORE. Otherwise it queries the inventory for the stored list right away.
	/// </summary>
	public void check()
	{
		CWaitAnime.waitStart();

		if( !CAddOnCheck.Instance.m_getidlistcomplete ) {			// 商品IDリスト取得完了してない時
			ServerProductIDListGetBeginState( Prime_State.RESTORE );
		} else {
			GoogleIABEventListener.Instance.StateReset();
			m_primeState = Prime_State.RESTORE;
			string[] pro = m_productIDList;
			m_restorelist.Clear();
			m_purchases.Clear();
			m_restoreflg = true;
			GoogleIAB.queryInventory( pro );
		}
	}

	public void checkend()
	{
	}

	public void restore()
	{

	}
	/// <summary>
	/// 解放処理
	/// </summary>
	private void release()
	{
		// This only clears the static guard that BuyAddOn checks.
		move_now = false;
	}

	/// <summary>
	/// 完了通知
	/// </summary>
	/// <param name="str">購入アドオンIDor通知用文字列</param>
	public void onComplete( string str )
	{
		// The guard is cleared even when no handler is registered. The string must not be null,
		// since it is split.
		move_now = false;
		if(onAddonBuyComplete != null) {
			Hashtable data = new Hashtable();
			string addon_id = string.Empty;
			string recept = string.Empty;
			string signature = string.Empty;
			// Example: "prod&rcpt&sig" gives addon_id prod, receipt rcpt and signature sig. "prod"
			// alone gives an empty receipt and signature.
			String[] strList = str.Split('&');
			addon_id = strList[0];
			if(strList.Length >= 2) {
				recept = strList[1];
			}

			if( strList.Length >= 3 ) {
				signature = strList[2];
			}

			data.Add( "addon_id", addon_id );
			data.Add( "receipt", recept );
			data.Add( "signature", signature );

			onAddonBuyComplete( data );
		}
	}


	/// <summary>
	/// 失敗通知
	/// </summary>
	/// <param name="str">失敗コード</param>
	public void onFailed( string str )
	{
		move_now = false;
		// A null code is replaced by a fixed key, so a string always reaches onAddonFailed.
		if( str == null ) {
			str = "no_thing_item_key";
		}

		CWaitAnime.waitEnd();
		if(onAddonFailed != null) {

			if( str != null ) {
				// The numeric code is expected in the second colon-separated field. For example,
				// "x:-1005:msg" gives -1005. Strings with fewer than three fields skip the switch,
				// and a second field that is not a number makes int.Parse throw.
				String[] strList = str.Split(':');
				if(strList.Length >= 3) {
					int error = int.Parse(strList[1]);

					switch( error ) {
					// Codes -1002 and 7 restart the CAddOnCheck check and keep m_buyendflg set.
					// Code 8 changes nothing. Any other code clears m_buyendflg.
					case -1002:								// ServerError
					case 7:
						CAddOnCheck.Instance.OnBeginCheckStart();
						break;
					case 8:
						break;		// IN_SETUP
					case -1005:								// User canceled.
						m_buyendflg = false;
						break;
					default:
						m_buyendflg = false;
						break;
					}
				}
				onAddonFailed(str);													// Activity側に通知が行く
			}
		}

		// This runs whether or not a failure handler is registered, so the in-progress mark is
		// always cleared here.
		CSaveLoadManager.Save("buyaddon", 0);		// Addon処理終了

	}

	/// <summary>
	/// エラー通知
	/// </summary>
	/// <param name="mess"></param>
	private void onError( string mess )
	{
		// A null message becomes empty before it reaches onAddonError.
		if( mess == null ) {
			mess = string.Empty;
		}
		if(onAddonError != null) {
			onAddonError(mess);
		}
	}

	/// <summary>
	/// チェック失敗通知
	/// </summary>
	/// <param name="addon_id"></param>
	private void onCheckFailed( string addon_id )
	{
		if(onAddonCheckFailed != null) {
			onAddonCheckFailed(addon_id);
		}
	}

	private void onFinish( string str )
	{
		Debug.Log("Addon ##################### onFinish");
		if(onAddonFinish != null) {
			onAddonFinish(str);
		}
	}

	public void onEnd( string str )
	{
		Debug.Log("AddonActivity ########## onEnd ");
		move_now = false;
		CSaveLoadManager.Save("buyaddon", 0);		// Addon処理終了
	}

	/// <summary>
	/// 終了(閉じるボタン時)メッセージ
	/// </summary>
	/// <param name="str"></param>
	public void onClose( string str )
	{
		move_now = false;
		CSaveLoadManager.Save("buyaddon", 0);		// Addon処理終了
	}

	/// <summary>
	/// サービス通知
	/// </summary>
	/// <param name="str"></param>
	public void onService(string str)
	{
	}

	private void OnTransactionCheckEnded()
	{
		if(onTransactionCheckEnded != null) {
			onTransactionCheckEnded();
		}
	}

	public delegate void checkFunc();

	/// <summary>
	/// 全てのトランザクション確認後のコールバック処理を登録
	/// </summary>
	/// <param name="func"></param>
	public void finishAllTransaction(finishFunc func)
	{
		// Only one callback is kept: registering again replaces the earlier one.
		// OnFinishAllTransaction calls it if it is set.
		onFinishAllTransactionEnded = func;
	}


	private void OnFinishAllTransaction()
	{
		if(onFinishAllTransactionEnded != null) {
			onFinishAllTransactionEnded();
		}
	}

	private void onPurchaseLog( string log )
	{
		Debug.Log( "onPurchaseLog=" + log );
		CPurchaseLog.AddLineText( log );
	}

	public delegate void resultFunc(string key);
	public delegate void buyResultFunc(Hashtable result);
	public delegate void finishFunc();


	private void OnApplicationPause( bool pauseStatus )
	{
		
	}

	private void OnApplicationQuit()
	{
		// Releases the billing service connection when the application quits.
		GoogleIAB.unbindService();
	}
}
