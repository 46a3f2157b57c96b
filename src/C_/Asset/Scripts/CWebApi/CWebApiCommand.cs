/// <summary>
/// Singleton component that turns finished web-API requests and pending URL-scheme commands into
/// scene changes, popups, browser or store launches and an on-screen keyboard flow. Complete first
/// gives any pending command to CommandAction. Only when none is handled does it switch on the
/// request type, store scene data through m_csmanager and start a scene transition. CommandAction
/// reads the pending CURLScheme data and dispatches on its command type, mostly to
/// CWebApiCommandRunner. It then clears handled commands and releases the CWebView command lock for
/// every type except popups and the keyboard. The inputform command opens a touch keyboard and
/// parses the URL query into getURL_HASH; Update polls that keyboard, writes the typed text back,
/// rebuilds the URL with MakeUpdateURL and reloads the current scene with it.
/// </summary>
public class CWebApiCommand: UnityEngine.MonoBehaviour, CWebApiUserDataDelegate
{
	//------------------------------------------------------------------------
	// field
	//------------------------------------------------------------------------
	private static CWebApiCommand m_instance = null;
	/// <summary>
	/// Rebuilt from scratch on each PrintDebug call with a text dump of one command.
	/// </summary>
	private string m_debug_text = string.Empty;		// デバックログ

	// 完了後のコールバック
	public delegate void resultFunc(bool a);

	public resultFunc m_onbuyComplete = null;
	/// <summary>
	/// Resolved in Start from the object named "SceneManagerObject"; every scene change and
	/// scene-data write in this class goes through it, so Start must have run before Complete or
	/// any popup callback does.
	/// </summary>
	public CSceneManager m_csmanager = null;

    /// <summary>
    /// Opened by the inputform command and polled in Update; it is set back to null once input is
    /// done, so the typed text is applied only once.
    /// </summary>
    private UnityEngine.TouchScreenKeyboard m_touchScreenkeyboard = null;
    /// <summary>
    /// Starts as the current URL value of the edited parameter, shown in the keyboard, and later
    /// holds the text the user typed.
    /// </summary>
    private string m_inputKeyboardText          = string.Empty;
    /// <summary>
    /// True from the moment an inputform command opens the keyboard until GetUrlInputClear runs;
    /// Update only polls while it is set, and a second inputform command in that time opens no new
    /// keyboard.
    /// </summary>
    private bool   m_keyboardActiveFlg          = false;

    /// <summary>
    /// Query parameters parsed from the inputform URL, keyed by name; the edited parameter's value
    /// is replaced by the escaped typed text before MakeUpdateURL rebuilds the query from this
    /// table.
    /// </summary>
    private System.Collections.Hashtable getURL_HASH = new System.Collections.Hashtable();
    /// <summary>
    /// Name of the query parameter the keyboard edits, taken from the command's "TYPE" entry.
    /// </summary>
    private string m_url_param_type = string.Empty;
    /// <summary>
    /// m_url_input is copied from m_url_input_tmp only when the keyboard finishes, then rebuilt,
    /// passed to NextScene and emptied by GetUrlInputClear within the same Update call.
    /// </summary>
    private string m_url_input      = string.Empty;
    private string m_url_input_tmp  = string.Empty;

    /// <summary>
    /// Set by Complete when a request whose URL contains "init_player" finishes with error code 0;
    /// nothing in this class resets it.
    /// </summary>
    public bool m_InitPlayerEndFlg = false;

	//------------------------------------------------------------------------
	// パブリックなメソッド
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------

	public static CWebApiCommand Instance{
		// The first access creates a new GameObject named CWebApiCommand and adds this component
		// to it; later accesses return that cached instance.
		get{
			if( null == m_instance ){
				UnityEngine.GameObject a = new UnityEngine.GameObject("CWebApiCommand");
				m_instance = a.AddComponent<CWebApiCommand>();
			}
			return m_instance;
		}
	}

	//------------------------------------------------------------------------
	// 通信用メソッド
	//------------------------------------------------------------------------
	public void Send()
    {
    	
    }

	//------------------------------------------------------------------------
	// 通信終了レコール 成功時
	public void Result( int _code, CWebApi.CSendData _s )
    {
    }

	//------------------------------------------------------------------------
	// 通信終了レコール 成功時
	public void CompletePre( int _error_code, CWebApi.CSendData _s )
    {
    	
    }

