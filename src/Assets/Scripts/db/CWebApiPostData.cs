/*
 * Builds the key/value tables that the game sends as POST data to its web API, and copies such
 * tables into Unity WWWForm objects. Almost every builder starts a fresh Hashtable and runs
 * SetCommonHash. That adds the player id, app version, main revision, update count and a freshly
 * generated hkey, and the builder then adds its request-specific fields. The hkey is a lowercase
 * SHA-1 hex digest of the device id, a local timestamp and a 40-character random string, followed
 * by that same timestamp and random string. GetPostDataHash picks a builder from a
 * CWebApiUrl.eTYPE value, and WWWFormToHash turns any resulting table into form fields, expanding
 * nested Hashtables into repeated fields.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Text;


/** 各webapiに対して、POSTデータを作る為のクラス
 */
public class CWebApiPostData
{


	/// <summary>
	/// Each platform kind has a fixed integer value: iOS 0, Android 1, other 2.
	/// </summary>
	public enum TYPE_OS
	{
		iOS = 0,
		Android = 1,
		OTHER = 2,
	}

	private string CreateHash ()
	{

		// Each input is read once, so the digest and the appended suffix share the same timestamp
		// and random values; calling GetDayString or GetRandamString again would give a different
		// second or different characters.
		string _tid = GetTIdString();
		string _day = GetDayString();
		string _random = GetRandamString();
		
		// The digest input is the plain concatenation with no separators: device id, then 14
		// timestamp digits, then 40 random characters.
		string _tmp = _tid + _day + _random;


		// SHA1
		byte[] src = System.Text.Encoding.UTF8.GetBytes (_tmp.ToCharArray ());
		SHA1 sha1 = new SHA1Managed ();
		
		// SHA-1 always yields 20 bytes, so the hex string built below is always 40 characters.
		byte[] dest = sha1.ComputeHash (src);
		
		var hashPassword = new StringBuilder ();
		// Each byte becomes two uppercase hex digits via "X2", e.g. byte 0x0A gives "0A".
		foreach (byte b in dest) {
			hashPassword.Append (b.ToString ("X2"));
		}
		

		// Lowering turns "0A" into "0a", so the digest is 40 lowercase hex characters.
		string _sha1 = hashPassword.ToString ().ToLower ();
		// The result is 40 + 14 + 40 = 94 characters: digest, then the 14-digit timestamp, then
		// the 40 random characters, so the two non-device inputs sit at fixed offsets after the
		// digest.
		string _retHashKey = _sha1 + _day + _random;

		// Lowerで返す
		return _retHashKey;
	}


	/** hkey用のString
	 */
	public string GetHashKeyString ()
	{
		// Each call produces a different hkey, because CreateHash reads the clock and draws fresh
		// random characters; two tables built in the same second still differ in the random part.
		string _hashKey = CreateHash ();
		
		// detail.ty = GetTIdString() + GetDayString() + "{RandString}"
		// hashKey = sha1(detail.ty)+GetDayString()+"{RandString}"
		return _hashKey;
	}

	/** tid用のString
	 */
	public string GetTIdString ()
	{
		// デバイス一意ID(Mac or IMEI)	
		string _tid = ReturnMacAddress ();
		// The device id comes from ReturnMacAddress, which returns the Android ID reported by
		// COsUtility's Android service.
		return _tid;
	}



	/** pid用のString
	 */
	private int GetPlayerId ()
	{
		//PlayerIdをロードして取得するように修正
		int _pid = CSaveLoadManager.LoadInt ("pid", false);
		return _pid;
	}

	/** day用のString
	 */
	private string GetDayString ()
	{
		// yyyyMMddHHmmssで出力
		string _day = DateTimeOffset.Now.ToString ("yyyyMMddHHmmss");

		// The yyyyMMddHHmmss format always gives 14 zero-padded digits in the device's local time,
		// from year down to seconds.
		return _day;
	}

	/** ランダムの文字列作成
	 * 現在40文字
	 */
	private string GetRandamString ()
	{
		// There are 36 allowed characters: ten digits and 26 lowercase letters.
		string _randStr = "0123456789abcdefghijklmnopqrstuvwxyz";
		string _retStr = string.Empty;


		const int _RAND_RETURN_MAX = 40;

		for (int i = 0; i < _RAND_RETURN_MAX; i++) {
			// Unity's integer Random.Range excludes the upper bound, so the index runs from 0 to
			// 35 and every allowed character can be picked.
			int rand = UnityEngine.Random.Range (0, _randStr.Length);
			// One character is appended per iteration, so the result is always exactly 40
			// characters long.
			_retStr += _randStr[rand];
		}
		return _retStr;
	}

