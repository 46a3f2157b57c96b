/*
 * Base class for every scene. On start it finds or boots the shared manager scenes, registers
 * itself with the scene manager and runs the subclass's _Start. It then drives a small state
 * machine from Update: it calls _Update each frame until SetDeleteState, then clears web views and
 * movies and calls _delete. Subclasses override _Start, _Update, _delete and _OnGUI, and can call
 * CommandAction each frame to run pending web commands and lock or unlock web view commands around
 * popups and the external browser.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/**
 * シーンの基底クラス
 * シーンを継承する場合はこのクラスを継承する
 */
public class
CSceneBase : MonoBehaviour
{
	//制御ステータス
	public enum
	eSCENE_STATE
	{
		/// <summary>
		/// Start sets UPDATE only after _Start returns, so until then Update does nothing and a
		/// subclass's _Update never runs before its _Start.
		/// </summary>
		INIT,
		UPDATE,
		/// <summary>
		/// Set from outside through SetDeleteState; the next Update does the teardown once and
		/// moves on to END.
		/// </summary>
		DELETE,
		/// <summary>
		/// Terminal state, which callers can detect through IsEndState.
		/// </summary>
		END,
	};

	//シーンマネージャー
	[HideInInspector]public CSceneManager m_csmanager;

	//画面遷移
	[HideInInspector]protected CFadeAnime m_FadeAnimeObj;


	//コマンド
	public enum
	ePOP_STATE
	{
		NO,
		WAIT,
		ACTIVE,
	};

	//制御ステート
	private eSCENE_STATE m_sstate;
	/// <summary>
	/// Tracks a popup opened by a web command: WAIT until it appears, ACTIVE while it is shown,
	/// then NO once it closes and the command lock is released.
	/// </summary>
	protected ePOP_STATE m_pop_command_state;
	/// <summary>
	/// Set when a command sends the user to the browser; OnApplicationPause clears it and releases
	/// the command lock when the app resumes.
	/// </summary>
	private bool m_webcommand_bgflg;



	//初期化
	void
	Awake()
	{
		m_sstate = eSCENE_STATE.INIT;
		m_pop_command_state = ePOP_STATE.NO;
	}

	//シーン開始設定
	IEnumerator
	Start()
	{
		Debug.LogF ("SceneName:"+Application.loadedLevelName+":Start");
		// The object is missing when no scene has started yet, so the first scene loads the shared
		// manager scenes itself.
		GameObject obj = GameObject.Find ("SceneManagerObject");
		if( obj == null )
		{
			Debug.Log("Init StartCoroutine!");
			// Each additive load yields one frame and then waits while Application.isLoadingLevel
			// is true, so the scenes load one after another in this order.
			Application.LoadLevelAdditive("SceneManager");
			yield return null;	
			while (Application.isLoadingLevel)
			{
				yield return 0;
			}
			obj = GameObject.Find("SceneManagerObject");

			Application.LoadLevelAdditive("SoundManager");
			yield return null;	
			while (Application.isLoadingLevel)
			{
				yield return 0;
			}

			Application.LoadLevelAdditive("MovieManager");
			yield return null;	
			while (Application.isLoadingLevel)
			{
				yield return 0;
			}


			Application.LoadLevelAdditive("CommonMenu");
			yield return null;	
			while (Application.isLoadingLevel)
			{
				yield return 0;
			}


			Application.LoadLevelAdditive("FadeAnime");
			yield return null;	
			while (Application.isLoadingLevel)
			{
				yield return 0;
			}
			
			Application.LoadLevelAdditive("GlobalConfig");
			yield return null;	
			while (Application.isLoadingLevel)
			{
				yield return 0;
			}

			// The FadeObject is expected to exist only after the FadeAnime scene has loaded, so
			// the fade is handed to the manager only on this first boot.
			m_csmanager = obj.GetComponent<CSceneManager>();
			m_csmanager.SetFadeAnime( GameObject.Find("FadeObject").GetComponent<CFadeAnime>() );
		}
		else
		{
			m_csmanager = obj.GetComponent<CSceneManager>();
		}
		
		m_csmanager.SetNowScene(this);

		m_FadeAnimeObj = GameObject.Find("FadeObject").GetComponent<CFadeAnime>(); 

		//各シーンごとのスタート設定
		_Start();

		m_sstate = eSCENE_STATE.UPDATE;
	}

	//更新
	void
	Update()
	{
		switch( m_sstate )
		{
			//初期化
		case eSCENE_STATE.INIT:

			break;
			//更新
		case eSCENE_STATE.UPDATE:
			_Update();
			break;
		case eSCENE_STATE.DELETE:
			// Teardown runs before _delete, so a subclass's cleanup already finds the web views
			// and movies cleared.
			CWebView.Instance.AllClear(false);
			CMovieManager.Clear();
			_delete();
			m_sstate = eSCENE_STATE.END;
			break;
		case eSCENE_STATE.END:

			break;
		}
	}

	//表示設定
	void
	OnGUI()
	{
		DebugGUI();
		_OnGUI();
	}

	public void
	DebugGUI()
	{
		if (m_csmanager != null)
		{
			GUIStyle gss = new GUIStyle ();
			gss.normal = new GUIStyleState ();
			gss.fontSize = 0;
			gss.normal.textColor = new Color (0.0f, 0.0f, 0.0f, 0.0f);
			// While a manager is set, this draws a zero-sized, fully transparent "." label every
			// GUI pass.
			GUI.Label (new Rect (0, 0, 0f, 0f), ".", gss);
		}

	}

	public void SetDeleteState()
	{
		m_sstate = eSCENE_STATE.DELETE;
	}

	public eSCENE_STATE GetState()
	{
		return m_sstate;
	}

	public bool IsEndState()
	{
		return m_sstate == eSCENE_STATE.END;
	}

	void OnDisable()
	{

	}

	void
	OnDestroy()
	{
		Debug.LogF ("Scene:OnDestroy");
	}

	protected void ChangeUpdateState()
	{
		m_sstate = eSCENE_STATE.UPDATE;
	}

	protected void CommandAction()
	{
		// When a command is pending, it is grouped before running: every listed type locks web
		// view commands, popup types also start popup tracking and the browser type sets the
		// resume flag.
		if( CWebApiCommand.Instance.CommandActionCheckOn() )
		{
			bool flg = false;
			Debug.Log("##"+CWebApiCommand.Instance.CommandActionCheck());
			switch( CWebApiCommand.Instance.CommandActionCheck() )
			{
			case CURLScheme.eCOMMAND_TYPE.executionAPI:
			case CURLScheme.eCOMMAND_TYPE.webScene:
			case CURLScheme.eCOMMAND_TYPE.itemDetailCall:
			case CURLScheme.eCOMMAND_TYPE.shopDetailCall:
			case CURLScheme.eCOMMAND_TYPE.sceneChange:
				flg = true;
				break;

			case CURLScheme.eCOMMAND_TYPE.popUpCall:
			case CURLScheme.eCOMMAND_TYPE.playScenario:
			case CURLScheme.eCOMMAND_TYPE.playADV:
			case CURLScheme.eCOMMAND_TYPE.popUpCommand:
			case CURLScheme.eCOMMAND_TYPE.stillSave:
				flg = true;
				m_pop_command_state = ePOP_STATE.WAIT;
				break;

			case CURLScheme.eCOMMAND_TYPE.accessBrowser:
				flg = true;
				m_webcommand_bgflg = true;
				break;

			default:
				break;
			}
			// The command runs whether or not its type was listed; the lock is set only for listed
			// types.
			CWebApiCommand.Instance.CommandAction();
			if( flg )
			{
				CWebView.Instance.IsCommandLock = true;
			}



		}
		else if( m_pop_command_state == ePOP_STATE.WAIT )
		{
			// Waits for the popup to actually appear before watching for it to close, so a popup
			// that has not shown yet does not release the lock early.
			if( CPopup.m_active_flg )
			{
				m_pop_command_state = ePOP_STATE.ACTIVE;
			}
		}
		else if( m_pop_command_state == ePOP_STATE.ACTIVE )
		{
			if( CPopup.m_active_flg == false )
			{
				Debug.Log("##PopUnlock!");
				CWebView.Instance.IsCommandLock = false;
				m_pop_command_state = ePOP_STATE.NO;
			}
		}
	}

	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus)
		{
		}
		else
		{
			// Only the resume branch acts: coming back from the browser releases the lock that the
			// accessBrowser case set.
			if( m_webcommand_bgflg )
			{
				CWebView.Instance.IsCommandLock = false;
				m_webcommand_bgflg = false;
			}
		}
	}

	/**
     * 各シーンごとのスタート設定
     */
	virtual protected void _Start()
	{
		
	}

	/**
	 * 各シーンごとの更新処理
	 */
	virtual protected void _Update()
	{

	}

	virtual protected void _delete()
	{
	
	}

	virtual protected void _OnGUI()
	{
		
	}
}