    //------------------------------------------------------------------------
	// 通信終了レコール 成功時
	public void Complete( int _error_code, CWebApi.CSendData _s,bool _download_flag )
    {
	    // Download completions return at once, before any command handling and without touching
	    // the CWebView command lock.
	    if (_download_flag){
	        return;
	    }
	    // A pending URL-scheme command takes priority; when CommandAction handles one, the
	    // response handling below is skipped and the lock is left to CommandAction.
	    if ( CommandAction()) {
            return;
        }

    	// Request types not listed do nothing here but still reach the lock release at the end.
    	switch( _s.m_type )
		{
			case CWebApiUrl.eTYPE.OPEN_VMAIL: {
                int v_num = 0;
                // The cast needs "vmail_id" in the request hash as a boxed int; a missing key or
                // another type throws.
                v_num = (int)_s.m_hash["vmail_id"];
                
                m_csmanager.setSceneData("vmail_id", v_num);
			    m_csmanager.NextSceneFadeAnime("MailDetail", 0.17f, false,false, "");
			} break;

			case CWebApiUrl.eTYPE.GET_QUEST_STATUS: {

				string        v_json = _s.m_text;
				// The response body is parsed as JSON and only its "result" table goes to the
				// QuestDetail scene.
				System.Collections.Hashtable v_jsonData = CJsonmap.getData(v_json);
                System.Collections.Hashtable v_result = (System.Collections.Hashtable)v_jsonData["result"];

			    m_csmanager.setSceneData("KEY_KARE_ROOM_QUEST_DETAIL_DATA", v_result);

				// These keys come from the request parameters that were sent, not from the
				// response.
				m_csmanager.setSceneData("KEY_KARE_ROOM_QUEST_DETAIL_GAME_KEY", _s.m_hash[CWebApiUserData.APIKEY_NAME_GAME_KEY]);
				m_csmanager.setSceneData("KEY_KARE_ROOM_QUEST_DETAIL_CHARACTER_KEY", _s.m_hash[CWebApiUserData.APIKEY_NAME_CHARACTER_KEY]);
				m_csmanager.setSceneData("KEY_KARE_ROOM_QUEST_DETAIL_QUEST_KEY", _s.m_hash[CWebApiUserData.APIKEY_NAME_QUEST_KEY]);

      			m_csmanager.NextSceneFadeAnime("QuestDetail", 0.17f, false,false, "");
			} break;
				
			// For this type the action is chosen by the request URL text rather than by the type.
			case CWebApiUrl.eTYPE.NO:
			{
				//----------------------------------------------------------
                // 初回設定用

				if( _error_code == 0 && _s.m_url.Contains("init_player") == true)
				{
					//初回呼ばれるのでここにフラグ立てる
					CPartyTrack.SendNameEnd();
					// Exposed through GetInitPlayerEndFlg.
					m_InitPlayerEndFlg = true;
				}
      			else if( _s.m_url.Contains("delete_vmail") == true)
				{
			        // Reached whenever the first test fails, including an init_player URL with a
			        // non-zero code; this branch does not check the error code.
			        m_csmanager.BackScene(0.2f);
				}
			} break;
		}
		//----------------------------------------------------------------------

	    CWebView.Instance.IsCommandLock = false;
    }

    //------------------------------------------------------------------------
	// 通信終了レコール 成功時
	public void Advance( float ans )
    {

    }


	//-------------------------------------------------------
	void Awake()
	{


	}
	
	//-----------------------------------------------------------------------
	// 初期化
	void Start()
	{
	    // GameObject.Find returns null when no active object has this name, and the next line then
	    // throws.
	    var SceneManagerObject = UnityEngine.GameObject.Find("SceneManagerObject");
	    
	    m_csmanager = SceneManagerObject.GetComponent<CSceneManager>();
	}
	//-----------------------------------------------------------------------
	void Update()
	{
		// キーボード専用（韓国語・中国語専用）
		if (m_keyboardActiveFlg)
		{
		    // Only the done state triggers work; the active branch is empty.
		    if (m_touchScreenkeyboard != null)
		    {
		        if (m_touchScreenkeyboard.active)
		        {
		            // ユーザーの文字の入力を待っているのであればここに。
		        }

		        if (m_touchScreenkeyboard.done)
		        {
		            // ユーザーがテキストを入力し終わったら、その入力されたテキストを出力するための処理を記述

		            m_inputKeyboardText = m_touchScreenkeyboard.text;
		            // The URL saved when the keyboard opened becomes the working URL only now.
		            m_url_input = m_url_input_tmp;

		            UnityEngine.Debug.Log("{{{{{{{{{{{{{{{{{{{getURL_INPUT=" + m_touchScreenkeyboard.text);

		            // Overwrites or adds the edited parameter with the URL-escaped typed text, so
		            // MakeUpdateURL emits it ready for a query string.
		            if (getURL_HASH.ContainsKey(m_url_param_type))
		            {
		                getURL_HASH[m_url_param_type] = UnityEngine.WWW.EscapeURL(m_inputKeyboardText);
		            }
		            else
		            {
		                getURL_HASH.Add(m_url_param_type, UnityEngine.WWW.EscapeURL(m_inputKeyboardText));
		            }

		            // Cleared so the done state is handled once; m_keyboardActiveFlg stays true
		            // until GetUrlInputClear below.
		            m_touchScreenkeyboard = null;
		            // The current scene's name, title, header and tab are reused so the same scene
		            // reloads with the new URL.
		            var v_scene_name = m_csmanager.GetSceneName();
		            var v_title = m_csmanager.SceneTitle;
		            var v_header = m_csmanager.SceneHeader;
		            var v_tab = m_csmanager.SceneTab;
		            m_csmanager.SetNextSceneMenuData(v_header, v_title, v_tab);
		            // Must run after the hash update and before NextScene, which receives
		            // m_url_input.
		            MakeUpdateURL();
		            m_csmanager.NextScene(v_scene_name, true, m_url_input); //シーンを遷移させます。

		            // Resets the flag, URL, parameter name and hash, ready for the next inputform
		            // command.
		            GetUrlInputClear();
		        }
		    }
        }
	}