	/** アプリバージョン番号の文字列作成
	*/
	private int GetAppVersion ()
	{	
		// This always returns 1, so every table that includes appver sends the value 1.
		return 1;
	}



	/** メインリビジョンの番号作成
	 */
	private int GetMainRevision ()
	{
		// The stored revision is read under the key mainrevision and sent as main_revision by
		// SetCommonHash.
		int _mainrevision = CSaveLoadManager.LoadInt ("mainrevision", false);
		return _mainrevision;
	}


	/** アップデートカウント
	 */
	public int GetUpdateCount ()
	{
		// This is public so other code can read the same update_count value that SetCommonHash
		// sends.
		int _update = CSaveLoadManager.LoadInt ("update_count", false);
		return _update;
	}

	/** リフレッシュカウント
	 */
	private int GetRefreshCount ()
	{
		// refresh_count is not one of the common fields; only the check-revision, play-scenario
		// and enter-character-room builders add it.
		int _refresh = CSaveLoadManager.LoadInt ("refresh_count", false);
		return _refresh;
	}

	/**  WWWFormにハッシュテーブル形式のデータセットをする 
	 */
	public void WWWFormToHash (WWWForm _wf, Hashtable _table)
	{
		// _strDebug collects a text trace of the top-level int and string fields; the children of
		// nested Hashtables are not written to it.
		string _strDebug = "";
		_strDebug += "WWWFormToHash ----\n";

		// Fields are added in Hashtable enumeration order, which need not match the order the
		// builders inserted them.
		foreach (DictionaryEntry de in _table) {
			// nullの場合はPassしてね
			if (de.Value == null) {
			} else {

				// An int value goes through the AddField(string, int) overload. The type check is
				// exact, so other numeric types such as long fall to the final branch.
				if (de.Value.GetType () == typeof(int)) {
					_wf.AddField (de.Key.ToString (), (int)de.Value);
					_strDebug += "key + val   :  " + de.Key.ToString () + " : " + de.Value + " : " + de.Value.GetType () + "\n";
				} else if (de.Value.GetType () == typeof(Hashtable)) {
					// A nested Hashtable becomes one form field per non-null child value, and
					// every one of them uses the parent key; child keys are ignored. E.g. parent
					// "item_key[]" with two children yields two "item_key[]" fields.
					Hashtable _childTable = new Hashtable ();
					_childTable = (Hashtable)de.Value;
					
					foreach (DictionaryEntry child in _childTable) {
						// Children get the same int-or-string handling as top-level values, and
						// null children are skipped.
						if (child.Value != null && child.Value.GetType () == typeof(int)) {
							_wf.AddField (de.Key.ToString (), (int)child.Value);
						} else if (child.Value != null) {
							_wf.AddField (de.Key.ToString (), (string)child.Value);
						}
					}
					
				} else {
					// Every remaining value is cast to string, so a value that is not an int, a
					// Hashtable or a string throws InvalidCastException here.
					_wf.AddField (de.Key.ToString (), (string)de.Value);
					_strDebug += "key + val   :  " + de.Key.ToString () + " : " + de.Value + " : " + de.Value.GetType () + "\n";
				}
			}


		}

		_strDebug += "WWWFormToHash ----\n";
	}

	/** 共通のハッシュ部分をセットする
	 * @note key、pid、が共通
	 */
	public void SetCommonHash (Hashtable _table)
	{
		// Hashtable.Add throws ArgumentException on a duplicate key, so callers must not put pid,
		// appver, main_revision, hkey or update_count into the table before or after this call.
		// GetPostDataHashRegist adds appver itself and does not call this method.
		_table.Add ("pid", GetPlayerId ());
		_table.Add ("appver", GetAppVersion ());
		_table.Add ("main_revision", GetMainRevision ());
		// The hkey is computed when the table is built, so its timestamp is the build time, not
		// the send time.
		_table.Add ("hkey", GetHashKeyString ());		
		_table.Add ("update_count", GetUpdateCount ());
	}

	/**
	 * リストデータの取得
	 * @remarks postdataをCWebApiUrlで指定した型番別にリターンする
	 */
	public Hashtable GetPostData (CWebApiUrl.eTYPE _type)
	{			
		// This forwards to GetPostDataHash, so both give the same kind of table for the same type.
		return GetPostDataHash (_type);
	}

