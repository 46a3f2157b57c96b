/*
 * Character room scene. _Start reads the character, room, background and affection data from local
 * JSON, places the UI and sends the enter-room API call. Complete marks the call done and may
 * start temporary downloads. _Update waits for the API call and the downloads, then loads the
 * Live2D model, waits one second, fades in and plays the entry motion. After that it handles
 * screen taps and the slide animations of the talk panel. The talk panel runs one 0.3 s motion at
 * a time through m_state; motions that chain into a second one reset the state to NONE so
 * BeginTalkPanelMode accepts the next step.
 */
using UnityEngine;
using System.Collections;

public class
CSceneCommunication : CSceneBase, CWebApiUserDataDelegate
{
	/// <summary>
	/// Slide distances in local x units: the panel sits at 0 when open and at 720 when hidden; the
	/// open button sits at 0 when shown and at 300 when hidden.
	/// </summary>
	private const float PANEL_MOVE_X = 720.0f;
	private const float BUTTON_MOVE_X = 300.0f;
	private const float MOVE_TIME = 0.3f;

	[SerializeField]
	private GameObject	m_TalkOpenButtonObj;
	[SerializeField]
	private GameObject	m_TalkPanelObj;
	[SerializeField]
	private GameObject m_TalkLevelObj;

	/// <summary>
	/// Highest affection level reached; the selectable talk level stays between 1 and this value.
	/// </summary>
	private int		m_loveLevel = 1;
	[SerializeField]
	private GameObject m_LoveLevelObj;
	[SerializeField]
	private GameObject m_LoveExpObj;

	/// <summary>
	/// Talk level chosen with the plus and minus buttons and passed to the Live2D manager when a
	/// talk motion starts.
	/// </summary>
	int m_selectLoveLevel = 1;

	[SerializeField] private GameObject m_BadgeObject;

	bool			m_bPress;

	bool			m_bLoadEnd;

	bool			m_bTalkPanelOpen;

	/// <summary>
	/// Seconds to wait after the model loads before the fade-in starts.
	/// </summary>
	float m_fadewait = 1.0f;

	/// <summary>
	/// m_bApiEnd is set by the enter-room response; m_bDownloadEnd is set only after that and once
	/// the download manager reports completion.
	/// </summary>
	bool m_bApiEnd;
	bool m_bDownloadEnd;

	public enum eTALKPANEL_MOTIONTYPE
	{
		NONE,

		BUTTON_CLOSE,	// ボタン格納中
		_PANEL_OPEN,	// パネル展開中
		
		PANEL_CLOSE,	// パネル格納中
		_BUTTON_OPEN,	// ボタン展開中

		TALKING_CLOSE,	// しゃべる為に格納中
		_TALKING_WAIT,	// しゃべる中、完了待ち

		
	};

	[SerializeField]
	private float m_HeaderOff_Offset;

	public Transform m_AlbumButtonLayout;
	public Transform m_PresentButtonLayout;
	public Transform m_LoveLebelLayout;

	string m_chara_key;
	string m_room_key;
	int m_loveExp;
	string m_chara_name;

	/// <summary>
	/// NONE means idle; a step whose name starts with an underscore is the second half that the
	/// step before it chains into.
	/// </summary>
	public eTALKPANEL_MOTIONTYPE	m_state;
	float							m_move_time;
	float							m_move_endtime;



	protected override void _Start()
	{
		CLive2DManager_CMN.Instance.Init();

		string header_json_path = "game.status/"+CGlobalConfig.GameKey+"/header.json";
		Hashtable header_json = CFileManager.LoadJson(header_json_path,CFileManager.TYPE_PATH.TYPE_OBJECT,true,true,false);

		// A character key passed from the previous scene takes precedence over the active
		// character in the game status header.
		string playChara = (string)m_csmanager.getNextSceneData(CSceneBoyFriend.TakeOverCharacterKey);
		if(playChara != null)
		{
			m_chara_key = playChara;
		}else
		{
			m_chara_key = (string)header_json["active_character_key"];
		}

		header_json_path = "character/"+CGlobalConfig.GameKey+"/"+m_chara_key+"/header.json";
		Hashtable room_json = CFileManager.LoadJson(header_json_path,true);
		string room_back_ground_key = (string)room_json["init_room_background_key"];
		m_room_key = (string)room_json["init_room_live2d_key"];
		ArrayList loveLevel = (ArrayList)room_json["love_levels"];
		m_chara_name = (string)room_json["full_name"];

		header_json_path = "character.room/"+CGlobalConfig.GameKey+"/"+m_chara_key+"/header.json";
		// The room header is optional: when it loads as null, the defaults from the character
		// header are kept.
		room_json = CFileManager.LoadJson(header_json_path,false);
		if(room_json!=null)
		{
			m_room_key = (string)room_json["room_live2d_key"];
			room_back_ground_key = (string)room_json["room_background_key"];
		}

		GameObject roomBG = GameObject.Find( "RoomBackGround" );
		UITexture bgTex = roomBG.GetComponent<UITexture>();
		header_json_path = "image/"+room_back_ground_key+"/image.jpg";
		bgTex.mainTexture = CFileManager.LoadTexture2D(header_json_path,true);
		
		

		header_json_path = "character.status/"+CGlobalConfig.GameKey+"/"+m_chara_key+"/header.json";
		header_json = CFileManager.LoadJson(header_json_path,CFileManager.TYPE_PATH.TYPE_OBJECT,true,true,false);
		int love = (int)header_json["love"];
		int exp = 0;
		// The level is the first threshold that love is below. With thresholds 100, 300, 600 and
		// love 250, i=1 matches and gives level 2 with 300-250=50 exp remaining. With love 700 no
		// threshold matches, so the last index gives level 4 and 0 remaining. On an empty list the
		// loop does not run, so the level stays 1 and m_loveExp becomes minus love.
		for(int i=0;i<loveLevel.Count && exp == 0;i++)
		{
			if( love < (int)loveLevel[i] )
			{
				m_loveLevel = m_selectLoveLevel = i+1;
				exp = (int)loveLevel[i];
			}else
			if( i == loveLevel.Count -1 )
			{
				m_loveLevel = m_selectLoveLevel = i+2;
				exp = love;
			}
		}
		m_loveExp = exp-love;

		SetLoveVolue(m_loveLevel,m_loveExp);
		m_TalkLevelObj.GetComponent<CNumberUISprite>().SetParam( 
		m_TalkLevelObj.transform,
		m_selectLoveLevel
		);

		//アルバムリストを取得
		//登録済みのアルバム数を取得
		Hashtable json = null;
		int alubmCount = 0;
		json = CObjectLoad.LoadJson("character.album/"+m_chara_key+"/header.json", true);
		if(json!=null && json.Contains("count"))
		{
			alubmCount = (int)json["count"];
		}

		// バッジ処理
		if (m_BadgeObject != null)
		{
			CBadge cbadge = m_BadgeObject.GetComponent<CBadge>();
			cbadge.SetBadge(alubmCount);
		}

		// ボタンの位置をオフセットする
		m_AlbumButtonLayout.localPosition = new Vector3(
			m_AlbumButtonLayout.localPosition.x, 
			m_AlbumButtonLayout.localPosition.y + m_HeaderOff_Offset, 
			m_AlbumButtonLayout.localPosition.z);
		m_PresentButtonLayout.localPosition = new Vector3(
			m_PresentButtonLayout.localPosition.x, 
			m_PresentButtonLayout.localPosition.y + m_HeaderOff_Offset, 
			m_PresentButtonLayout.localPosition.z);
		m_LoveLebelLayout.localPosition = new Vector3( 
			m_LoveLebelLayout.localPosition.x, 
			m_LoveLebelLayout.localPosition.y + m_HeaderOff_Offset, 
			m_LoveLebelLayout.localPosition.z);

		PhaseEnterRoom();
	}

//通信
	private void PhaseEnterRoom()
	{
		Hashtable data = new Hashtable() ;
		data.Add("game_key",CGlobalConfig.GameKey) ;
		data.Add("character_key",m_chara_key);
		CWebApiUserData.Instance.ApiCall( this, CWebApiUrl.eTYPE.ENTER_CHARACTER_ROOM, data ) ;
		m_bApiEnd = false;
	}
	

	protected override void _Update()
	{
		// Nothing interactive happens until both the API call and the temporary downloads have
		// finished.
		if( m_bDownloadEnd )
		{
			if(m_bLoadEnd==false)
			{
				CCommonManager.Instance.SetHeaderString(null,m_chara_name);
				LoadLive2DModel();
				m_bLoadEnd = true;
			}else
			if( m_fadewait > 0.0f )
			{
				m_fadewait-=Time.deltaTime;
				if( m_fadewait <= 0.0f )
				{
					m_FadeAnimeObj.StartFadeInAnime(
						CGlobalConfig .FadeTime,
						m_csmanager.FadeHeaderType,
						m_csmanager.FadeFooterType,
						0.0f,
						0.0f  );
					CallMotion_InRoom();
				}
			}else
			{
				//更新
				
				UpdateTalkPanelMove();
				

				UICamera.MouseOrTouch mouse = CInput.Instance.GetTouch();
				if(m_bPress==false)
				{
					// Taps reach the model only while the talk panel is closed or a talk motion is
					// playing.
					if(!m_bTalkPanelOpen||this.m_state == eTALKPANEL_MOTIONTYPE._TALKING_WAIT)
					{
						if( mouse.pressStarted )
						{
							Vector3 pos;
							pos = CInput.Instance.GetPos();
							CallMotion_CheckTouch( (int)Input.mousePosition.x, (int)Input.mousePosition.y );
							m_bPress = true;
						}
					}
				}
				// m_bPress makes one press produce a single tap event; it clears once pressStarted
				// reads false again.
				if(m_bPress)
				{
					if( mouse.pressStarted == false )
					{
						m_bPress = false;
					}
				}

			}
		}
		else
		{
			if (m_bApiEnd) 
			{
				// Polled every frame after the response. This also completes when Complete started
				// no download, as long as the manager reports completion.
				if (CDownloadManager.Instance.isComplete ()) 
				{
					CDownloadManager.Instance.DeleteTmpList ();
					CDownloadManager.Instance.clear ();
					CScreen.EndNeverSleep ();
					CWaitAnime.waitEnd ();
					m_bDownloadEnd = true;
				}
			}
		}
	}



	public void SetLoveVolue(int _level,int _exp)
	{
		m_LoveLevelObj.GetComponent<CNumberUISprite>().SetParam( 
		m_LoveLevelObj.transform,
		_level
		);

		
		m_LoveExpObj.GetComponent<CNumberUISprite>().SetParam( 
		m_LoveExpObj.transform,
		_exp
		);
	}

	public void PressAlbumButton()
	{
		// This only stores the character key and room type; CSceneDateTop reads the same character
		// key through getNextSceneData.
		m_csmanager.setSceneData("KEY_KARE_ROOM_CHARACTER_KEY",m_chara_key);
		m_csmanager.setSceneData("KEY_KARE_ROOM_TYPE","story");
	}

	public void PressPresentButton()
	{
		m_csmanager.NextSceneFadeAnime( "Present", 0.17f , false, false, string.Empty);
	}

	public void PressLoveLevelButton()
	{
	}

	public void PressTalkOpenButton()
	{
		m_bTalkPanelOpen = true;
		BeginTalkPanelMode(eTALKPANEL_MOTIONTYPE.BUTTON_CLOSE);

		CSoundManager.PlayCommonSE_OK();

	}

	public void PressTalkCloseButton()
	{
		m_bTalkPanelOpen = false;
		BeginTalkPanelMode(eTALKPANEL_MOTIONTYPE.PANEL_CLOSE);

		CSoundManager.PlayCommonSE_Cancel();
	}
	
	public void PressLevelMinus()
	{
		// Clamps at 1; presses beyond the limit do nothing and play no sound.
		if(m_selectLoveLevel>1)
		{
			m_selectLoveLevel--;
			m_TalkLevelObj.GetComponent<CNumberUISprite>().SetParam( 
			m_TalkLevelObj.transform,
			m_selectLoveLevel
			);
			CSoundManager.PlayCommonSE_OK();
		}else
		{
		}
	}
	
	public void PressLevelPlus()
	{
		// The upper limit is the reached affection level, so levels above it cannot be selected.
		if(m_selectLoveLevel < m_loveLevel)
		{
			m_selectLoveLevel++;
			m_TalkLevelObj.GetComponent<CNumberUISprite>().SetParam( 
			m_TalkLevelObj.transform,
			m_selectLoveLevel
			);
			CSoundManager.PlayCommonSE_OK();
		}else
		{
		}
	}

	public void LoadLive2DModel()
	{
		CLive2DManager_CMN.Instance.LoadJsonData(m_chara_key,m_room_key,m_loveLevel);
	}

	public void CallMotion_InRoom()
	{
		CLive2DManager_CMN.Instance.EnterRoom();
	}

	public void CallMotion_Talk1()
	{
		CallMotion_Talk(1);
	}

	public void CallMotion_Talk2()
	{
		CallMotion_Talk(2);
	}

	public void CallMotion_Talk3()
	{
		CallMotion_Talk(3);
	}

	public void CallMotion_Talk4()
	{
		CallMotion_Talk(4);
	}

	public void CallMotion_Talk5()
	{
		CallMotion_Talk(5);
	}

	private void CallMotion_Talk(int _no)
	{
		// The talk uses the selected level, not the highest one reached, and then hides the panel
		// until the motion ends.
		CLive2DManager_CMN.Instance.TapIcon(_no,m_selectLoveLevel);
		BeginTalkPanelMode(eTALKPANEL_MOTIONTYPE.TALKING_CLOSE);
		CSoundManager.PlayCommonSE_OK();
	}

	public void CallMotion_CheckTouch(int _x, int _y)
	{
		CLive2DManager_CMN.Instance.TapEvent(_x,_y);
		
	}

	public void BeginTalkPanelMode( eTALKPANEL_MOTIONTYPE _type )
	{
		// Requests made while a motion is running are dropped, so a button pressed mid-slide does
		// not start a new animation.
		if(m_state == eTALKPANEL_MOTIONTYPE.NONE)
		{
			m_state = _type;
			m_move_time = 0.0f;
			m_move_endtime = MOVE_TIME;
		}
	}

	public void UpdateTalkPanelMove()
	{
		switch( m_state )
		{
		case eTALKPANEL_MOTIONTYPE.NONE:
			break;
		case eTALKPANEL_MOTIONTYPE.BUTTON_CLOSE:
		{
			// 移動
			m_move_time += Time.deltaTime;
			// t goes from 0 to 1 over 0.3 s. At 0.15 s the button is at x=150, halfway to hidden.
			float t = m_move_time / m_move_endtime;
			if( m_move_time >= m_move_endtime )
			{
				m_move_time = m_move_endtime;
				// The state is reset to NONE first because BeginTalkPanelMode only accepts a new
				// motion from NONE.
				m_state = eTALKPANEL_MOTIONTYPE.NONE;
				BeginTalkPanelMode(eTALKPANEL_MOTIONTYPE._PANEL_OPEN);
			}

			Vector3 v = m_TalkOpenButtonObj.transform.localPosition;
			v.x = BUTTON_MOVE_X*t;
			m_TalkOpenButtonObj.transform.localPosition = v;


			break;
		}
		
		case eTALKPANEL_MOTIONTYPE._PANEL_OPEN:
		{
			m_move_time += Time.deltaTime;
			if( m_move_time >= m_move_endtime )
			{
				m_move_time = m_move_endtime;
				m_state = eTALKPANEL_MOTIONTYPE.NONE;
			}
			float t = m_move_time / m_move_endtime;

			Vector3 v = m_TalkPanelObj.transform.localPosition;
			// Reversed interpolation: the panel slides in from 720 to 0.
			v.x = PANEL_MOVE_X*(1.0f-t);
			m_TalkPanelObj.transform.localPosition = v;


			break;
		}
	
		case eTALKPANEL_MOTIONTYPE.PANEL_CLOSE:
		{
			// 移動
			m_move_time += Time.deltaTime;
			float t = m_move_time / m_move_endtime;
			if( m_move_time >= m_move_endtime )
			{
				m_move_time = m_move_endtime;
				m_state = eTALKPANEL_MOTIONTYPE.NONE;
				// Closing the panel chains into sliding the open button back in.
				BeginTalkPanelMode(eTALKPANEL_MOTIONTYPE._BUTTON_OPEN);
			}

			Vector3 v = m_TalkPanelObj.transform.localPosition;
			v.x = PANEL_MOVE_X*t;
			m_TalkPanelObj.transform.localPosition = v;


			break;
		}
		
		case eTALKPANEL_MOTIONTYPE._BUTTON_OPEN:
		{
			// 移動
			m_move_time += Time.deltaTime;

			if( m_move_time >= m_move_endtime )
			{
				m_move_time = m_move_endtime;
				m_state = eTALKPANEL_MOTIONTYPE.NONE;
			}

			float t = m_move_time / m_move_endtime;

			Vector3 v = m_TalkOpenButtonObj.transform.localPosition;
			v.x = BUTTON_MOVE_X*(1.0f-t);
			m_TalkOpenButtonObj.transform.localPosition = v;


			break;
		}

		case eTALKPANEL_MOTIONTYPE.TALKING_CLOSE:
		{
			// 移動
			m_move_time += Time.deltaTime;
			float t = m_move_time / m_move_endtime;
			if( m_move_time >= m_move_endtime )
			{
				m_move_time = m_move_endtime;
				m_state = eTALKPANEL_MOTIONTYPE.NONE;
				// After the panel hides, the scene waits for the talk motion to finish and then
				// slides the panel back in.
				BeginTalkPanelMode(eTALKPANEL_MOTIONTYPE._TALKING_WAIT);
			}

			Vector3 v = m_TalkPanelObj.transform.localPosition;
			v.x = PANEL_MOVE_X*(t);
			m_TalkPanelObj.transform.localPosition = v;



			break;
		}
		
		case eTALKPANEL_MOTIONTYPE._TALKING_WAIT:
		{
			if( CLive2DManager_CMN.Instance.CheckMotionEnd() )
			{
				m_state = eTALKPANEL_MOTIONTYPE.NONE;
				BeginTalkPanelMode(eTALKPANEL_MOTIONTYPE._PANEL_OPEN);
			}
			break;
		}
		}
	}

	//通信完了後に呼ばれるコールバック
	public void Complete( int error_code , CWebApi.CSendData s , bool download_flag) {
		//レスポンスをハッシュに変換して
		Hashtable root = null ;			//JSONの最上層（root=根源）
		Hashtable result = null ;		//JSONのresultKey以下
		// The response is parsed before the error code is checked; result is read only when
		// parsing succeeds.
		if( s.m_text != null )
		{
			root = CJsonmap.getData( s.m_text ) ;
			if(root!=null)
				result = (Hashtable)root["result"];
		}
		if( error_code == 0 )
		{
			//----------no Error----------
			switch( s.m_type ) {				
				case CWebApiUrl.eTYPE.ENTER_CHARACTER_ROOM:
					m_bApiEnd = true;
					// Downloads start only when temporary entries are pending. Keeping the screen
					// awake and showing the wait animation is undone in _Update once they finish.
					if( CDownloadManager.Instance.DownloadTmpCheck() )
					{
						CScreen.SetNeverSleep();
						CWaitAnime.waitStart();
						CDownloadManager.Instance.StartTmpDownload() ;
					}
					break;
			}
		}else
		{
			//----------Error----------
			if( CWebApiCommand.Instance.CommandActionCheck() != CURLScheme.eCOMMAND_TYPE.no )
			{
				// On failure, a pending URL command is run if there is one; m_bApiEnd stays false,
				// so the scene keeps waiting.
				CWebApiCommand.Instance.CommandAction();
			}
		}
	}
}