	// コマンド受け取り
	public void SetCommand( string _command )
	{
		CURLScheme.Instance.SetData( _command );
	}
	/// <summary>
	/// Null commands are ignored; others are stored through SetDataNo.
	/// </summary>
	public void SetCommand( CURLScheme.CData _command )
	{
        if( _command != null)
		{
			CURLScheme.Instance.SetDataNo( _command );
		}
	}
	

	// クリア
	public void Clear()
	{
		// Passing null drops whatever command is pending.
		CURLScheme.Instance.SetData( null );
	}

	// データの取得
	public CURLScheme.CData GetCommand( string _command )
	{
		return CURLScheme.Instance.GetData( _command );
	}

	// コマンドがあるかを確認
	public bool CommandActionCheckOn()
	{
		CURLScheme.eCOMMAND_TYPE v_type = CommandActionCheck();
		// True for any pending command whose type is not no.
		if( v_type == CURLScheme.eCOMMAND_TYPE.no )
		{
			return false;
		}
		return true;
	}
	
	// コマンドの種類だけ取得
	public CURLScheme.eCOMMAND_TYPE CommandActionCheck()
	{
		CURLScheme.CData v_command = CURLScheme.Instance.GetData();
		if( v_command == null )
		{
			return CURLScheme.eCOMMAND_TYPE.no;
		}

		return v_command.m_command_type;
	}
	public bool CommandAction()
	{
		// Uses this instance as the delegate for runner calls.
		return CommandAction(null);
	}

	
	// コマンドの実行
	public bool CommandAction(CWebApiUserDataDelegate _d)
	{
	    CWebApiUserDataDelegate v_delegate = this;
		if( _d != null )
		{
		    v_delegate = _d;
		}
		
        // v_temp marks the command as handled: the pending data is cleared and the method returns
        // true. v_flg releases the CWebView lock here; it stays false for popups, whose button
        // callback releases the lock instead.
        bool v_temp = false;
        bool v_flg  = false;	//リセットタイミングのフラグ、SuccessGatyaCallAPIでのリセットタイミングをずらしたい時のため
        CURLScheme.CData buffer = null;
      	CURLScheme.CData command = CURLScheme.Instance.GetData();

      	// With nothing pending the method logs and returns false, so Complete goes on to its own
      	// handling.
      	if( command == null )
		{
			UnityEngine.Debug.Log("==================================================");
			UnityEngine.Debug.Log("          CURLScheme.Instance.getData() error     ");
			UnityEngine.Debug.Log("==================================================");
			return false;
		}

        switch( command.m_command_type )
		{
		    // Counts as handled only if the runner reports success; otherwise the command stays
		    // pending and the lock stays held.
		    case CURLScheme.eCOMMAND_TYPE.sceneChange:
		    //シーン遷移
				//----------------------------------------------------------	
			    if(CWebApiCommandRunner.SceneChange(command,v_delegate))
		        {
		    	    v_temp = true;
		    	    v_flg = true;
		    	}
			    break;
		    //メール
				//----------------------------------------------------------  
			    case CURLScheme.eCOMMAND_TYPE.mailCall:
		    {
		        CWebApiCommandRunner.MailCall(command,v_delegate);
			    v_temp = true;
			    v_flg = true;
			}
		        break;
		    //アイテム一覧画面
				//----------------------------------------------------------  
			    case CURLScheme.eCOMMAND_TYPE.pushItemListCall:
		    {
		        CWebApiCommandRunner.PushItemListCall(command);
			    v_temp = true;
			    v_flg = true;
				}
		        break;
		    //通常ダイアログ
				//----------------------------------------------------------  
			    case CURLScheme.eCOMMAND_TYPE.popUpCall:
		   
		    {
		        // These defaults apply when the parameter type matches no case below, with an
		        // empty URL.
		        CPopup.eWINDOW_TYPE      v_w_type = CPopup.eWINDOW_TYPE.NORMAL;
		        CPopup.eTITLE_TYPE       v_t_type = CPopup.eTITLE_TYPE.notice;
		        CPopup       v_popup    = null;

		        v_popup = new UnityEngine.GameObject("Popup").AddComponent<CPopup>();

		        string v_url = string.Empty;

		        CPopup.eBUTTON_TYPE      v_yes_type    = CPopup.eBUTTON_TYPE.yes;
		        CPopup.eBUTTON_TYPE      v_no_type     = CPopup.eBUTTON_TYPE.no;
		        System.Collections.Hashtable v_any_hash = null;

		        switch (command.m_parameter_type)
		        {
		            case CURLScheme.ePARAMETER_TYPE.p_infomation:
		                v_url    = CWebViewMakeURL.Instance.MakeURL("information", null);
		                v_t_type = CPopup.eTITLE_TYPE.info;
			            v_yes_type    = CPopup.eBUTTON_TYPE.OK;
		                v_no_type     = CPopup.eBUTTON_TYPE.none;
		                break;
		            case CURLScheme.ePARAMETER_TYPE.p_character_replay:
			            v_any_hash = new System.Collections.Hashtable();
			            // The command's upper-case keys are copied under the lower-case names
			            // MakeURL receives.
			            v_any_hash.Add("game_key", command.m_ht["GAME_KEY"]);
			            v_any_hash.Add("character_key", command.m_ht["CHARACTER_KEY"]);
		                v_url    = CWebViewMakeURL.Instance.MakeURL("character_story_list", v_any_hash);
		                v_t_type = CPopup.eTITLE_TYPE.replay;
			            v_yes_type    = CPopup.eBUTTON_TYPE.close;
		                v_no_type     = CPopup.eBUTTON_TYPE.none;
		                break;
		            // Both capsule cases build the same URL and differ only in title type.
		            case CURLScheme.ePARAMETER_TYPE.p_capsule_rate:
			            v_any_hash = new System.Collections.Hashtable();
			            v_any_hash.Add("capsule_key", command.m_ht["CAPSULE_KEY"]);
		                v_url    = CWebViewMakeURL.Instance.MakeURL("capsule_contents", v_any_hash);
		                v_w_type = CPopup.eWINDOW_TYPE.GATYA;
		                v_t_type = CPopup.eTITLE_TYPE.itempercent;
			            v_yes_type    = CPopup.eBUTTON_TYPE.close;
		                v_no_type     = CPopup.eBUTTON_TYPE.none;
		                break;
		            case CURLScheme.ePARAMETER_TYPE.p_capsule_count:
			            v_any_hash = new System.Collections.Hashtable();
			            v_any_hash.Add("capsule_key", command.m_ht["CAPSULE_KEY"]);
		                v_url    = CWebViewMakeURL.Instance.MakeURL("capsule_contents", v_any_hash);
		                v_w_type = CPopup.eWINDOW_TYPE.GATYA;
		                v_t_type = CPopup.eTITLE_TYPE.itemcnt;
			            v_yes_type    = CPopup.eBUTTON_TYPE.close;
		                v_no_type     = CPopup.eBUTTON_TYPE.none;
		                break;
		            case CURLScheme.ePARAMETER_TYPE.p_privacy_policy:
		                v_url    = CWebViewMakeURL.Instance.MakeURL("privacy_policy", null);
		                v_w_type = CPopup.eWINDOW_TYPE.NORMAL;
		                v_t_type = CPopup.eTITLE_TYPE.privacy;
			            v_yes_type    = CPopup.eBUTTON_TYPE.close;
		                v_no_type     = CPopup.eBUTTON_TYPE.none;
		                break;
		        }
		        v_popup.CreateWebWindow( v_w_type, v_t_type, 1085, v_url, v_yes_type, v_no_type,v_any_hash);
		        // The lock is released in OnPopupButtonPressed, which is why v_flg is false for
		        // this case.
		        v_popup.OnButtonPressed = new CPopup.m_press_func(OnPopupButtonPressed);

		        v_temp = true;
		        v_flg = false;
		    } break;

			    case CURLScheme.eCOMMAND_TYPE.executionAPI:
		    {
		        CWebApiCommandRunner.ExecutionAPI(command,v_delegate);
		        v_temp = true;
		        v_flg = true;
			}
		        break;

		    case CURLScheme.eCOMMAND_TYPE.playScenario:
		    
		    {
		        CWebApiCommandRunner.PlayScenario(command,v_delegate);
		        v_temp = true;
		        v_flg = true;
			}
		        break;
		        
		    //アドベンチャー再生
				//----------------------------------------------------------  
			    case CURLScheme.eCOMMAND_TYPE.playADV:
		    {
		        // Handled only when PlayADV returns true; the popup it may show reports to
		        // OnPopupButtonPressedStoryLoad.
		        if( CWebApiCommandRunner.PlayADV(command,OnPopupButtonPressedStoryLoad))
		        {
			        v_temp = true;
			        v_flg = true;
			    }
			}
		        break;
		    //ブラウザ
				//----------------------------------------------------------
			    case CURLScheme.eCOMMAND_TYPE.accessBrowser:
		    {
      			// The nested command, if any, is re-queued after this one is cleared, so it
      			// becomes the next pending command rather than running now.
      			buffer = (CURLScheme.CData) command.m_ht["COMMAND"];

				// ToString throws if the "URL" entry is missing.
				UnityEngine.Application.OpenURL( command.m_ht["URL"].ToString());

				v_temp = true;
				v_flg = true;
			}
		        break;
		    //アプスト
				//----------------------------------------------------------
			    case CURLScheme.eCOMMAND_TYPE.accessStore:
		    {
				// The store address is read from the NO_LABEL key rather than a named key.
				UnityEngine.Application.OpenURL( command.m_ht[CURLScheme.NO_LABEL].ToString() );
				
				v_temp = true;
				v_flg = true;
			}
			    break;
		    //アドオン
			    //----------------------------------------------------------
			    case CURLScheme.eCOMMAND_TYPE.buyAddon:
		    {
		        CWebApiCommandRunner.BuyAddon(command,OnPopupButtonPressedAccountCheck);
				v_temp = true;
				v_flg = true;
			}
		        break;
		    //ガチャ値段確認
			    //--------------------------------------------------------------
			    case CURLScheme.eCOMMAND_TYPE.buyCheck:
		    {
		        CWebApiCommandRunner.BuyCheck(command,OnPopupButtonPressedBuyCheck);
				v_temp = true;
				v_flg = true;
			}
		        break;
		    //コマンドポップアップ
			    //---------------------------------------------------------------
			    case CURLScheme.eCOMMAND_TYPE.popUpCommand:
		    {
		        CWebApiCommandRunner.PopUpCommand(command,OnPopupButtonPressed);
				v_temp = true;
				// Left false because OnPopupButtonPressed releases the lock when the popup closes.
				v_flg = false;
		    }
		        break;
		    //Web言語での次へ行くため
				//----------------------------------------------------------
			    case CURLScheme.eCOMMAND_TYPE.webScene:
		    {
		        CWebApiCommandRunner.WebScene(command);
				v_temp = true;
				v_flg = true;
			}
		        break;

		    //動画再生命令
			    //----------------------------------------------------------
			    case CURLScheme.eCOMMAND_TYPE.playMovie:
		    {
		        CWebApiCommandRunner.PlayMovie(command);
				v_temp = true;
				v_flg = true;
			}
		        break;

		    //アニメーション再生命令
				//----------------------------------------------------------
			    case CURLScheme.eCOMMAND_TYPE.playCompoundAnimation:
		    {
		        CWebApiCommandRunner.PlayCompoundAnimation(command);
				v_temp = true;
				v_flg = true;
			}
		        break;

		    case CURLScheme.eCOMMAND_TYPE.playSerialAnimation:
		    {
		        CWebApiCommandRunner.PlaySerialAnimation(command);
				v_temp = true;
				v_flg = true;
			}
		        break;

		    //アイテム詳細ポップアップ呼び出し
				//----------------------------------------------------------
			    case CURLScheme.eCOMMAND_TYPE.itemDetailCall:
		    {
		        CWebApiCommandRunner.ItemDetailCall(command);
				v_temp = true;
				v_flg = true;
			}
		        break;

		    case CURLScheme.eCOMMAND_TYPE.shopDetailCall:
		    //ショップ詳細 ポップアップ呼び出し
				//----------------------------------------------------------
			    {
			        CWebApiCommandRunner.ShopDetailCall(command);
					v_temp = true;
					v_flg = true;
				}
		        break;

		    case CURLScheme.eCOMMAND_TYPE.inputform:
		    {
			    //----------------------------------------------------------
			    //キーボード入力
		           
			    if (m_keyboardActiveFlg == false)
		        {
		            // Set first; while the keyboard is open, repeated inputform commands skip this
		            // block and are only marked handled.
		            m_keyboardActiveFlg = true;

		            var v_keyboard_type = (string) command.m_ht["ACTION"];
		            // NUM1 and NUM2 must be boxed ints; only the value 1 turns an option on.
		            var v_inputmask     = (int) command.m_ht["NUM1"];
		            var v_autocorrect   = (int) command.m_ht["NUM2"];

		            var inputmask = false;
		            if (v_inputmask == 1) {
		                inputmask = true;
		            }

		            var autocorrect = false;
		            if (v_autocorrect == 1) {
		                autocorrect  = true;
		            }

		            var v_url_type = (string) command.m_ht["TYPE"];
		            
		            m_url_param_type = v_url_type;

		            m_url_input_tmp       = (string) command.m_ht["URL"];

		            // Drops the skipbro=0 parameter when it is first in the query, e.g.
		            // "page?skipbro=0&a=1" becomes "page?a=1".
		            m_url_input_tmp = m_url_input_tmp.Replace("?skipbro=0&", "?");
		            m_url_input_tmp = m_url_input_tmp.Replace("?skipbro=0?", "?");

		            UnityEngine.Debug.Log("[[[[[[[[[[[[[[[[[[[[[[[[CommandAction url=" + m_url_input_tmp);
		 
                    // Takes the text after the first '?', cuts it at any later '?', and splits it
                    // on '&'. For "page?name=ab&x=1" with TYPE "name" this gives pairs name=ab and
                    // x=1 and sets m_inputKeyboardText to "ab". Without any '?', IndexOf gives -1,
                    // the start index is 0 and the whole URL is parsed.
                    var v_inputKeyboardCheckIndex = m_url_input_tmp.IndexOf("?") + 1;
		            var v_inputKeyboardCheckText  = m_url_input_tmp.Substring(v_inputKeyboardCheckIndex,
		                m_url_input_tmp.Length - v_inputKeyboardCheckIndex);

		            v_inputKeyboardCheckText = v_inputKeyboardCheckText.Split('?')[0];
		            var v_strArray = v_inputKeyboardCheckText.Split('&');

		            for (var i = 0; i < v_strArray.Length; i++)
		            {
		                var v_keyCheck = v_strArray[i].Split('=');
		                // Pairs with no '=' are skipped; a value containing '=' keeps only the
		                // part before it.
		                if (v_keyCheck.Length < 2)
		                {
		                    continue;
		                }
		                var v_valueCheck = v_keyCheck[1];
		                if (v_keyCheck[0] == m_url_param_type)
		                {
		                   m_inputKeyboardText = v_keyCheck[1];
		                }

		                // A later duplicate key overwrites an earlier one, and entries stay in the
		                // table until GetUrlInputClear.
		                if (getURL_HASH.ContainsKey(v_keyCheck[0]))
		                {
		                    getURL_HASH[v_keyCheck[0]] = v_valueCheck;
		                }
		                else
		                {
		                    getURL_HASH.Add(v_keyCheck[0], v_valueCheck);
		                }
		            }
		            
		            UnityEngine.TouchScreenKeyboardType v_type = UnityEngine.TouchScreenKeyboardType.Default;

		            // Unrecognised names keep the Default keyboard.
		            switch (v_keyboard_type) {
		                case "Default":
		                    v_type = UnityEngine.TouchScreenKeyboardType.Default;
		                    break;
		                case "ASCIICapable":
		                    v_type = UnityEngine.TouchScreenKeyboardType.ASCIICapable;
		                    break;
		                case "NumbersAndPunctuation":
		                    v_type = UnityEngine.TouchScreenKeyboardType.NumbersAndPunctuation;
		                    break;
		                case "URL":
		                    v_type = UnityEngine.TouchScreenKeyboardType.URL;
		                    break;
		                case "NumberPad":
		                    v_type = UnityEngine.TouchScreenKeyboardType.NumberPad;
		                    break;
		                case "PhonePad":
		                    v_type = UnityEngine.TouchScreenKeyboardType.PhonePad;
		                    break;
		                case "NamePhonePad":
		                    v_type = UnityEngine.TouchScreenKeyboardType.NamePhonePad;
		                    break;
		                case "EmailAddress":
		                    v_type = UnityEngine.TouchScreenKeyboardType.EmailAddress;
		                    break;
		            }

                    // The URL value is unescaped so the keyboard shows readable text; Update
                    // escapes it again when input is done.
                    m_inputKeyboardText =  UnityEngine.WWW.UnEscapeURL(m_inputKeyboardText);
		            // Positional arguments follow Unity's Open signature: autocorrection is always
		            // true, and the inputmask and autocorrect flags fill the next two parameters,
		            // multiline and secure.
		            m_touchScreenkeyboard = UnityEngine.TouchScreenKeyboard.Open(m_inputKeyboardText, v_type, true, inputmask, autocorrect, false, "");
		        }
                // Marked handled even when the keyboard was already open, so a repeated command is
                // discarded; v_flg is never set here, so the lock is not released.
                v_temp = true;
		        break;
		    }
		    case CURLScheme.eCOMMAND_TYPE.closetOpen:
		        {
			        //背景戻し
		            CWebApiCommandRunner.ClosetOpenCall(command);
			        v_flg = true;
			        v_temp = true;
			        break;
				}
			    case CURLScheme.eCOMMAND_TYPE.stillSave:
		    {
			    CWebApiCommandRunner.StillSaveCall(command);
		        v_flg  = true;
		        v_temp = true;
		        break;
		    }
		    case CURLScheme.eCOMMAND_TYPE.playVoice:
		    {
                CWebApiCommandRunner.PlayVoiceCall(command);
                v_flg = true;
		        v_temp = true;
		        break;
		    }
		}
		
        //===============================================
        if( v_temp )
        {
            // Clearing happens before the buffered command is re-queued below, so that follow-up
            // is not wiped.
            CURLScheme.Instance.SetData( null );
        }
			
        if( v_flg )
		{
		    CWebView.Instance.IsCommandLock = false;
		}
        if( buffer != null )
        {
            SetCommand( buffer );
        }

	    return v_temp;
	}