	/**  Hashtableを取得する
	 */
	public Hashtable GetPostDataHash (CWebApiUrl.eTYPE _type)
	{
		// An eTYPE with no case below falls through the switch and gets this empty table, without
		// even the common fields.
		Hashtable _table = new Hashtable ();

		switch (_type) {
		// REGIST uses a table without SetCommonHash; see GetPostDataHashRegist.
		case CWebApiUrl.eTYPE.REGIST:
			_table = GetPostDataHashRegist ();	
			break;
			
		case CWebApiUrl.eTYPE.INIT_PLAYER:
			// INIT_PLAYER sends the string from TestZenkaku as both first_name and second_name.
			string _name = TestZenkaku ();
			_table = GetPostDataHashInitPlayer (_name, _name);
			break;
			
		case CWebApiUrl.eTYPE.SET_PLAYER_NAME:
			// This case and those below pass empty strings and zeros for their field arguments, so
			// each table holds the common fields plus empty or zero request fields; the specific
			// builders below take these fields as parameters.
			_table = GetPostDataHashSetPlayerName (string.Empty, string.Empty);
			break;
			
		case CWebApiUrl.eTYPE.CHECK_REVISION:
			_table = GetPostDataHashCheckRevision ();	
			break;
			
		case CWebApiUrl.eTYPE.SELECT_START_AVATOR:
			_table = GetPostDataHashSelectStartAvator (string.Empty);	
			break;
			
		case CWebApiUrl.eTYPE.INIT_GAME:
			_table = GetPostDataHashInitGame ();	
			break;
			
		case CWebApiUrl.eTYPE.INIT_LOAD_FINISH:
			_table = GetPostDataHashInitLoadFinish (string.Empty);	
			break;
			
		case CWebApiUrl.eTYPE.BUY_SHOP_SET:
			_table = GetPostDataHashBuyShopSet (string.Empty, 0);	
			break;
			
		case CWebApiUrl.eTYPE.PLAY_SCENARIO:
			_table = GetPostDataHashPlayScenario (string.Empty);	
			break;
			
		case CWebApiUrl.eTYPE.FINISH_SCENARIO:
			_table = GetPostDataHashFinishScenario (string.Empty);	
			break;
			
		case CWebApiUrl.eTYPE.SET_SCENARIO_PASS:
			_table = GetPostDataHashSetScenarioPass (string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
			break;
			
		case CWebApiUrl.eTYPE.ENTER_CHARACTER_ROOM:
			_table = GetPostDataHashEnterCharacterRoom (string.Empty, string.Empty);
			break;
			
		case CWebApiUrl.eTYPE.PRESENT_ITEM:
			_table = GetPostDataHashPresentItem (string.Empty, string.Empty, string.Empty, 0);
			break;
			
		case CWebApiUrl.eTYPE.EQUIP_AVATOR_ITEM:
			_table = GetPostDataHashEquipAvatorItem (0, string.Empty);
			break;
			
		case CWebApiUrl.eTYPE.GET_AVATOR_IMAGE:
			_table = GetPostDataHashGetAvatorImage (string.Empty, 0);
			break;


		// ==== アルバム系 ====
		case CWebApiUrl.eTYPE.SET_ALBUM_STILL_FLAG:
			_table = GetPostDataHashSetAlbumStillFlag (string.Empty, string.Empty, string.Empty);
			break;
			
		case CWebApiUrl.eTYPE.SET_ALBUM_VOICE_FLAG:
			_table = GetPostDataHashSetAlbumVoiceFlag (string.Empty, string.Empty, string.Empty);
			break;
			
		case CWebApiUrl.eTYPE.USE_ITEM:
			_table = GetPostDataHashUseItem (string.Empty);
			break;
			
		case CWebApiUrl.eTYPE.SALE_ITEM:
			_table = GetPostDataHashSaleItem (string.Empty, 0);
			break;
			
		// ==== アイテムショップ系 ====
		case CWebApiUrl.eTYPE.BUY_CAPSULE:
			_table = GetPostDataHashBuyCapsule (string.Empty, 0);
			break;
			
		case CWebApiUrl.eTYPE.SEND_RECEIPT_JEWEL:
			_table = GetPostDataHashSendReceiptJewel (string.Empty, string.Empty, string.Empty, 0);	
			break;
			
		// ==== ユーザーサポート系 ====
		case CWebApiUrl.eTYPE.GET_PRODUCTID_LIST:
			_table = GetPostDataHashGetProductidList ();
			break;
			
		case CWebApiUrl.eTYPE.CREATE_TAKEOVER_KEY:
			_table = GetPostDataHashCreateTakeoverKey (string.Empty);
			break;
			
		case CWebApiUrl.eTYPE.CANCEL_TAKEOVER:
			_table = GetPostDataHashCancelTakeover ();
			break;
			
		case CWebApiUrl.eTYPE.EXECUTE_TAKEOVER:
			_table = GetPostDataHashExecuteTakeover (string.Empty);
			break;
			
		// ==== 送信ボックス系 ====
		case CWebApiUrl.eTYPE.SEND_VMAIL:
			_table = GetPostDataHashSendVmail (string.Empty);
			break;
			
		case CWebApiUrl.eTYPE.DELETE_VMAIL:
			_table = GetPostDataHashDeleteVmail (0);
			break;
			
		case CWebApiUrl.eTYPE.OPEN_VMAIL:
			_table = GetPostDataHashOpenVmail (0);
			break;
			
		// ==== システム情報系 ====
		case CWebApiUrl.eTYPE.GET_LOVE_DETAIL_INFO:
			_table = GetPostDataHashGetLoveDetailInfo (string.Empty, string.Empty);
			break;
			
		case CWebApiUrl.eTYPE.GET_ALL_PLAYER_DATA:
			_table = GetPostDataHashGetAllPlayerData ();
			break;
			
		// ==== クエスト状態用 ====
		case CWebApiUrl.eTYPE.GET_QUEST_STATUS:
			_table = GetPostDataHashGetQuestStatus (string.Empty, string.Empty, string.Empty);
			break;
			
		// ==== フレンド機能系 ====
		case CWebApiUrl.eTYPE.FAVORITES_ADD:
			_table = GetPostDataHashFavoritesAdd (0, string.Empty);
			break;
			
		case CWebApiUrl.eTYPE.FAVORITES_CANCEL:
			_table = GetPostDataHashFavoritesCancel (0, string.Empty);
			break;
			
		case CWebApiUrl.eTYPE.FRIEND_REQUEST_REGISTER:
			_table = GetPostDataHashFriendRequestRegister (0, string.Empty);
			break;
			
		case CWebApiUrl.eTYPE.FRIEND_REQUEST_CANCEL:
			_table = GetPostDataHashFriendRequestCancel (0, string.Empty);
			break;
			
		case CWebApiUrl.eTYPE.FRIEND_REQUEST_AGREE:
			_table = GetPostDataHashFriendRequestAgree (0, string.Empty);
			break;
			
		case CWebApiUrl.eTYPE.FRIEND_REQUESTDENY:
			_table = GetPostDataHashFriendRequestDeny (0, string.Empty);
			break;
			
		case CWebApiUrl.eTYPE.FOOTPRINT:
			_table = GetPostDataHashFootPrint (0, string.Empty, string.Empty);
			break;
			
		case CWebApiUrl.eTYPE.FRIEND_DEL:
			_table = GetPostDataHashFriendDel (0, string.Empty);
			break;


		case CWebApiUrl.eTYPE.PLAYERINFO_SET:
			_table = GetPostDataHashPlayerInfoSet (string.Empty, string.Empty, string.Empty, string.Empty);
			break;

		// ==== リストア ====
		case CWebApiUrl.eTYPE.RESTORE_ALL_DATA:
			_table = GetPostDataHashRestoreAllData ();
			break;
		}
		
		// Builders that exist only as public methods, such as GetPostDataHashGetPushItemList or
		// AcceptanceGet, have no case here.
		return _table;
	}


	/**
	 * MACアドレスを返す
	 */
	private string ReturnMacAddress ()
	{
		// The Android ID is read through the COsUtility singleton; this value is sent as tid and
		// is also the first input to the hkey digest.
		return COsUtility.Instance.getAndroidService ().getAndroidID ();
	}
	/** 単純POST処理
	 */
	public Hashtable GetPostDataHashBasic ()
	{				
		// This builds a table of only the common fields, the same as several identically built
		// methods further down.
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		return _table;
	}


	// =============================================================================
	//   各処理別ハッシュ
	// =============================================================================


	/**　各機種情報登録時
	*/
	public Hashtable GetPostDataHashRegist ()
	{
		// Registration sends tid and appver directly instead of the common fields, so this table
		// has no pid, hkey, main_revision or update_count.
		Hashtable _table = new Hashtable();
		_table.Add ("tid", GetTIdString ());
		_table.Add ("appver", GetAppVersion ());		
		
		CSystemInfo.CDeviceData _deviceData = CSystemInfo.GetDevice ();
		// os is sent as the text form of m_os from CSystemInfo's device data.
		_table.Add ("os", _deviceData.m_os.ToString());
		
		// A null model name is sent as an empty string rather than left out, so the model field is
		// always present.
		if (_deviceData.m_modelname != null) {
			_table.Add ("model", _deviceData.m_modelname.ToString());
		} else {
			_table.Add ("model", string.Empty);
		}

		return _table;
	}


	/** リビジョン情報取得要求
	*/
	public Hashtable GetPostDataHashCheckRevision()
	{
		Hashtable _table = new Hashtable();
		SetCommonHash(_table);
		// refresh_count is added after SetCommonHash and does not clash with any common key.
		_table.Add ("refresh_count", GetRefreshCount ());
		return _table;
	}

	/** ログインボーナス確認要求
	*/
	public Hashtable GetPostDataHashCheckLoginBonus()
	{
		Hashtable _table = new Hashtable();
		SetCommonHash(_table);

		return _table;
	}

	/** ユーザー新規作成
	 */ 
	public Hashtable GetPostDataHashInitPlayer (string _first_name, string _second_name) {
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		_table.Add ("first_name", _first_name);
		_table.Add ("second_name", _second_name);
		return _table;
	}

	/** ユーザー名を変更
	 */ 
	public Hashtable GetPostDataHashSetPlayerName (string _first_name, string _second_name) {
		// This builds the same fields as GetPostDataHashInitPlayer.
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		_table.Add ("first_name", _first_name);
		_table.Add ("second_name", _second_name);
		return _table;
	}

	/**　スタートアバター選択
	 */
	public Hashtable GetPostDataHashSelectStartAvator (string _start_avator_key)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		_table.Add ("start_avator_key", _start_avator_key);
		return _table;
	}	

