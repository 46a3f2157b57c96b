/*
 * A test screen that lays out one IMGUI button per web API type. Clicking a button sends that API
 * call with fixed sample parameters through CWebApiUserData, with this scene as the callback
 * delegate. Complete parses the JSON reply and keeps the vmail id from a successful SEND_VMAIL for
 * later delete and open calls. It then runs any pending web API command. Start also loads an MP3
 * from streaming assets, and _Update plays it once it has loaded.
 */
using UnityEngine;
using System.Collections;

public class CApiTestScene : CSceneBase, CWebApiUserDataDelegate 
{
	// Test Methods List
	private string[] m_DebugApiNameList = new string[]
	{
		"NO"
		,"REGIST"
		,"CHECK_REVISION"
		,"INIT_PLAYER"
		,"SET_PLAYER_NAME"
		,"SELECT_START_AVATOR"
		,"INIT_GAME"
		,"INIT_LOAD_FINISH"
		,"BUY_SHOP_SET"
		,"PLAY_SCENARIO"
		
		,"FINISH_SCENARIO"
		,"SET_SCENARIO_PASS"
		,"ENTER_CHARACTER_ROOM"
		,"PRESENT_ITEM"
		,"EQUIP_AVATOR_ITEM"
		,"GET_AVATOR_IMAGE"
		,"SET_ALBUM_STILL_FLAG"
		,"SET_ALBUM_VOICE_FLAG"
		,"USE_ITEM"
		,"SALE_ITEM"

		,"BUY_CAPSULE"
		,"SEND_RECEIPT_JEWEL"
		,"GET_PRODUCTID_LIST"
		,"CREATE_TAKEOVER_KEY"
		,"CANCEL_TAKEOVER"
		,"EXECUTE_TAKEOVER"
		,"SEND_VMAIL"
		,"DELETE_VMAIL"
		,"OPEN_VMAIL"
		,"GET_LOVE_DETAIL_INFO"

		, "GET_ALL_PLAYER_DATA"
		, "GET_QUEST_STATUS"
	};
	private string game_key = "GAM_DK";

	public CApiTestScene()
	{
	}

	////////////////////////////////////////////////////////////
	// CSceneBase

	override protected void _Start()
	{
		// The BGM is loaded under the key "TEST"; _Update polls that key until it is ready.
		CSoundManager.LoadBGM_Path("TEST", Application.streamingAssetsPath + "/movie/OP.mp3", true);
	}

	/// <summary>
	/// Latches after the first play, so PlayBGM is called only once.
	/// </summary>
	private bool testbgmplay = false;

	override protected void _Update() {
		if(!testbgmplay){
			if(CSoundManager.LoadCheckBGM("TEST")){
				CSoundManager.PlayBGM("TEST");
				testbgmplay = true;
			}
		}

		// Pending commands run from the frame loop when CommandActionCheckOn is true, as well as
		// from Complete after a successful reply.
		if(CWebApiCommand.Instance.CommandActionCheckOn()){
			CWebApiCommand.Instance.CommandAction();
		}
	}

	override protected void _OnGUI() 
	{
		Vector2 buttonSize = new Vector2(150, 50);

		int buttonNum = 0;
		for(buttonNum = 0; buttonNum < m_DebugApiNameList.Length; buttonNum++)
		{
			// Buttons fill columns of five, 150 px wide, starting three rows down with a 60 px row
			// pitch. Index 7, for example, lands at x = (7/5)*150 = 150, y = 60*(3+2) = 300.
			SetNextSceneButton(new Rect(0 + (buttonNum / 5) * 150, (buttonSize.y + 10) * (3 + buttonNum % 5), buttonSize.x, buttonSize.y), m_DebugApiNameList[buttonNum], (CWebApiUrl.eTYPE)buttonNum);
		}
	}