    /// <summary>
    /// Throws if the command's m_ht table is null.
    /// </summary>
    void PrintDebug( CURLScheme.CData _data )
    {
        m_debug_text = string.Empty;
        m_debug_text += "----------------------------------------------\n";
        m_debug_text += "         command acton exe   \n";
        m_debug_text += "command_type   " + _data.m_command_type + "\n";
        m_debug_text += "parameter_type " + _data.m_parameter_type + "\n";


		foreach (System.Collections.DictionaryEntry pair in _data.m_ht) {
			if (pair.Value == null) {
                m_debug_text += "key   " + pair.Key.ToString() + " : (null) \n";
			}else{
				m_debug_text += "key   " + pair.Key.ToString() + " : " + pair.Value.ToString() + "\n";
			}
		}
    }

    public string GetUrlInput()
    {
        return m_url_input;
    }

    public void GetUrlInputClear()
    {
        m_keyboardActiveFlg = false;
        m_url_input         = string.Empty;
        m_url_param_type    = string.Empty;
        getURL_HASH.Clear();
    }

    public System.Collections.Hashtable GetUrlHash()
    {
        // Returns the same table this class edits and clears, not a copy.
        return getURL_HASH;
    }

    /// <summary>
    /// Coroutine that waits for the bundled privacy file from streaming assets, saves its bytes
    /// through CFileManager and then opens a privacy popup with an empty URL.
    /// </summary>
    private System.Collections.IEnumerator Privacy()
    {
        //---------------------------------------------------
        CPopup v_popup = null;
        v_popup = new UnityEngine.GameObject("Popup").AddComponent<CPopup>();
		v_popup.PopupID = 0;

		//---------------------------------------------------
		//file作成
		string urlt = UnityEngine.Application.streamingAssetsPath+"/privacy_.m_html";
		UnityEngine.WWW data = new UnityEngine.WWW(urlt);
		yield return data;

        // Runs only after the yield above, when the download has finished.
        CFileManager.Save( "start/privacy_.m_html", data.bytes, CFileManager.TYPE_PATH.TYPE_OTHER ,true);
        
        //---------------------------------------------------
        string v_url = "";
        v_popup.CreateWebWindow( CPopup.eWINDOW_TYPE.NORMAL, CPopup.eTITLE_TYPE.privacy, 1085, v_url, CPopup.eBUTTON_TYPE.close, CPopup.eBUTTON_TYPE.none,null);
        v_popup.OnButtonPressed = new CPopup.m_press_func(OnPopupButtonPressed);
    }