	/** ゲーム開始
	 */
	public Hashtable GetPostDataHashOpenGame (string _key)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		_table.Add ("game_key", _key);
		return _table;
	}

	/** ゲーム（＝ストーリー）初期化
	 */
	public Hashtable GetPostDataHashInitGame ()
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		return _table;
	}

	/** シナリオのロード終了
	*/
	public Hashtable GetPostDataHashInitLoadFinish (string _game_key)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);	
		_table.Add ("game_key", _game_key);
		return _table;
	}


	/** リストア時
	 */
	public Hashtable GetPostDataHashRestoreAllData ()
	{
		// Unlike registration, restore sends tid, os and model and then the common fields as well;
		// none of these keys overlap, so the later SetCommonHash call cannot hit a duplicate.
		Hashtable _table = new Hashtable ();
		_table.Add ("tid", GetTIdString ());
		
		CSystemInfo.CDeviceData _deviceData = CSystemInfo.GetDevice ();
		_table.Add ("os", _deviceData.m_os.ToString());
		
		if (_deviceData.m_modelname != null) {
			_table.Add ("model", _deviceData.m_modelname.ToString());
		} else {
			_table.Add ("model", string.Empty);
		}
		SetCommonHash (_table);
		return _table;
	}



	/** ショップセットを買う
	*/
	public Hashtable GetPostDataHashBuyShopSet (string _key, int _count)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);		
		_table.Add ("shop_set_key", _key);
		// count is stored as an int, so WWWFormToHash sends it through the integer AddField
		// overload.
		_table.Add ("count", _count);
		return _table;
	}

	/** シナリオ開始
	 */
	public Hashtable GetPostDataHashPlayScenario (string _target_key)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		_table.Add ("target_key", _target_key);
		_table.Add ("refresh_count", GetRefreshCount ());
		return _table;
	}

	/** シナリオ終了
	 */
	public Hashtable GetPostDataHashFinishScenario (string _target_key)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		_table.Add ("target_key", _target_key);
		return _table;
	}

	/** セーブ
	*/
	public Hashtable GetPostDataHashSetScenarioPass (string _game_key, string _scenario_key, string _pass_key, string _pass_type, string _values)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		_table.Add ("game_key", _game_key);
		_table.Add ("scenario_key", _scenario_key);
		_table.Add ("pass_key", _pass_key);
		_table.Add ("pass_type", _pass_type);
		_table.Add ("values", _values);
		return _table;
	}

	/** ストーリー選択時
	 */
	public Hashtable GetPostDataHashEnterCharacterRoom (string _game_key, string _character_key)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		_table.Add ("game_key", _game_key);
		_table.Add ("character_key", _character_key);
		_table.Add ("refresh_count", GetRefreshCount ());
		return _table;
	}


	/**　アイテムをキャラクターに与える
	 */
	public Hashtable GetPostDataHashPresentItem (string _game_key, string _character_key, string _item_key, int _count)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		
		_table.Add ("game_key", _game_key);
		_table.Add ("character_key", _character_key);
		_table.Add ("item_key", _item_key);
		_table.Add ("count", _count);
		
		return _table;
	}

	/**　アバター装備/更新
	 */
	public Hashtable GetPostDataHashEquipAvatorItem (int _equip_index, string _item_key)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		
		// equip_index is an int here, while EquipAvatar takes it as a string; both end up as text
		// in the form.
		_table.Add ("equip_index", _equip_index);
		_table.Add ("item_key", _item_key);
		
		return _table;
	}

	/**　アバター取得
	 */
	public Hashtable GetPostDataHashGetAvatorImage (string _item_key, int _quality_level)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		
		_table.Add ("item_key", _item_key);
		_table.Add ("quality_level", _quality_level);
		
		return _table;
	}





	/** スチルフラグ
	*/
	public Hashtable GetPostDataHashSetAlbumStillFlag (string _game_key, string _character_key, string _album_still_key)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		
		_table.Add ("game_key", _game_key);
		_table.Add ("character_key", _character_key);
		_table.Add ("album_still_key", _album_still_key);
		
		return _table;
	}

	/** ボイスフラグ
	*/
	public Hashtable GetPostDataHashSetAlbumVoiceFlag (string _game_key, string _character_key, string _album_voice_key)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		
		_table.Add ("game_key", _game_key);
		_table.Add ("character_key", _character_key);
		_table.Add ("album_voice_key", _album_voice_key);
		
		return _table;
	}



	/**　アイテム使用処理時
	 */
	public Hashtable GetPostDataHashUseItem (string _item_key)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		_table.Add ("item_key", _item_key);
		return _table;
	}


	/**　アイテム売却処理時
	 */
	public Hashtable GetPostDataHashSaleItem (string _item_key, int _count)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		_table.Add ("item_key", _item_key);
		_table.Add ("count", _count);
		return _table;
	}



	/** カプセル購入要求時
	 */
	public Hashtable GetPostDataHashBuyCapsule (string _capsule_key, int _capsule_index)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		_table.Add ("capsule_key", _capsule_key);
		_table.Add ("capsule_index", _capsule_index);
		return _table;
	}

	/** 課金レシート送信時
	 */
	public Hashtable GetPostDataHashSendReceiptJewel (string _receipts, string _signature, string _buy_log, int _return_purchase)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		// The four purchase fields are copied unchanged; return_purchase is the only int among
		// them.
		_table.Add ("buy_log", _buy_log);
		_table.Add ("receipts", _receipts);
		_table.Add ("return_purchase", _return_purchase);
		_table.Add ("signature", _signature);
		return _table;
	}





	/**　商品Idの取得
	 */
	public Hashtable GetPostDataHashGetProductidList ()
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);		
		return _table;
	}




	/** 引き継ぎキーの作成、取得
	 */
	public Hashtable GetPostDataHashCreateTakeoverKey(string _takeover_data)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);	
		System.Text.Encoding encoding2 = System.Text.Encoding.UTF8;
		// Takeover data is UTF-8 encoded and then Base64 encoded, e.g. "abc" becomes "YWJj"; a
		// null argument makes GetBytes throw ArgumentNullException.
		_table.Add("takeover_data", System.Convert.ToBase64String(encoding2.GetBytes(_takeover_data)));
		return _table;
	}

	/** 引き継ぎ無いようのキャンセル
	 */
	public Hashtable GetPostDataHashCancelTakeover()
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);	
		return _table;
	}
	/** 端末データ復帰を実行する
	 */ 
	public Hashtable GetPostDataHashExecuteTakeover(string _takeover_key)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);	
		_table.Add("takeover_key", _takeover_key);
		return _table;
	}


	/** 送信する
	 */ 
	public Hashtable GetPostDataHashSendVmail(string _vmail_key)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);	
		_table.Add("vmail_key", _vmail_key);
		return _table;
	}
	/** 削除する
	 */ 
	public Hashtable GetPostDataHashDeleteVmail(int _vmail_id)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);	
		// Deleting and opening identify the message by an int vmail_id, while sending uses a
		// string vmail_key.
		_table.Add("vmail_id", _vmail_id);
		return _table;
	}
	/** 開く
	 */
	public Hashtable GetPostDataHashOpenVmail(int _vmail_id)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);	
		_table.Add("vmail_id", _vmail_id);
		return _table;
	}

	/** いろいろデータセット
	 */
	public Hashtable GetPostDataHashGetLoveDetailInfo(string _game_key, string _character_key)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);	
		_table.Add("game_key", _game_key);
		_table.Add("character_key", _character_key);
		return _table;
	}

	/** プレイヤー情報のまとめ
	 */
	public Hashtable GetPostDataHashGetAllPlayerData()
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);	
		return _table;
	}


	/** おしらせ機能の取得
	 */
	public Hashtable GetPostDataHashGetPushItemList(int _group)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash(_table);	
		_table.Add("group", _group);
		return _table;
	}

	/** クエスト状態を取得する要求
	*/
	public Hashtable GetPostDataHashGetQuestStatus(string _game_key, string _character_key, string _quest_key)
	{
		Hashtable _table = new Hashtable();
		SetCommonHash(_table);
		_table.Add("game_key", _game_key);
		_table.Add("character_key", _character_key);
		_table.Add("quest_key", _quest_key);
		return _table;
	}


	// ----- フレンド機能系 ------------

	/** お気に入り登録
	*/
	public Hashtable GetPostDataHashFavoritesAdd(int _target_player_id, string _back_url)
	{
		Hashtable _table = new Hashtable();
		SetCommonHash(_table);
		_table.Add("target_player_id", _target_player_id);
		_table.Add("back_url", _back_url);
		return _table;
	}

	/** お気に入りキャンセル
	*/
	public Hashtable GetPostDataHashFavoritesCancel(int _target_player_id, string _back_url)
	{
		Hashtable _table = new Hashtable();
		SetCommonHash(_table);
		_table.Add("target_player_id", _target_player_id);
		_table.Add("back_url", _back_url);
		return _table;
	}

	/** フレンド申請
	*/
	public Hashtable GetPostDataHashFriendRequestRegister(int _player_request_id, string _back_url)
	{
		Hashtable _table = new Hashtable();
		SetCommonHash(_table);
		_table.Add("player_request_id", _player_request_id);
		_table.Add("back_url", _back_url);
		return _table;
	}

	/** フレンド申請の取り消し
	*/
	public Hashtable GetPostDataHashFriendRequestCancel(int _player_request_id, string _back_url)
	{
		Hashtable _table = new Hashtable();
		SetCommonHash(_table);
		_table.Add("player_request_id", _player_request_id);
		_table.Add("back_url", _back_url);
		return _table;
	}

	/** 承認
	*/
	public Hashtable GetPostDataHashFriendRequestAgree(int _player_request_id, string _back_url)
	{
		Hashtable _table = new Hashtable();
		SetCommonHash(_table);
		_table.Add("player_request_id", _player_request_id);
		_table.Add("back_url", _back_url);
		return _table;
	}

	/** 非承認
	*/
	public Hashtable GetPostDataHashFriendRequestDeny(int _player_request_id, string _back_url)
	{
		Hashtable _table = new Hashtable();
		SetCommonHash(_table);
		_table.Add("player_request_id", _player_request_id);
		_table.Add("back_url", _back_url);
		return _table;
	}

	/** 足跡を送る
	*/
	public Hashtable GetPostDataHashFootPrint(int _message_player_id, string _foot_print, string _back_url)
	{
		Hashtable _table = new Hashtable();
		SetCommonHash(_table);
		_table.Add("message_player_id", _message_player_id);
		_table.Add("Footprint", _foot_print);
		_table.Add("back_url", _back_url);
		return _table;
	}

	/** フレンド削除
	*/
	public Hashtable GetPostDataHashFriendDel(int _player_id, string _back_url)
	{
		Hashtable _table = new Hashtable();
		SetCommonHash(_table);
		_table.Add("player_id", _player_id);
		_table.Add("back_url", _back_url);
		return _table;
	}

	// ----- フレンド機能ここまで --------

	/**  プレイヤー設定変更要求
	 */
	public Hashtable GetPostDataHashPlayerInfoSet(string _first_name, string _second_name, string _nic_name, string _character_key)
	{
		Hashtable _table = new Hashtable();
		SetCommonHash(_table);
		
		_table.Add("first_name", _first_name);
		_table.Add("second_name", _second_name);
		_table.Add("nic_name", _nic_name);
		_table.Add("character_key", _character_key);
		
		return _table;
	}


	/**  ログインボーナス取得
	 */
	public Hashtable GetPostDataHashGetLoginBonus()
	{
		Hashtable _table = new Hashtable();
		SetCommonHash (_table);
		
		return _table;
	}
	/** 強制終了時のPost情報
	 */
	public Hashtable GetPostDataHashForcingADV()
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash(_table);
		return _table;
	}
	/** プレイヤーのまとめて取得
	 */
	public Hashtable GetPlayerBatchStatus()
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash(_table);
		return _table;
	}

	public Hashtable DeleteAvatarBatch(string _item_key)
	{
		// This is the single-key form; the Hashtable overload below gives the same item_key field
		// when it is passed exactly one entry.
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);

		_table.Add ("item_key", _item_key);
		return _table;
	}
	/** アイテム削除遅い方がリスト
	 */
	public Hashtable DeleteAvatarBatch(Hashtable _item_key)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		if(_item_key.Count > 1){
			// With two or more keys, the caller's Hashtable itself is stored under item_key[], and
			// WWWFormToHash expands it into one item_key[] field per non-null value.
			_table.Add ("item_key[]", _item_key);
		}else{
			// 一つしかないので
			foreach( DictionaryEntry entry in _item_key ){
				// With one entry, the loop adds its value under plain item_key; an empty Hashtable
				// adds no item_key field at all.
				if(!_table.Contains("item_key")){
					_table.Add ("item_key",entry.Value );
				}
			}	
		}
		return _table;
	}


	/** 受け取る物品IDをセット
	 */
	public Hashtable AcceptanceGet(string _acceptance_id)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);

		_table.Add ("acceptance_id", _acceptance_id);
		return _table;
	}
	/** こちらは複数ある場合
	 */
	public Hashtable AcceptanceGet(Hashtable _acceptance_id)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		if(_acceptance_id.Count > 1){
			// The same single-versus-list rule as DeleteAvatarBatch applies: two or more ids go
			// under acceptance_id[] as the caller's Hashtable, and one id goes under
			// acceptance_id.
			_table.Add ("acceptance_id[]", _acceptance_id);
		}else{
			foreach( DictionaryEntry entry in _acceptance_id ){
				if(!_table.Contains("acceptance_id")){
					_table.Add ("acceptance_id",entry.Value );
				}
			}	
		}
		return _table;
	}




	/** 受け取る物品IDをセット
	 */
	public Hashtable AcceptanceDel(string _acceptance_id)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);

		_table.Add ("acceptance_id", _acceptance_id);
		return _table;
	}
	/** こちらは複数ある場合
	 */
	public Hashtable AcceptanceDel(Hashtable _acceptance_id)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		// This builds a table of the same shape as the Hashtable overload of AcceptanceGet.
		if(_acceptance_id.Count > 1){
			_table.Add ("acceptance_id[]", _acceptance_id);
		}else{
			foreach( DictionaryEntry entry in _acceptance_id ){
				if(!_table.Contains("acceptance_id")){
					_table.Add ("acceptance_id",entry.Value );
				}
			}	
		}
		return _table;
	}


	public Hashtable GetItemList(Hashtable _item_key)
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		if(_item_key.Count > 1){
			// The same rule applies to item keys: item_key[] for two or more, item_key for one,
			// and no key field for none.
			_table.Add ("item_key[]", _item_key);
		}else{
			foreach( DictionaryEntry entry in _item_key ){
				if(!_table.Contains("item_key")){
					_table.Add ("item_key",entry.Value );
				}
			}	
		}
		return _table;
	}
	/** アイテムリストの再取得
	 */
	public Hashtable RefreshItemList()
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		return _table;
	}
	/** アバター装備
	 */
	public Hashtable EquipAvatar( string _equip_index, string _item_key )
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		// equip_index is a string here, so WWWFormToHash sends it through the string AddField
		// overload.
		_table.Add ("equip_index", _equip_index);
		_table.Add ("item_key", _item_key);
		return _table;
	}

	public Hashtable InformationList()
	{
		// Like RefreshItemList and GetPlayerBatchStatus, this table holds only the common fields.
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		return _table;
	}
	
	public Hashtable GetPostDataHashReregist()
	{
		Hashtable _table = new Hashtable ();
		SetCommonHash (_table);
		
		CSystemInfo.CDeviceData _deviceData = CSystemInfo.GetDevice();
		// Re-registration adds os to the common fields but, unlike GetPostDataHashRegist, sends no
		// tid or model.
		_table.Add("os",_deviceData.m_os.ToString());
		
		return _table;
	}
	
	
	/** 繋がっている文字列が全角の場合のバグかどうを確認
	 */
	private string TestZenkaku()
	{
		// A fixed two-byte sequence is decoded as UTF-8 into a string, which GetPostDataHash sends
		// as both names for INIT_PLAYER.
		byte[] _name = new byte[]{0xC3,0x97};
		return System.Text.Encoding.UTF8.GetString (_name);
	}
}
