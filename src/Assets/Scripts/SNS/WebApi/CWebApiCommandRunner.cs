/*
 * Turns parsed URL-scheme commands (a CURLScheme.CData with a parameter type, a command type and a
 * Hashtable of upper-case keys) into app actions: scene changes, Web API calls, popups, add-on
 * purchases, animation scenes and voice playback. Most methods find the CSceneManager on the
 * "SceneManagerObject" GameObject and only log and return if it is absent. Data for the next scene
 * is stored with setSceneData before NextSceneFadeAnime or NextScene is called, so that order
 * matters when adding cases. PlayADV, ADVStartBegin and ADVStart form a chain that may pass
 * through a popup before the Adventure scene starts. WebScene picks its target scene through
 * CheckWebSceneUrl, which calls SetAdventureData for shop targets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CWebApiCommandRunner {
	private static Dictionary<string, int>ex;
	private static Dictionary<string, int>ey;

	public CWebApiCommandRunner ()
	{
	}

	//--- シーン遷移
	public static bool SceneChange(CURLScheme.CData _data, CWebApiUserDataDelegate _delegate)
	{
		// Returns true when the parameter type was handled, including the p_quest case, which only
		// starts an API call, and p_myroom_closet, which may not change scene; types without a
		// case return false.
		bool bSceneChange = false;
		bool bSceneStackDelete = false;

		CSceneManager sceneManager;
		GameObject objSceneManager = GameObject.Find ("SceneManagerObject");
		if(objSceneManager == null) {
			Debug.Log ("Not CSceneManager!!");
			return bSceneChange; 
		}
		
		sceneManager = objSceneManager.GetComponent<CSceneManager> ();

		Debug.Log(_data.m_parameter_type);

		//--- シーンスタック削除
		if(_data.m_ht["STACK_DELETE"] != null) {
			// A value of -1 clears the whole stack; a positive n deletes n-1 entries and passes
			// true to the transition, so STACK_DELETE=3 calls DeleteSceneStackNum(2) while 1
			// deletes nothing here but still sets the flag. Zero and other negatives change
			// nothing. The value must be a boxed int, or the cast throws InvalidCastException.
			if((int)_data.m_ht["STACK_DELETE"] == -1) {
				sceneManager.ClearSceneStack();
				bSceneStackDelete = true;
			} else {
				int iStackNum = (int)_data.m_ht["STACK_DELETE"];
				if(iStackNum > 0) {
					iStackNum--;
					bSceneStackDelete = true;
					if(iStackNum > 0) {
						sceneManager.DeleteSceneStackNum(iStackNum);
					}
				}	
			}
		}

		// Every transition here uses the same 0.17 fade and passes bSceneStackDelete from the step
		// above.
		switch (_data.m_parameter_type) {
		case CURLScheme.ePARAMETER_TYPE.p_title:
			sceneManager.NextSceneFadeAnime("Title", 0.17f, false, bSceneStackDelete, string.Empty);
			bSceneChange = true;
			break;
		case CURLScheme.ePARAMETER_TYPE.p_tutorial:
			sceneManager.NextSceneFadeAnime("Tutorial", 0.17f, false, bSceneStackDelete, string.Empty);
			bSceneChange = true;
			break;
		case CURLScheme.ePARAMETER_TYPE.p_capsule:
			// The capsule key is stored twice, once as scene data and once inside the URL built
			// from "capsule_top", and that URL is handed to the Gatya scene as its last argument.
			sceneManager.setSceneData("KEY_WEBVIEWROOM_TYPE_GACHAKEY",_data.m_ht["CAPSULE_KEY"]);
			sceneManager.setSceneData("KEY_WEBVIEWROOM_TYPE_GACHAKEYNAME","capsule_key");

			string url;
			Hashtable capsule_key = new Hashtable();
			capsule_key.Add("capsule_key",_data.m_ht["CAPSULE_KEY"]);
			url = CWebViewMakeURL.Instance.MakeURL("capsule_top", capsule_key);


			sceneManager.NextSceneFadeAnime("Gatya", 0.17f, false, bSceneStackDelete,url);
			bSceneChange = true;
			break;

		case CURLScheme.ePARAMETER_TYPE.p_character_select:
			sceneManager.setSceneData("KEY_CHARACTER_SELECT_ROOM_GAME_KEY",_data.m_ht["GAME_KEY"]);
			sceneManager.NextSceneFadeAnime("BoyFriend", 0.17f, false, bSceneStackDelete, string.Empty);
			bSceneChange = true;
			break;
		case CURLScheme.ePARAMETER_TYPE.p_character_room:
			sceneManager.setSceneData("KEY_KARE_ROOM_GAME_KEY",_data.m_ht["GAME_KEY"]);
			sceneManager.setSceneData("KEY_KARE_ROOM_CHARACTER_KEY",_data.m_ht["CHARACTER_KEY"]);
			sceneManager.NextSceneFadeAnime("Communication", 0.17f, false, bSceneStackDelete, string.Empty);
			bSceneChange = true;
			break;
		case CURLScheme.ePARAMETER_TYPE.p_character_story:
			sceneManager.setSceneData("KEY_KARE_ROOM_GAME_KEY",_data.m_ht["GAME_KEY"]);
			sceneManager.setSceneData("KEY_KARE_ROOM_CHARACTER_KEY",_data.m_ht["CHARACTER_KEY"]);
			sceneManager.NextSceneFadeAnime("StoryMode", 0.17f, false, bSceneStackDelete, string.Empty);
			bSceneChange = true;
			break;
		case CURLScheme.ePARAMETER_TYPE.p_character_rendezvous:
			sceneManager.setSceneData("KEY_KARE_ROOM_GAME_KEY",_data.m_ht["GAME_KEY"]);
			sceneManager.setSceneData("KEY_KARE_ROOM_CHARACTER_KEY",_data.m_ht["CHARACTER_KEY"]);
			sceneManager.NextSceneFadeAnime("DateTop", 0.17f, false, bSceneStackDelete, string.Empty);
			bSceneChange = true;
			break;

		case CURLScheme.ePARAMETER_TYPE.p_quest:
			// No scene change happens here; GET_QUEST_STATUS is requested and the result goes to
			// _delegate, yet true is still returned.
			Hashtable cHashQuest = new Hashtable();
			cHashQuest.Add (CWebApiUserData.APIKEY_NAME_GAME_KEY, _data.m_ht["GAME_KEY"]);
			cHashQuest.Add (CWebApiUserData.APIKEY_NAME_CHARACTER_KEY, _data.m_ht["CHARACTER_KEY"]);
			cHashQuest.Add (CWebApiUserData.APIKEY_NAME_QUEST_KEY, _data.m_ht["QUEST_KEY"]);
			CWebApiUserData.Instance.ApiCall (_delegate, CWebApiUrl.eTYPE.GET_QUEST_STATUS, cHashQuest);
			bSceneChange = true;
			break;
		case CURLScheme.ePARAMETER_TYPE.p_myroom:
			sceneManager.NextSceneFadeAnime("MyRoom", 0.17f, false, bSceneStackDelete, string.Empty);
			bSceneChange = true;
			break;
		case CURLScheme.ePARAMETER_TYPE.p_mypage:
			sceneManager.NextSceneFadeAnime("MyPage", 0.17f, false, bSceneStackDelete, string.Empty);
			bSceneChange = true;
			break;
		//--- お届けメール一覧
		case CURLScheme.ePARAMETER_TYPE.p_vmail_box:
			sceneManager.NextSceneFadeAnime("MailBox", 0.17f, false, bSceneStackDelete, string.Empty);
			bSceneChange = true;
			break;
		//--- お届けメール
		case CURLScheme.ePARAMETER_TYPE.p_vmail:
			// Leaves bSceneChange false, so the caller receives false for this type.
			break;
		case CURLScheme.ePARAMETER_TYPE.p_help:
			sceneManager.NextSceneFadeAnime("HelpFaq", 0.17f, false, bSceneStackDelete, string.Empty);
			bSceneChange = true;
			break;
		case CURLScheme.ePARAMETER_TYPE.p_event:
			sceneManager.setSceneData("EVENT_GAME_KEY", _data.m_ht["GAME_KEY"]);
			sceneManager.setSceneData("EVENT_CHARACTER_KEY", _data.m_ht["CHARACTER_KEY"]);
			sceneManager.setSceneData("EVENT_STORY_KEY", _data.m_ht["STORY_KEY"]);
			sceneManager.NextSceneFadeAnime("StoryEvent", 0.17f, false, bSceneStackDelete, string.Empty);
			bSceneChange = true;
			break;
		case CURLScheme.ePARAMETER_TYPE.p_shop:
			// A missing CATEGORY_NAME casts to null, and a switch on a null string matches no case
			// and falls to the default "Shop" scene.
			sceneManager.setSceneData("KEY_WEBVIEWROOM_TYPE", "KEY_WEBVIEWROOM_TYPE_SHOP");
			sceneManager.setSceneData("KEY_WEBVIEWROOM_SHOP_CATEGORY_NAME",_data.m_ht["CATEGORY_NAME"]);

			//カテゴリの条件分岐
			switch((string)_data.m_ht["CATEGORY_NAME"])
			{
			case "JEWEL":		//ジュエル
				sceneManager.NextSceneFadeAnime("JewelShop", 0.17f, false, bSceneStackDelete, string.Empty);
				break;
			case "TICKET":		//チケット
				sceneManager.NextSceneFadeAnime("TicketShop", 0.17f, false, bSceneStackDelete, string.Empty);
				break;
			case "COIN":		//コイン
				sceneManager.NextSceneFadeAnime("CoinShop", 0.17f, false, bSceneStackDelete, string.Empty);
				break;
			case "CLOSET":		//クローゼット
				sceneManager.NextSceneFadeAnime("ClosetExtend", 0.17f, false, bSceneStackDelete, string.Empty);
				break;
			case "ITEM":		//アイテム
				sceneManager.NextSceneFadeAnime("ItemShop", 0.17f, false, bSceneStackDelete, string.Empty);
				break;
			case "HAIR":		//HAIR	
			case "FACE":		//FACE
			case "TOPS":		//TOPS
			case "ONEP":		//ONEP
			case "BOTTOMS":		//BOTTOMS
			case "SHOES":		//SHOES
			case "ACCE1":		//ACCE1
			case "ACCE2":		//ACCE2
			case "ACCE3":		//ACCE3
			case "ROOM":		//ROOM
			case "ORNA":		//ORNAMENT
				sceneManager.NextSceneFadeAnime("AvatarShop", 0.17f, false, bSceneStackDelete, string.Empty);
				break;
			default:					//他はWEBVIEWへ(スタート無し時など)	
				sceneManager.NextSceneFadeAnime("Shop", 0.17f, false, bSceneStackDelete, string.Empty);
				break;
			}
			bSceneChange = true;
			break;
		case CURLScheme.ePARAMETER_TYPE.p_collection:
			sceneManager.setSceneData("KEY_MYROOM_COLLECTION_CATEGORY_NAME",_data.m_ht["CATEGORY_NAME"]);
			sceneManager.NextSceneFadeAnime("Collection", 0.17f, false, bSceneStackDelete, string.Empty);
			bSceneChange = true;
			break;
		case CURLScheme.ePARAMETER_TYPE.p_character_present:
			sceneManager.setSceneData("KEY_KARE_ROOM_GAME_KEY",_data.m_ht["GAME_KEY"]);
			sceneManager.setSceneData("KEY_KARE_ROOM_CHARACTER_KEY",_data.m_ht["CHARACTER_KEY"]);
			sceneManager.NextSceneFadeAnime("Present", 0.17f, false, bSceneStackDelete, string.Empty);
			bSceneChange = true;
			break;
		case CURLScheme.ePARAMETER_TYPE.p_character_love_detail:
			sceneManager.setSceneData("KEY_KARE_ROOM_GAME_KEY",_data.m_ht["GAME_KEY"]);
			sceneManager.setSceneData("KEY_KARE_ROOM_CHARACTER_KEY",_data.m_ht["CHARACTER_KEY"]);
			sceneManager.NextSceneFadeAnime("LoveDetail", 0.17f, false, bSceneStackDelete, string.Empty);
			bSceneChange = true;
			break;
		case CURLScheme.ePARAMETER_TYPE.p_shortage_currency:		//不足通貨（account_timeout.phpがwebview内でも飛ばし元解らないので対処する）
			// Unlike the other cases these calls use NextScene with no fade; a missing key
			// compares unequal to every string and ends in "Shop".
			if((string)_data.m_ht["SHORTAGE_CATEGEORY_KEY"] == "TICKET"){
			sceneManager.NextScene("TicketShop", bSceneStackDelete, string.Empty);
			}
			else if((string)_data.m_ht["SHORTAGE_CATEGEORY_KEY"] == "COIN"){
				sceneManager.NextScene("CoinShop", bSceneStackDelete, string.Empty);
			}
			else if((string)_data.m_ht["SHORTAGE_CATEGEORY_KEY"] == "JEWEL"){
				sceneManager.NextScene("JewelShop", bSceneStackDelete, string.Empty);
			}
			else{
				sceneManager.NextScene("Shop", bSceneStackDelete, string.Empty);
			}
			bSceneChange = true;
			break;
		case CURLScheme.ePARAMETER_TYPE.p_item_list:	//アイテム取得リスト画面呼出
			sceneManager.NextSceneFadeAnime("ItemList", 0.17f, false, bSceneStackDelete, string.Empty);
			bSceneChange = true;
			break;
		case CURLScheme.ePARAMETER_TYPE.p_myroom_closet:
			// When the current scene is already MyRoom no transition is made, but the command
			// still counts as handled.
			if(sceneManager.GetSceneName().Equals("MyRoom") == false){
				sceneManager.NextSceneFadeAnime("MyRoom", 0.17f, false, bSceneStackDelete, string.Empty);
			}
			bSceneChange = true;
			break;
		case CURLScheme.ePARAMETER_TYPE.p_quest_capsule:
			// TITLE is unescaped before it is stored, while the four key values are passed through
			// as they arrived.
			string EncodeTitle = CWebApiUserData.Instance.UnEscapeDataString((string)_data.m_ht ["TITLE"]);

			//シナリオ作成で必要なデータをセット
			sceneManager.setSceneData("KEY_WEBVIEWROOM_TYPE_GACHAKEY_GAME_KEY",_data.m_ht["GAME_KEY"]);
			sceneManager.setSceneData("KEY_WEBVIEWROOM_TYPE_GACHAKEY_CHARACTER_KEY",_data.m_ht["CHARACTER_KEY"]);
			sceneManager.setSceneData("KEY_WEBVIEWROOM_TYPE_GACHAKEY_QUEST_KEY",_data.m_ht["QUEST_KEY"]);
			sceneManager.setSceneData("KEY_WEBVIEWROOM_TYPE_GACHAKEY_EVENT",_data.m_ht["CAPSULE_KEY"]);
			sceneManager.setSceneData("KEY_WEBVIEWROOM_TITLE",EncodeTitle);

			sceneManager.NextSceneFadeAnime("QuestQuestCapsule", 0.17f, false, bSceneStackDelete, string.Empty);
			bSceneChange =true;
			break;

		case CURLScheme.ePARAMETER_TYPE.p_message_speed_setting:
			Debug.Log("Call message_speed_setting");
			sceneManager.NextSceneFadeAnime("TextSpeedSetting", 0.17f, false, bSceneStackDelete, string.Empty);
			bSceneChange = true;
			break;

		case CURLScheme.ePARAMETER_TYPE.p_volume_setting:
			sceneManager.NextSceneFadeAnime("VolumeSetting", 0.17f, false, bSceneStackDelete, string.Empty);
			bSceneChange = true;
			break;

		case CURLScheme.ePARAMETER_TYPE.p_opening_movie:
			Debug.Log("Call OPMovie");
			sceneManager.NextSceneFadeAnime("OPMovie", 0.17f, false, bSceneStackDelete, string.Empty);
			bSceneChange = true;
			break;

		}

		// The flag reports only whether a case was taken, not whether the scene change itself
		// succeeded.
		return bSceneChange;
	}

	//--- メール開封
	public static void MailCall(CURLScheme.CData _data, CWebApiUserDataDelegate _delegate)
	{
		// MAIL_ID is sent as the vmail id of an OPEN_VMAIL request; the response is delivered to
		// _delegate.
		Hashtable hashArg = new Hashtable();
		hashArg.Add (CWebApiUserData.APIKEY_NAME_VMAIL_ID, _data.m_ht["MAIL_ID"]);
		CWebApiUserData.Instance.ApiCall (_delegate, CWebApiUrl.eTYPE.OPEN_VMAIL, hashArg);
	}

	//--- アイテム取得リスト
	public static void PushItemListCall(CURLScheme.CData _data)
	{
		CSceneManager sceneManager;
		GameObject objSceneManager = GameObject.Find ("SceneManagerObject");
		if(objSceneManager == null) {
			Debug.Log ("Not CSceneManager!!");
			return; 
		}

		sceneManager = objSceneManager.GetComponent<CSceneManager> ();

		//--- 現在のシーンから起動されたため戻る為に必要なHashtableを持たせる
		Hashtable hashPushItemList;
		// The Hashtable constructor makes a new table with the same entries, so later edits to
		// _data.m_ht do not reach the stored command.
		hashPushItemList = new Hashtable(_data.m_ht);
		sceneManager.setSceneData ("KEY_ITEMGET_TYPE_URL_COMMAND", hashPushItemList);

		// Stack deletion is always false here, so the current scene stays on the stack.
		sceneManager.NextSceneFadeAnime("CapsuleGetItemList", 0.17f, false, false, string.Empty);
	}

	//--- ExecutionAPI
	public static void ExecutionAPI(CURLScheme.CData _data, CWebApiUserDataDelegate _delegate)
	{
		// The NO_LABEL value is a comma list whose first item is the endpoint name and whose
		// remaining items are key:value pairs; "a_api,x:1,y:2" calls url_api + "a_api" with x="1"
		// and y="2" added to the common values.
		string rename_label = (string)_data.m_ht [CURLScheme.NO_LABEL];
		string[] param = rename_label.Split(',');

		CWebApiPostData data = new CWebApiPostData ();
		Hashtable hashArg = new Hashtable();
		// The common values go in first, so a pair whose key repeats one of them, or repeats an
		// earlier pair, makes Hashtable.Add throw ArgumentException.
		data.SetCommonHash (hashArg);
		for(int i=1; i<param.Length; i++) {
			string[] param1 = param[i].Split(':');	//key,valueに分ける
			// Only the first two parts of each pair are used: "x:1:2" gives x="1", and an item
			// without ':' throws IndexOutOfRangeException.
			hashArg.Add(param1[0],param1[1]);
		}

		if (param[0].ToString ().IndexOf ("create_takeover_key") >= 0) {
			//create_takeover_keyの時はtakeover_dataも送らないといけない仕様
			hashArg.Add("takeover_data","takeover");
		}

		CWebApiUrl.eTYPE enumType = CWebApiUrl.eTYPE.NO;
		CWaitAnime.waitStart (); 
		// The wait animation is started before the request is queued with type NO; the delegate is
		// responsible for what follows.
		CWebApi.Instance.CreateWork(_delegate, CWebApiUrl.url_api + param[0], hashArg, enumType);
	}

	//--- シナリオ取得 受信後は「プレイ」分岐から(scheme)--> シナリオ情報取得(API)
	public static void PlayScenario(CURLScheme.CData _data, CWebApiUserDataDelegate _delegate)
	{
		Hashtable hashArg = new Hashtable();
		// The whole NO_LABEL value becomes the target key of a PLAY_SCENARIO request.
		hashArg.Add (CWebApiUserData.APIKEY_NAME_TARGET_KEY, _data.m_ht[CURLScheme.NO_LABEL]);
		CWebApiUserData.Instance.ApiCall (_delegate, CWebApiUrl.eTYPE.PLAY_SCENARIO, hashArg);
	}
	
	//--- ADV開始
	public static bool PlayADV(CURLScheme.CData _data, CPopup.m_press_func _pressedFunc)
	{
		// Missing keys become null rather than throwing, so any of the three keys may be absent.
		string scenario_key = _data.m_ht.ContainsKey("SCENARIO_KEY") ? (string)_data.m_ht["SCENARIO_KEY"] : null;
		string char_key = _data.m_ht.ContainsKey("CHARACTER_KEY") ? (string)_data.m_ht["CHARACTER_KEY"] : null;
		string target_key = _data.m_ht.ContainsKey("TARGET_KEY") ? (string)_data.m_ht["TARGET_KEY"] : null;
		
		bool bBackup = (char_key != null);
		
		// With a saved game, a popup decides how to start; without one, ADVStart runs at once.
		// Both paths return true.
		bool isSaveData = CAdventureSaveLoadManager.checkSavedata(char_key, scenario_key);
		// BeginFlag is removed before the popup copies the table, so ADVStartBegin's later Add of
		// BeginFlag cannot throw on a duplicate key.
		_data.m_ht.Remove("BeginFlag");
		if (isSaveData) {
	        // The revision check uses the scenario header under the current game key and looks
	        // under the character key, or under "BACKUP" when no character key was given.
	        string scenario_header_path = "scenario/" + CGlobalConfig.GameKey + "/" + scenario_key + "/header.json";
	        string target = bBackup ? char_key : "BACKUP";
	        bool bRevision = CAdventureSaveLoadManager.IsRevisionCheck(scenario_header_path, target);
	        
	        CPopup.eWINDOW_TYPE wType = CPopup.eWINDOW_TYPE.NORMAL;
	        CPopup.eTITLE_TYPE tType = CPopup.eTITLE_TYPE.storylord;
        	CPopup popup = null;
			popup = (new GameObject ("Popup")).AddComponent<CPopup> ();
	        
	        string t_msg = null;
	        Debug.Log("revision " + bRevision);
			CPopup.eBUTTON_TYPE bType1, bType2;
	        // When the revision check passes, resume and restart buttons are shown and the
	        // caller's handler receives the copied table stored under "pop".
	        if (bRevision) {
				bType1 = CPopup.eBUTTON_TYPE.resume;
				bType2 = CPopup.eBUTTON_TYPE.restart;
				t_msg = "前回の続きから再開しますか？";
				popup.OnButtonPressed = _pressedFunc;
				popup.SetStatus("pop", new Hashtable(_data.m_ht));
	        }
	        else { 
				bType1 = CPopup.eBUTTON_TYPE.OK;
				bType2 = CPopup.eBUTTON_TYPE.none;
				t_msg = "データの更新があり再開できません、話の最初から再生します。";
				// Otherwise a single OK button leads to ADVStartBegin, and pending commands in
				// CWebApiCommand are cleared first.
				popup.OnButtonPressed = ADVStartBegin;
				popup.SetStatus("pop", new Hashtable(_data.m_ht));

		        CWebApiCommand.Instance.Clear ();
	        }
	        
			popup.CreatePopup (wType, tType, 615, t_msg, bType1, bType2);
	        return true;
		}

		// Reached only when checkSavedata finds no save for this character and scenario.
		ADVStart(_data.m_ht);
		return true;
	}

	private static void ADVStartBegin(CPopup popup, int index)
	{
		// Takes the table that PlayADV stored under "pop", destroys the popup, marks BeginFlag
		// true and starts the adventure; the pressed button index is not read.
		Hashtable hash = (Hashtable)popup.GetStatus ("pop");
		GameObject.Destroy (popup.gameObject);
		hash.Add("BeginFlag", true);
		ADVStart (hash);
	}
    static private void ADVStart(Hashtable _data)
    {
		// A new save record holding the three keys (null when absent) is written before the scene
		// manager is looked up, so it is saved even if no transition follows.
		CAdventureSaveLoadManager.stSaveDataFormat data = new CAdventureSaveLoadManager.stSaveDataFormat();
        data.alloc();
		data.character_key = _data.ContainsKey("CHARACTER_KEY") ? (string)_data["CHARACTER_KEY"] : null;
		data.scenario_key = _data.ContainsKey("SCENARIO_KEY") ? (string)_data["SCENARIO_KEY"] : null;
		data.target_key = _data.ContainsKey("TARGET_KEY") ? (string)_data["TARGET_KEY"] : null;
        CAdventureSaveLoadManager.save(ref data, null);
        
        //--- シーン
		CSceneManager sceneManager;
		GameObject objSceneManager = GameObject.Find ("SceneManagerObject");
		if(objSceneManager == null) {
			Debug.Log ("Not CSceneManager!!");
			return; 
		}
		sceneManager = objSceneManager.GetComponent<CSceneManager> ();

		// The Hashtable indexer yields null for a missing key, so absent keys are stored as null
		// scene data.
		sceneManager.setSceneData("GAME_KEY", _data["GAME_KEY"]);
		sceneManager.setSceneData("CHARACTER_KEY", _data["CHARACTER_KEY"]);
		sceneManager.setSceneData("SCENARIO_KEY", _data["SCENARIO_KEY"]);
		sceneManager.setSceneData("TARGET_KEY", _data["TARGET_KEY"]);
		sceneManager.NextSceneFadeAnime("Adventure", 0.17f, false, false, string.Empty);
	}
	
	//--- AddonBuy
	public static void BuyAddon(CURLScheme.CData _data, CPopup.m_press_func _pressedFunc)
	{
	// check bill category
		if(GoogleIABEventListener.Instance.m_iabsupport == GoogleIABEventListener.IAB_SPSTATE.IABH_INIT_ERROR
		   || GoogleIABEventListener.Instance.m_iabsupport == GoogleIABEventListener.IAB_SPSTATE.IAB_NO_INITIALIZE)
		{
		    // When the store reports an init error or no initialization, only an OK popup with
		    // PopupID 1 is shown and no purchase state is touched.
		    CPopup popup = (new GameObject()).AddComponent<CPopup>();
				popup.PopupID = 1;
		    popup.OnButtonPressed = _pressedFunc;
		    popup.CreatePopup(CPopup.eWINDOW_TYPE.NORMAL,
		                      CPopup.eTITLE_TYPE.confirm,
		                      615,
		                      "GooglePlayにアクセスできません。\n端末の[設定]⇒[アカウント]よりGoogleアカウントを登録ください。",
		                      CPopup.eBUTTON_TYPE.OK,
		                      CPopup.eBUTTON_TYPE.none);
		    return;
		}
		
		// The add-on id is kept in PlayerPrefs under "BuyAddonID", and the purchase and check
		// flags are reset before the receipt check.
		string addon_id = (string)_data.m_ht["ANDROID_ADDON_ID"];
		PlayerPrefs.SetString("BuyAddonID",addon_id);
 		CAddOn.Instance.setBuyEndFlg(true);
		CAddOn.Instance.m_newbuyflg = 0;
		CAddOnCheck.Instance.resetPopupCount();
		CAddOnCheck.Instance.callTimeOutCheck();
		CAddOnCheck.Instance.getServerProductIDListInit();
		CAddOnCheck.Instance.setServerProductIDListComplete(false);
		// When getFactor reports more than zero, the stored receipt fetched with getData(1,
		// "android_receipt") goes to dataCheck; otherwise null does, along with the saved
		// "buyaddon" value.
		int count = ReceiptSyori.ReceiptManager.Instance.getFactor();
		int buywaitflg = CSaveLoadManager.LoadInt("buyaddon", false);
		bool result= false;
		if(count > 0) {
			result = CAddOnCheck.Instance.dataCheck(buywaitflg,ReceiptSyori.ReceiptManager.Instance.getData(1,"android_receipt"));
		} else {
			result = CAddOnCheck.Instance.dataCheck(buywaitflg,null);
		}
		// A true result from dataCheck ends the method before a new purchase is started.
		if(result)
		    return;
		
		string jewel_set_id = (string)_data.m_ht["JEWEL_SET_ID"];
		// The purchase starts only after every reset above, with the add-on id and JEWEL_SET_ID.
		CAddOnCheck.Instance.BuyAddon(addon_id,jewel_set_id);
	}
	
	//--- アイテム交換確認ダイアログ生成
	public static void BuyCheck(CURLScheme.CData _data, CPopup.m_press_func _pressedFunc)
	{
		// The popup gets a copy of the command under "pop" so the trade or cancel handler can read
		// the item data.
		CPopup.eWINDOW_TYPE type = CPopup.eWINDOW_TYPE.NORMAL;
		CPopup.eTITLE_TYPE title = CPopup.eTITLE_TYPE.buy;
		CPopup popup = null;
		popup = (new GameObject ("Popup")).AddComponent<CPopup> ();
		popup.SetStatus ("pop", new Hashtable (_data.m_ht));
		//---
		CPopup.eBUTTON_TYPE btn1 = CPopup.eBUTTON_TYPE.trade;
		CPopup.eBUTTON_TYPE btn2 = CPopup.eBUTTON_TYPE.cancel;
		//---
		string strMessage = string.Empty;
		//購入するアイテム個数を取得
		int buyCnt = int.Parse(_data.m_ht["COUNT"].ToString());

		//購入するアイテム個数によってPOPUPの文言を変更
		if(buyCnt == 0){
			// With COUNT 0 the message shows only the unit price; the currency word depends on
			// whether SHOP_TYPE is "EXCHANGE". A non-numeric COUNT makes int.Parse throw
			// FormatException.
			strMessage += CWebApiUserData.Instance.UnEscapeDataString((string)_data.m_ht ["NAME"]);
			strMessage += "を";
			if (_data.m_ht["SHOP_TYPE"].ToString() == "EXCHANGE") {
				strMessage += "デイジー";
			} else {
				strMessage += "ゴールド";
			}
			strMessage += _data.m_ht["PRICE"].ToString();
			strMessage += "個と交換しますか？";
		}
		else if(buyCnt != 0){
			strMessage += CWebApiUserData.Instance.UnEscapeDataString((string)_data.m_ht ["NAME"]);
			strMessage += "を";
			strMessage += buyCnt;
			strMessage += "個\n";
			
			if (_data.m_ht["SHOP_TYPE"].ToString() == "EXCHANGE") {
				strMessage += "デイジー";
			} else {
				strMessage += "ゴールド";
			}
			int price = int.Parse(_data.m_ht["PRICE"].ToString());
			int buy = int.Parse(_data.m_ht["COUNT"].ToString());
			// With PRICE 50 and COUNT 3 the message shows 150; the product is an int, so in an
			// unchecked context a very large one wraps.
			int total = price * buy;
			strMessage += total.ToString();
			strMessage += "個と交換しますか？";

		}
		
		popup.CreatePopup (type, title, 615, strMessage, btn1, btn2);
		// Here the handler is attached after CreatePopup, unlike the other popup methods in this
		// class.
		popup.OnButtonPressed = _pressedFunc;
	}
	
	//--- POPUP
	public static void PopUpCommand(CURLScheme.CData data, CPopup.m_press_func pressedFunc)
	{
		// The popup takes the command's id, and CAddOn's m_buypopupflg is set to true before any
		// field is read.
		CPopup popup = null;
		popup = (new GameObject ("Popup")).AddComponent<CPopup> ();
		popup.PopupID = data.m_id;
		CAddOn.Instance.m_buypopupflg = true;
		//---
		string  ButtonType = (string)data.m_ht["BUTTON_TYPE"];
		string  title = (string)data.m_ht["TITLE"];
		string  body = (string)data.m_ht["TEXT"];
		//---
		popup.SetStatus("pop_yes_command", (CURLScheme.CData)data.m_ht["YES_COMMAND"]);
		// The YES and NO commands are stored as CData for the press handler; a missing one is
		// stored as null.
		popup.SetStatus("pop_no_command", (CURLScheme.CData)data.m_ht["NO_COMMAND"]);
		//---
		body = System.Uri.UnescapeDataString (body);
		//---
		CPopup.eTITLE_TYPE type = CPopup.eTITLE_TYPE.notice;
		// TEXT is percent-unescaped with Uri.UnescapeDataString, which throws
		// ArgumentNullException if TEXT is missing. Any TITLE other than the three known words
		// keeps the notice title.
		if (title == "NOTICE")
			type = CPopup.eTITLE_TYPE.notice;
		else if (title == "CONFIRM")
			type = CPopup.eTITLE_TYPE.confirm;
		else if (title == "MAILDELETE")
			type = CPopup.eTITLE_TYPE.maildelete;
		//---
		CPopup.eBUTTON_TYPE btn1 = CPopup.eBUTTON_TYPE.none;
		CPopup.eBUTTON_TYPE btn2 = CPopup.eBUTTON_TYPE.none;
		// Any other BUTTON_TYPE leaves both buttons as none.
		if (ButtonType == "OK")
            btn1 = CPopup.eBUTTON_TYPE.OK;
		else if (ButtonType == "YES_NO") {
			btn1 = CPopup.eBUTTON_TYPE.yes;
			btn2 = CPopup.eBUTTON_TYPE.no;
		} else if (ButtonType == "DELETE_NO") {
			btn1 = CPopup.eBUTTON_TYPE.delete;
			btn2 = CPopup.eBUTTON_TYPE.no;
		}
		//---
        popup.CreatePopup (CPopup.eWINDOW_TYPE.NORMAL, type, 615, body, btn1, btn2);
		popup.OnButtonPressed = pressedFunc;
	}

	//--- Webで開く
	public static void WebScene(CURLScheme.CData _data)
	{
		// Each of TYPE, TITLE, URL and TAB stays an empty string when absent; only TITLE is
		// unescaped.
		string _scene_name = string.Empty;
		string _web_url = string.Empty;
		string _scene_title = string.Empty;
		string _scene_tab = string.Empty;

		//--- シーンマネージャ
		CSceneManager sceneManager;
		GameObject objSceneManager = GameObject.Find ("SceneManagerObject");
		if(objSceneManager == null) {
			Debug.Log ("Not CSceneManager!!");
			return; 
		}
		
		sceneManager = objSceneManager.GetComponent<CSceneManager> ();
		
		if (_data.m_ht["TYPE"] != null){
			_scene_name = (string)_data.m_ht["TYPE"];
		}
		if (_data.m_ht["TITLE"] != null){
			_scene_title = CWebApiUserData.Instance.UnEscapeDataString((string)_data.m_ht["TITLE"]);
		}
		if (_data.m_ht["URL"] != null){
			_web_url = (string)_data.m_ht["URL"];
		}
		if (_data.m_ht["TAB"] != null){
			_scene_tab = (string)_data.m_ht["TAB"];
		}
		// The menu data for the next scene is set before the stack is trimmed and the transition
		// starts.
		sceneManager.SetNextSceneMenuData (_scene_name, _scene_title,_scene_tab);

		//--- シーンスタック削除
		bool bSceneStackDelete = false;
		// Same STACK_DELETE rule as SceneChange. The transition then uses a 0.2 fade, the scene
		// name chosen from the URL, and the raw URL as its last argument.
		if(_data.m_ht["STACK_DELETE"] != null) {
			if((int)_data.m_ht["STACK_DELETE"] == -1) {
				sceneManager.ClearSceneStack();
				bSceneStackDelete = true;
			} else {
				int iStackNum = (int)_data.m_ht["STACK_DELETE"];
				if(iStackNum > 0) {
					iStackNum--;
					bSceneStackDelete = true;
					if(iStackNum > 0) {
						sceneManager.DeleteSceneStackNum(iStackNum);
					}
				}	
			}
		}

		//web_url
		sceneManager.NextSceneFadeAnime(CheckWebSceneUrl(_web_url,sceneManager), 0.2f, false, bSceneStackDelete, _web_url);
	}

	//--- Movie
	public static void PlayMovie(CURLScheme.CData _data)
	{
	}
	/// <summary>
	/// The command is copied into a new CData so the stored data does not share the caller's table.
	/// </summary>
	public static void PlayCompoundAnimation(CURLScheme.CData _data)
	{
		//シーンマネージャの取得
		CSceneManager sceneManager;
		GameObject objSceneManager = GameObject.Find ("SceneManagerObject");
		if(objSceneManager == null) {
			Debug.Log ("Not CSceneManager!!");
			return; 
		}		
		sceneManager = objSceneManager.GetComponent<CSceneManager>();
		
		//受け取ったパラメータをCURLSchemeのCData形式で格納し直す
		CURLScheme.CData datas = new CURLScheme.CData();
		datas.m_parameter_type = _data.m_parameter_type;
		datas.m_command_type   = _data.m_command_type;
		datas.m_ht   = new Hashtable(_data.m_ht);
		
		
		//既に再生中の場合、再生要求はキャンセルされる。
		//再生中の判定は"Adventure"で行うように修正
		if ("Adventure" == sceneManager.GetSceneName()) {
			// While the Adventure scene is current the request is dropped, with no scene data
			// written.
			return;
		}
		
		//シーン遷移が可能の場合、動画再生要求をキャンセルするSchemeの格納
		sceneManager.setSceneData("KEY_ANIMETION_DATA",datas);
		
		//動画再生シーンに切替
		sceneManager.NextSceneFadeAnime("AnimetionRoom", 0.17f, false, false, string.Empty);
		
	}
	/// <summary>
	/// Same steps as PlayCompoundAnimation: copy, skip when in Adventure, store under
	/// KEY_ANIMETION_DATA, then switch to AnimetionRoom.
	/// </summary>
	public static void PlaySerialAnimation(CURLScheme.CData _data)
	{
		//シーンマネージャの取得
		CSceneManager sceneManager;
		GameObject objSceneManager = GameObject.Find ("SceneManagerObject");
		if(objSceneManager == null) {
			Debug.Log ("Not CSceneManager!!");
			return; 
		}		
		sceneManager = objSceneManager.GetComponent<CSceneManager>();
		
		//受け取ったパラメータをCURLSchemeのCData形式で格納し直す
		CURLScheme.CData datas = new CURLScheme.CData();
		datas.m_parameter_type = _data.m_parameter_type;
		datas.m_command_type   = _data.m_command_type;
		datas.m_ht   = new Hashtable(_data.m_ht);
		
		
		//既に再生中の場合、再生要求はキャンセルされる。
		//再生中の判定は"Adventure"で行うように修正
		if ("Adventure" == sceneManager.GetSceneName()) {
			return;
		}
		
		//シーン遷移が可能の場合、動画再生要求をキャンセルするSchemeの格納
		sceneManager.setSceneData("KEY_ANIMETION_DATA",datas);
		
		//動画再生シーンに切替
		sceneManager.NextSceneFadeAnime("AnimetionRoom", 0.17f, false, false, string.Empty);
	}
	
	//---お届けアイテム詳細より呼出
	public static void ItemDetailCall(CURLScheme.CData _data)
	{
		//--- シーンマネージャ
		CSceneManager sceneManager;
		// Item key and title are handed to the CollectionDetail scene through scene data, and the
		// current scene stays on the stack.
		GameObject objSceneManager = GameObject.Find ("SceneManagerObject");
		if(objSceneManager == null) {
			Debug.Log ("Not CSceneManager!!");
			return; 
		}
		
		sceneManager = objSceneManager.GetComponent<CSceneManager> ();
		
		//プレハブに渡すアイテムキーをシーンマネージャに渡す
		sceneManager.setSceneData("KEY_MYROOM_ITEMDETAIL_ITEM_KEY",_data.m_ht["ITEM_KEY"]);
		// This title is stored as received, not unescaped.
		sceneManager.setSceneData("KEY_MYROOM_ITEMDETAIL_TITLE",_data.m_ht["TITLE"]);
		
		sceneManager.NextSceneFadeAnime("CollectionDetail", 0.17f, false, false, string.Empty);
		
	}
	
	//---ショップアイテム詳細より呼出
	public static void ShopDetailCall(CURLScheme.CData _data)
	{
		// The title is unescaped before the scene manager lookup, and ITEM_KEY and SET_ID are
		// stored for the ShopItemDetail scene.
		Debug.Log ("##ShopDetailCall");

		string _title = string.Empty;
		if (_data.m_ht["TITLE"] != null){
			_title = CWebApiUserData.Instance.UnEscapeDataString((string)_data.m_ht["TITLE"]);
		}


		//--- シーンマネージャ
		CSceneManager sceneManager;
		GameObject objSceneManager = GameObject.Find ("SceneManagerObject");
		if(objSceneManager == null) {
			Debug.Log ("Not CSceneManager!!");
			return; 
		}
		
		sceneManager = objSceneManager.GetComponent<CSceneManager> ();
		
		//プレハブに渡すアイテムキーをシーンマネージャに渡す
		sceneManager.setSceneData("KEY_SHOPROOM_DETAILCALL_TITLE",_title);
		sceneManager.setSceneData("KEY_SHOPROOM_DETAILCALL_ITEM_KEY",_data.m_ht["ITEM_KEY"]);
		sceneManager.setSceneData("KEY_SHOPROOM_DETAILCALL_SET_ID",_data.m_ht["SET_ID"]);//note課金用
		sceneManager.NextSceneFadeAnime("ShopItemDetail", 0.17f, false, false, string.Empty);
		
	}
	
	//---クローゼット開く
	public static void ClosetOpenCall(CURLScheme.CData _data)
	{
		//--- シーンマネージャ
		CSceneManager sceneManager;
		// Only the "closet_open" scene-data flag is set; no transition is made here.
		GameObject objSceneManager = GameObject.Find ("SceneManagerObject");
		if(objSceneManager == null) {
			Debug.Log ("Not CSceneManager!!");
			return; 
		}
		
		sceneManager = objSceneManager.GetComponent<CSceneManager> ();		
		
		sceneManager.setSceneData("closet_open",true);
	}
	
	//---スチルセーブ呼出
	public static void StillSaveCall(CURLScheme.CData _data)
	{
		// ToString on the NO_LABEL value throws NullReferenceException if the key is missing.
		string tmpurl = _data.m_ht[CURLScheme.NO_LABEL].ToString();
		
		CStillSave.Instance.StillSaveURL(tmpurl);
	}
	
	//KaijuAnimaScene用
	public static void PlayVoiceCall(CURLScheme.CData _data)
	{
			// Works as a toggle: pressing while this voice is playing stops playback, otherwise
			// the voice is loaded if needed and played.
			string strVoice = _data.m_ht[CURLScheme.NO_LABEL].ToString();
			//再生中チェック
			if(CSoundManager.IsPlayVOICE(strVoice))
			{
				// StopVOICE is called with an empty name in both stop paths.
				CSoundManager.StopVOICE(string.Empty);		
			}
			else
			{
				//キャッシュチェック
				if(CSoundManager.LoadCheckVOICE(strVoice) == false)
				{
					//ファイルのロード
					string _strFile = CFileManager.GetPath("sound/" + strVoice + "/sound.mp3" ,false);
					_strFile = "file://" + _strFile;
					
					//再生中のボイスの再生終了
					CSoundManager.StopVOICE(string.Empty);
					CSoundManager.LoadVOICE_Path_Play(strVoice,_strFile,true);
				}
				else
				{
					// The voice is already loaded, so it is played without reloading the file.
					CSoundManager.PlayVOICE(strVoice);
				}
			}
	}
	
	private static string CheckWebSceneUrl(string _url, CSceneManager _manager)
	{
		// Only the last path segment is used, split at '?': a URL ending in "buy_item?a=1&b=42"
		// gives the name "buy_item" and the query "a=1&b=42".
		string[] _tmpUrl = _url.Split('/');
		string[] _tmpStr = _tmpUrl[_tmpUrl.Length - 1].Split('?');
		string result = string.Empty;
		
		// Any unmatched name falls to the WebView rooms in the default branch.
		switch(_tmpStr[0])
		{
		case "tutorial":
			result = "Tutorial";
			break;
		case "new_name":
			result = "NewName";
			break;
		case "work":
			result = "Work";
			break;
		case "set_name":
			result = "UserNameSetting";
			break;
		case "takeover_top":
			result = "TakeOver";
			break;
		case "takeover_show":
			result = "TakeOverShow";
			break;
		case "takeover_input":
			result = "TakeOverInput";
			break;
		case "copyright":
			result = "CopyRight";
			break;
		case "agreement":
			result = "UserPolicy";
			break;
		case "inquiry_top":
			result = "Inquiry";
			break;
		case "inquiry_form":
			result = "InquiryForm";
			break;
		case "notify_form":
			result = "NotifyForm";
			break;
		case "item_detail":
			result = "ItemDetail";
			break;
		case "acceptance":
			result = "Acceptance";
			break;
		case "album_still_list":	//スチルビューア一覧
			result = "AlbumStill";
			break;
		case "album_still_detail":	//スチル詳細
			result = "AlbumStillDetail";
			break;
		case "album_voice_list":	//ボイスビューア
			result = "AlbumVoice";
			break;
		case "shop":				//ショップ
			// The shop targets call SetAdventureData first, so leaving the Adventure scene also
			// resets its UI.
			SetAdventureData(_manager);
			result="Shop";
			break;
		case "shop_jewel":			//ショップ（デイジー）
			SetAdventureData(_manager);
			result="JewelShop";
			break;
		case "menu":				//マイメニュー
			result = "Config";
			break;
		case "item_get_list":		//アイテム取得リスト
			result = "CapsuleGetItemList";
			break;
		case "buy_item":
			SetAdventureData(_manager);
			// Reads the value of the second query pair: "a=1&b=42" stores "42" as the item key.
			// With fewer than two pairs, or no query at all, indexing throws
			// IndexOutOfRangeException.
			string[] _splitStr = _tmpStr[1].Split('&');
			string[] _iStr = _splitStr[1].Split('=');
			result = "ShopItemDetail";
			_manager.setSceneData("KEY_SHOPROOM_DETAILCALL_ITEM_KEY",_iStr[1]);
			break;
		case "shop_currency":
			SetAdventureData(_manager);
			// The value after the first '=' picks the shop, so "currency=COIN" gives CoinShop; any
			// other value leaves the result as an empty string.
			string[] _currencyStr = _tmpStr[1].Split('=');
			if(_currencyStr[1] == "COIN")
			{
				result = "CoinShop";
			}else if(_currencyStr[1] == "TICKET")
			{
				result = "TicketShop";
			}else if(_currencyStr[1] == "JEWEL")
			{
				result = "JewelShop";
			}
			break;
		case "webpage":				//WEBページ
			// Indexing the query throws IndexOutOfRangeException when the URL has no '?'.
			if(_tmpStr[1].Contains ("tutorial")) {
				result = "TutorialWebViewRoom";
			}
			else {
				result = "WebViewRoom";
			}
			break;
		default:					//WEBページ
			// Here the segment name itself is tested, not the query.
			if(_tmpStr[0].StartsWith("tutorial")) {
				result = "TutorialWebViewRoom";
			}
			else {
				result = "WebViewRoom";
			}
			break;
		}
		return result;
	}
	/// <summary>
	/// Does something only when the current scene is Adventure; from any other scene it returns
	/// without changes.
	/// </summary>
	private static void SetAdventureData(CSceneManager _manager)
	{
		//--- CallでアドベンチャーからWebView系のシーンへ遷移時
		//底の吹き出しを消して、上部のメニューバーをONにする
		if(_manager.GetSceneName() == "Adventure") {
			// If no "SceneObject" exists, the method returns before any scene data or menu
			// visibility is changed.
			GameObject objSceneObject = GameObject.Find ("SceneObject");
			if(objSceneObject == null) {
				Debug.Log ("####Not SceneObject!!");
				return;
			}
			
			CScriptParser scriptParser = objSceneObject.GetComponent<CScriptParser>();
			// The script parser gets the manager so it can clear its own scene data before
			// TAB_DISP_OFF is set.
			scriptParser.SetRemoveSceneData(_manager);
			
			_manager.setSceneData("TAB_DISP_OFF",true);
			
			// The footer is hidden and the header and item bar are shown, then view updates are
			// locked.
			CCommonManager.Instance.SetVisible(CCommonManager.eMENU.FOOTER, false);
			CCommonManager.Instance.SetVisible(CCommonManager.eMENU.HEADER, true);
			CCommonManager.Instance.SetVisible(CCommonManager.eMENU.ITEMS, true);
			
			CCommonManager.Instance.SetUpdateViewLock(true);
		}
	}
}