    private void OnPopupButtonPressed( CPopup popup, int index )
    {
        // Both follow-up commands are read before the popup is destroyed.
        CURLScheme.CData v_yes_command = (CURLScheme.CData) popup.GetStatus("pop_yes_command");
        CURLScheme.CData v_no_command = (CURLScheme.CData) popup.GetStatus("pop_no_command");
		// Releases the lock held by popUpCall and popUpCommand and clears the add-on purchase
		// popup flag before any chained command runs.
		CWebView.Instance.IsCommandLock = false;
        
        CAddOn.Instance.m_buypopupflg = false;
        
        UnityEngine.Object.Destroy( popup.gameObject );
        // Index 0 is the yes button; any other index is treated as no. The chosen command is
        // queued and run at once, so one popup can chain into another command.
        if( index == 0 )
        {
            if( v_yes_command != null )
            {
                SetCommand( v_yes_command );
                v_yes_command = null;
                CommandAction();
            }
            v_no_command = null;
        }
        else
        {
            if( v_no_command != null )
            {
                SetCommand( v_no_command );
                v_no_command = null;
                CommandAction();
            }
            v_yes_command = null;
        }
    }

    private void OnPopupButtonPressedBuyCheck( CPopup _popup, int _index )
    {
        // The "pop" table must hold COUNT as a boxed int and SHOP_SET_ID as a string.
        System.Collections.Hashtable v_b_command = (System.Collections.Hashtable) _popup.GetStatus("pop");

        UnityEngine.Object.Destroy(_popup.gameObject);
        // Only index 0 buys; a COUNT of 0 is sent as 1, while 3 is sent as 3. The result returns
        // to Complete, since this instance is the ApiCall delegate.
        if (_index == 0)
        {
            System.Collections.Hashtable v_hash = new System.Collections.Hashtable();
            int v_count = (int) v_b_command["COUNT"];
			if( v_count == 0 )
			{
				v_count = 1;
			}
            v_hash.Add(CWebApiUserData.APIKEY_NAME_SHOP_SET_KEY, (string)v_b_command["SHOP_SET_ID"]);
            v_hash.Add(CWebApiUserData.APIKEY_NAME_COUNT_KEY, v_count );
            CWebApiUserData.Instance.ApiCall(this, CWebApiUrl.eTYPE.BUY_SHOP_SET, v_hash);
        }
    }

