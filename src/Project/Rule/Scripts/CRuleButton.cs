/*
 * Drives the rule screen's check box and start button. Start runs as a coroutine that finds the
 * scene manager object and, if it is missing, loads the "SceneManager" scene additively and waits
 * for it. The check box and button handlers swap which of two objects is active. The start handler
 * disables both buttons and fades to the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class CRuleButton : MonoBehaviour {

    // (Read Only) 登録された情報を受け取る
    public CSceneManager m_csmanager;

	/// <summary>
	/// m_csmanager stays unset until this coroutine finishes, so OnClickStartButton depends on it
	/// having completed.
	/// </summary>
	IEnumerator	Start(){
        var manager = GameObject.Find( "SceneManagerObject" );

        //---------------------シーンマネージャが存在しなかったらシーンを読み込む---------------------//
        if( manager == null ) {
            Debug.Log("Init StartCoroutine!");
            Application.LoadLevelAdditive ("SceneManager");
            
            // Yields one frame before polling so the additive load has begun before isLoadingLevel
            // is checked.
            yield return null;
            while( Application.isLoadingLevel ) {
                yield return 0;
            }
            manager = GameObject.Find( "SceneManagerObject" );
        }
        m_csmanager = manager.GetComponent<CSceneManager>();
	}

	/// <summary>
	/// サーバー通信許可ボタンの押下
	/// </summary>
	public	void OnCheckBox( GameObject _checkbox1, GameObject _checkbox2 ) {
		// Toggles the pair so that exactly one of the two objects is active after the call.
		var b = _checkbox1.activeSelf;
		if( b == true ) {
			_checkbox1.SetActive(false);
			_checkbox2.SetActive(true);
		}
		 else {
			_checkbox1.SetActive(true);
			_checkbox2.SetActive(false);
		}
	}

	/// <summary>
	/// スタートボタンの確認
	/// </summary>
	/// <param name="_button1"> ボタン１ </param>
	/// <param name="_button2"> ボタン２ </param>
	public void CheckOnButton( GameObject _checkbox, GameObject _button1, GameObject _button2 ) {
		// An active check box shows _button2 and hides _button1; an inactive one does the reverse.
		var b = _checkbox.activeSelf;
		if ( b == true ) {
			_button1.SetActive(false);
			_button2.SetActive(true);
		}
		else {
			_button1.SetActive(true);
			_button2.SetActive(false);
		}
	}

	/// <summary>
	/// スタートボタンの押下
	/// </summary>
	public void OnClickStartButton( GameObject _checkbox, GameObject _button1 ) {
		// Both UIButton components are disabled before the transition so a second tap cannot start
		// it again.
		var b1	 = _button1.GetComponent<UIButton>();
		b1.enabled 	= false;																		//ボタンを押した後は反応しないようにする

		var b2 = _checkbox.GetComponent<UIButton>();
		b2.enabled = false;																		//ボタンを押した後は反応しないようにする

		// フェードアウトして次のシーン遷移
		m_csmanager.NextSceneFadeAnime("OPMovie", 0.17f);
	}
}
