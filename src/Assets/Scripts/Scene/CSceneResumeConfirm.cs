/*
 * Asks whether to resume an interrupted adventure. Over the first two updates it copies the resume
 * table that CSceneInit stored under ADV_RESUME_DATA into fields and clears it, then shows a
 * popup. The popup callback destroys the popup. Choosing resume passes the copied keys to the
 * Adventure scene if a save still exists. Choosing no deletes all adventure saves and goes to
 * Title.
 */
using System.Collections;
using UnityEngine;

public class CSceneResumeConfirm : CSceneBase
{
	string m_Path;
	string m_TargetKey;
	string m_ScenarioKey;
	string m_GameKey;
	string m_CharacterKey;

	private enum eUPDATE_STATE
	{
		LOAD_RESUME_DATA,		//レジューム情報取得
		CREATE_POPUP,			//ポップアップ作成
		PRESS_BUTTON_WAIT,		//ポップアップのボタンが押されるのを待つ
	}

	private eUPDATE_STATE m_UpdateState;

	protected override void _Start()
	{
		m_UpdateState = eUPDATE_STATE.LOAD_RESUME_DATA;
	}

	protected override void _Update()
	{
		switch(m_UpdateState)
		{
			case eUPDATE_STATE.LOAD_RESUME_DATA:
				LoadResumeData();
				m_UpdateState = eUPDATE_STATE.CREATE_POPUP;
				break;
			case eUPDATE_STATE.CREATE_POPUP:
				CreatePopup();
				m_UpdateState = eUPDATE_STATE.PRESS_BUTTON_WAIT;
				break;
			case eUPDATE_STATE.PRESS_BUTTON_WAIT:
				break;
		}
	}

	//ローカルに保存してあるレジュームデータを読み込む
	private void LoadResumeData()
	{
		// Expects CSceneInit to have stored a table under this key; if it is missing, ht is null
		// and ContainsKey throws.
		System.Collections.Hashtable ht = (System.Collections.Hashtable)m_csmanager.getNextSceneData("ADV_RESUME_DATA");
		// Any key missing from the table leaves its field null, and that null is then passed on to
		// the Adventure scene.
		m_TargetKey		= ht.ContainsKey("TARGET_KEY") 		? (string)ht["TARGET_KEY"]		: null;
		m_ScenarioKey	= ht.ContainsKey("SCENARIO_KEY") 	? (string)ht["SCENARIO_KEY"]	: null;
		m_GameKey		= CGlobalConfig.GameKey;
		m_CharacterKey	= ht.ContainsKey("CHARACTER_KEY") 	? (string)ht["CHARACTER_KEY"]	: null;
		// Cleared after copying, so the table is not read again in a later scene.
		m_csmanager.clearSceneData("ADV_RESUME_DATA");
	}


	private void AdvContinue()
	{
		//アドベンチャー中断データの確認
		bool resumeFlg = CAdventureSaveLoadManager.checkSavedata();
		//コンテニューの処理
		if(resumeFlg){
			// These scene-data entries are set before NextScene is called, so the Adventure scene
			// can read them.
			m_csmanager.setSceneData("LoadFlg",true);
			m_csmanager.setSceneData("GAME_KEY",		m_GameKey);
			m_csmanager.setSceneData("CHARACTER_KEY",	m_CharacterKey);
			m_csmanager.setSceneData("SCENARIO_KEY",	m_ScenarioKey);
			m_csmanager.setSceneData("TARGET_KEY",		m_TargetKey);
			m_csmanager.NextScene("Adventure");
		}
	}




	//レジュームポップアップ作成
	private void CreatePopup()
	{
		// ポップアップの作成
		CPopup popup =  (new GameObject("ImgPopup")).AddComponent<CPopup>();


		string msg = null;
		// Button index 0 in the callback is this resume button and index 1 is the no button.
		CPopup.eBUTTON_TYPE o = CPopup.eBUTTON_TYPE.resume;
		CPopup.eBUTTON_TYPE x = CPopup.eBUTTON_TYPE.no;

			msg = "前回の続きから再開しますか？";

		// メッセージボックス作成
		popup.OnButtonPressed = OnPopupPressRevisionOK;
		popup.CreatePopup( CPopup.eWINDOW_TYPE.NORMAL,
		                  CPopup.eTITLE_TYPE.storylord,
		                  615,
		                  msg,
		                  o,
		                  x,
		                  true );
	}

	// ポップアップのボタンが押された
	private void OnPopupPressRevisionOK(CPopup popup,int index)
	{
		// ウインドウを破棄
		GameObject.Destroy(popup.gameObject);  

		//	index 0:押されたボタンがYESなら
		if(index == 0){
			//中断情報から再開
			AdvContinue();
		}
		//	index 1:押されたボタンがNOなら
		else if(index == 1){
			//データ削除
			CAdventureSaveLoadManager.DeleteAllSaveData();

			m_csmanager.NextScene("Title");
		}
	}	

}