    private void OnPopupButtonPressedAccountCheck( CPopup _popup, int _index )
    {
        // Only closes the popup; no command follows.
        UnityEngine.Object.Destroy(_popup.gameObject);
    }
    
    private void OnPopupButtonPressedStoryLoad( CPopup _popup, int _index )
    {
        System.Collections.Hashtable v_b_command = (System.Collections.Hashtable) _popup.GetStatus("pop");

        UnityEngine.Object.Destroy(_popup.gameObject);
        // Index 1 deletes all adventure saves and sets BeginFlag; every index then loads Adventure
        // with the keys from the popup.
        if(_index == 1){
			//削除したらビギン反映してほしい
			m_csmanager.setSceneData("BeginFlag",true);
	       CAdventureSaveLoadManager.DeleteAllSaveData();
		}
        m_csmanager.setSceneData("GAME_KEY", v_b_command["GAME_KEY"] );
        m_csmanager.setSceneData("CHARACTER_KEY", v_b_command["CHARACTER_KEY"] );
        m_csmanager.setSceneData("SCENARIO_KEY", v_b_command["SCENARIO_KEY"] );
        m_csmanager.setSceneData("TARGET_KEY", v_b_command["TARGET_KEY"] );

        // Drops the pending command before leaving for the Adventure scene.
        Clear();
        m_csmanager.NextSceneFadeAnime("Adventure", 0.17f, false,false, "");
    }


    public bool GetInitPlayerEndFlg()
    {
        return m_InitPlayerEndFlg;
    }

    /// <summary>
    /// Rebuilds the query from getURL_HASH, leaving out pid, appver, hkey, update_count and
    /// main_revision. For "page?name=old&amp;pid=9" with table {name:"new", pid:"9"}, the result is
    /// "page?name=new". Hashtable order is not fixed, so parameter order may vary.
    /// </summary>
    void MakeUpdateURL()
    {
        m_url_input = m_url_input.Split('?')[0];

        if (getURL_HASH != null)
        {
            bool _getURLFirstFlg = true;
            foreach(string key in getURL_HASH.Keys)
            {
                if (key == "pid" || key == "appver" ||
                   key == "hkey" || key == "update_count" ||
                   key == "main_revision")
                {
                    continue;
                }

                // The first kept key opens the query with '?', and each later key is joined with
                // '&'.
                if (!_getURLFirstFlg)
                {
                    m_url_input = m_url_input + "&" + key + "=" + getURL_HASH[(string)key];
                }
                else
                {
                    m_url_input = m_url_input + "?" + key + "=" + getURL_HASH[(string)key];
                    _getURLFirstFlg = false;
                }
            }
        }
    }
}