	// 遷移ボタン作成（汎用）
	private void SetNextSceneButton(Rect _buttonRect, string _buttonText, CWebApiUrl.eTYPE _url_type)
	{
		// GUI.Button returns true only on the GUI event of the click, so each click sends a single
		// request.
		if(GUI.Button(_buttonRect, _buttonText))
		{
			switch(_url_type)
			{
				// 登録
				case CWebApiUrl.eTYPE.REGIST:
				{
					Hashtable param = new Hashtable();
					CWebApiUserData.Instance.ApiCall(this, _url_type, param);
					break;
				}
				// 初期データ登録
				case CWebApiUrl.eTYPE.INIT_PLAYER:
				{
					Hashtable param = new Hashtable();
					param.Add("first_name", "テスト");
					param.Add("second_name", "ネーム");
					CWebApiUserData.Instance.ApiCall(this, _url_type, param);
					break;
				}
				// 名前変更
				case CWebApiUrl.eTYPE.SET_PLAYER_NAME:
				{
					Hashtable param = new Hashtable();
					param.Add("first_name", "チェンジ");
					param.Add("second_name", "ネーム");
					CWebApiUserData.Instance.ApiCall(this, _url_type, param);
					break;
				}
				// リビジョンチェック
				case CWebApiUrl.eTYPE.CHECK_REVISION:
				{
					Hashtable param = new Hashtable();
					CWebApiUserData.Instance.ApiCall(this, _url_type, param);
					break;
				}
				// 初期アバター操作
				case CWebApiUrl.eTYPE.SELECT_START_AVATOR:
				{
					Hashtable param = new Hashtable();
					CWebApiUserData.Instance.ApiCall(this, _url_type, param);
					break;
				}
				// ゲーム初期化
				case CWebApiUrl.eTYPE.INIT_GAME:
				{
					Hashtable param = new Hashtable();
					CWebApiUserData.Instance.ApiCall(this, _url_type, param);
					break;
				}
				// ゲームデータ初期化完了
				case CWebApiUrl.eTYPE.INIT_LOAD_FINISH:
				{
					Hashtable param = new Hashtable();
					param.Add("game_key", game_key);
					CWebApiUserData.Instance.ApiCall(this, _url_type, param);
					break;
				}
				// 店がコイン購入
				case CWebApiUrl.eTYPE.BUY_SHOP_SET:
				{
					Hashtable param = new Hashtable();
					param.Add("shop_set_key", "SST_COIN_005");
					param.Add("count", 1);
					CWebApiUserData.Instance.ApiCall(this, _url_type, param);
					break;
				}
				// シナリオ再生開始
				case CWebApiUrl.eTYPE.PLAY_SCENARIO:
				{
					Hashtable param = new Hashtable();
					param.Add(CWebApiUserData.APIKEY_NAME_TARGET_KEY, "prologescenario.A.GAM_DK");
					CWebApiUserData.Instance.ApiCall(this, _url_type, param);
					break;
				}
				// シナリオ再生終了
				case CWebApiUrl.eTYPE.FINISH_SCENARIO:
				{
					Hashtable param = new Hashtable();
					param.Add(CWebApiUserData.APIKEY_NAME_TARGET_KEY, "prologescenario.A.GAM_DK");
					CWebApiUserData.Instance.ApiCall(this, _url_type, param);
					break;
				}
				// シナリオ通過設定
				case CWebApiUrl.eTYPE.SET_SCENARIO_PASS:
				{
					Hashtable param = new Hashtable();
					CWebApiUserData.Instance.ApiCall(this, _url_type, param);
					break;
				}
				// 部屋入室
				case CWebApiUrl.eTYPE.ENTER_CHARACTER_ROOM:
				{
					Hashtable param = new Hashtable();
					param.Add("game_key", game_key);
					param.Add("character_key", "CHR_DK_SYOU");
					CWebApiUserData.Instance.ApiCall(this, _url_type, param);
					break;
				}
				// アイテムのプレゼント
				case CWebApiUrl.eTYPE.PRESENT_ITEM:
				{
					Hashtable param = new Hashtable();
					param.Add("game_key", game_key);
					param.Add("character_key", "CHR_DK_SYOU");
					param.Add("item_key", "ITM_SHINMITSUDO_001");
					param.Add("count", 1);
					CWebApiUserData.Instance.ApiCall(this, _url_type, param);
					break;
				}
				// アイテムを装備する（アバタ）
				case CWebApiUrl.eTYPE.EQUIP_AVATOR_ITEM:
				{

					break;
				}
				// おまじない画像サムネイル取得
				case CWebApiUrl.eTYPE.GET_AVATOR_IMAGE:
				{

					break;
				}
				// アルバムの静止画フラグ設定
				case CWebApiUrl.eTYPE.SET_ALBUM_STILL_FLAG:
				{

					break;
				}
				// アルバムのボイスフラグ設定
				case CWebApiUrl.eTYPE.SET_ALBUM_VOICE_FLAG:
				{

					break;
				}
				// 使用
				case CWebApiUrl.eTYPE.USE_ITEM:
				{

					break;
				}
				// 売却
				case CWebApiUrl.eTYPE.SALE_ITEM:
				{
					Hashtable param = new Hashtable();
					param.Add("item_key", "ITM_SHINMITSUDO_001");
					param.Add("count", 1);
					CWebApiUserData.Instance.ApiCall(this, _url_type, param);
					break;
				}
				// カプセル購入
				case CWebApiUrl.eTYPE.BUY_CAPSULE:
				{
					Hashtable param = new Hashtable();
					param.Add("capsule_key", "CPS_KYUN001");
					param.Add("capsule_index", 1);
					CWebApiUserData.Instance.ApiCall(this, _url_type, param);
					break;
				}
				case CWebApiUrl.eTYPE.SEND_RECEIPT_JEWEL:
					{

						break;
					}
				case CWebApiUrl.eTYPE.GET_PRODUCTID_LIST:
					{
						Hashtable param = new Hashtable();
						CWebApiUserData.Instance.ApiCall(this, _url_type, param);
						break;
					}
				// 引き継ぎキー生成
				case CWebApiUrl.eTYPE.CREATE_TAKEOVER_KEY:
				{
					Debug.Log("takeover_data");
					Hashtable param = new Hashtable();
					// The takeover data is sent as an empty string.
					param.Add("takeover_data", string.Empty);
					CWebApiUserData.Instance.ApiCall(this, _url_type, param);
					break;
				}
				// 引き継ぎキーを取り消し
				case CWebApiUrl.eTYPE.CANCEL_TAKEOVER:
				{
					Hashtable param = new Hashtable();
					CWebApiUserData.Instance.ApiCall(this, _url_type, param);
					break;
				}
				// 引き継ぎデータを適用
				case CWebApiUrl.eTYPE.EXECUTE_TAKEOVER:
				{
					Hashtable param = new Hashtable();
					param.Add("takeover_key", "WFJNHSXFPTOBIPGQ");
					CWebApiUserData.Instance.ApiCall(this, _url_type, param);
					break;
				}
				// Vメールを送信
				case CWebApiUrl.eTYPE.SEND_VMAIL:
				{
					Hashtable param = new Hashtable();
					param.Add("vmail_key", "VML_SYOU_NE");
					CWebApiUserData.Instance.ApiCall(this, _url_type, param);
					break;
				}
				// Vメール削除
				case CWebApiUrl.eTYPE.DELETE_VMAIL:
				{
					Hashtable param = new Hashtable();
					// Uses the id kept from an earlier successful SEND_VMAIL reply. Press
					// SEND_VMAIL first so that this id refers to a real mail.
					param.Add("vmail_id", CWebApiUserData.test_vmail_id);
					CWebApiUserData.Instance.ApiCall(this, _url_type, param);
					break;
				}
				// Vメール閲覧
				case CWebApiUrl.eTYPE.OPEN_VMAIL:
				{
					Hashtable param = new Hashtable();
					param.Add("vmail_id", CWebApiUserData.test_vmail_id);
					CWebApiUserData.Instance.ApiCall(this, _url_type, param);
					break;
				}
				// Love値確認
				case CWebApiUrl.eTYPE.GET_LOVE_DETAIL_INFO:
				{
					Hashtable param = new Hashtable();
					param.Add("game_key", game_key);
					param.Add("character_key", "CHR_DK_SYOU");
					CWebApiUserData.Instance.ApiCall(this, _url_type, param);
					break;
				}
				// データ取得アプリ一括1
				case CWebApiUrl.eTYPE.GET_ALL_PLAYER_DATA:
				{
					Hashtable param = new Hashtable();
					CWebApiUserData.Instance.ApiCall(this, _url_type, param);
					break;
				}
				// クエストステータス取得
				case CWebApiUrl.eTYPE.GET_QUEST_STATUS:
				{
					Hashtable param = new Hashtable();
					param.Add("game_key", game_key);
					param.Add("character_key", "CHR_DK_SYOU");
					param.Add("quest_key", "QST_DK_SYOU_001");
					CWebApiUserData.Instance.ApiCall(this, _url_type, param);
					break;
				}
			}
		}
	}
	/// <summary>
	/// Runs for every reply to calls made from this scene. Any nonzero error code skips both the
	/// per-type handling and the command check.
	/// </summary>
	public void Complete(int error_code, CWebApi.CSendData s, bool download_flag)
	{
		Hashtable result = null;
		Hashtable ret_json = null;
		
		// The body is parsed only when text arrived. A missing "result" key gives null, but a
		// value that is not a Hashtable would make the cast throw.
		if (s.m_text != null) {
			ret_json = CJsonmap.getData(s.m_text);
			if( ret_json != null){
				result = (Hashtable)ret_json["result"];
			}
		}
		
		if (error_code == 0) {
			switch (s.m_type) {
			case CWebApiUrl.eTYPE.REGIST:
				break;
				//リビジョンチェック
			case CWebApiUrl.eTYPE.CHECK_REVISION:
				Debug.Log("## CHECK_REVISION_RESULT");
				break;
				//Vメール送信
			case CWebApiUrl.eTYPE.SEND_VMAIL:
				if(result != null && result.ContainsKey("vmail_id")){
					// The unboxing cast needs the parsed value to be a boxed int. The stored id
					// feeds the DELETE_VMAIL and OPEN_VMAIL buttons.
					CWebApiUserData.test_vmail_id = (int)result["vmail_id"];
				}
				break;
			}

			// Only when the command check reports something other than no does the queued command
			// run after a successful reply.
			if(CWebApiCommand.Instance.CommandActionCheck() != CURLScheme.eCOMMAND_TYPE.no){
				CWebApiCommand.Instance.CommandAction();
			}
		}
	}
}
