/*
 * Runs the my-page entry sequence as a state machine shared by the per-frame _Update, the web API
 * callback Complete and the popup handler OnPopupPress. On start it requests a revision check and
 * opens the page with web commands locked. Callbacks then move it through the forced ADV check,
 * the login bonus request, the fade-in, the login bonus image popup and the information popups.
 * Finished routes unlock commands, release the footer and enter COMMAND_CHECK, which runs any
 * queued web command each frame. Many states only wait, because their successor is set by a
 * callback or a button press.
 */
using UnityEngine;
using System.Collections;

// マイページシーン
public class CSceneMyPage : CSceneBase, CWebApiUserDataDelegate
{
	private string m_Url = string.Empty;
	private string m_LoginBaseName = string.Empty;
	private string m_LoginImgName = string.Empty;

	private string m_DeleteLoginBaseName = string.Empty;
	private string m_DeleteLoginImgName = string.Empty;

	[SerializeField]
	private string	m_PageName;

	[SerializeField]
	private string m_GraphicInfoUrl;
	[SerializeField]
	private string m_TextInfoUrl;

	//ログイン時のインフォメーション画像保存位置
	private int m_view_x;
	/// <summary>
	/// m_view_x and m_view_y are parsed from login_img_x and login_img_y in the login bonus
	/// response and passed to the image popup as its position.
	/// </summary>
	private int m_view_y;
	//インフォメーション画像保存位置
	private int m_view_w;
	private int m_view_h;

	/// <summary>
	/// Information page URLs from the information list response. m_InformationCount indexes the
	/// next one to show and counts down from the last index to -1.
	/// </summary>
	private string[] m_InformationList;
	private int m_InformationCount;

	private int m_fade_wait_count = 0;
	private eSCENEMYPAGE_UPDATE_STATE m_UpdateState = eSCENEMYPAGE_UPDATE_STATE.CHECK_REVISION_WAIT;

	private enum eSCENEMYPAGE_UPDATE_STATE
	{
		CHECK_REVISION_WAIT			,		//	リビジョンチェック待ち
		AUTO_ADV_CHECK,						//	強制ADVチェック
		AUTO_ADV_WAIT,						//	強制ADV待ち
		LOGIN_BONUS_CHECK			,		//	ログインボーナスチェック
		LOGIN_BONUS_WAIT			,		//	ログインボーナス待ち
		LOGIN_BONUS_DOWNLOAD_WAIT	,		//	ログインボーナスDL終了待ち
		LOGIN_BONUS_VIEW			,		//	ログインボーナス表示
		GRAPHIC_INFO_CHECK			,		//	インフォメーションビジュアル確認
		GRAPHIC_INFO_VIEW			,		//	インフォメーションビジュアル表示
		TEXT_INFO_CHECK				,		//	インフォメーション文章確認
		TEXT_INFO_VIEW				,		//	インフォメーション文章表示
		INFO_CHECK					,		//	新インフォメーションチェック
		INFO_WAIT					,		//	新インフォメーション待機
		INFO_MAKE_POPUP,					//	新インフォメーションポップアップ表示
		INFO_VIEW					,		//	新インフォメーション表示
		COMMAND_CHECK				,		//	コマンドアクション
		FADE_WAIT					,		//	フェードアウト初期設定＆フェードアウト完了待ち
		FADE_WAIT_NO_GET_LOGIN_BONUS		//	フェードアウト初期設定＆フェードアウト完了待ち ログインボーナス取得をスキップ
	}

	private enum eGRAPHIC_INFO_STATE
	{
		GRAPHIC_INFO_NOT_FINISHED	,		//	ビジュアルまだ見てない
		GRAPHIC_INFO_FINISHED				//	ビジュアル見た
	}

	private enum eTEXT_INFO_STATE
	{
		TEXT_INFO_NOT_FINISHED	,			//	文章まだ見てない
		TEXT_INFO_FINISHED					//	文章見た
	}

	protected override void _Start()
	{
		CheckRevision();

		InitWebView();

		CCommonManager.Instance.SetFooterButton( CCommonManager.eFOOTER_BUTTON.MYPAGE );
		m_UpdateState = eSCENEMYPAGE_UPDATE_STATE.CHECK_REVISION_WAIT;
	}

	protected override void _Update()
	{
		switch(m_UpdateState)
		{
		case eSCENEMYPAGE_UPDATE_STATE.CHECK_REVISION_WAIT:
			// Nothing happens here until Complete handles the revision response.
			break;
		case eSCENEMYPAGE_UPDATE_STATE.AUTO_ADV_CHECK:
			Debug.Log("# STATE : AUTO_ADV_CHECK");
			CheckForcingADV();
			// The state moves on right after the request, so it is sent only once. Complete for
			// FORCING_ADV chooses what follows.
			m_UpdateState = eSCENEMYPAGE_UPDATE_STATE.AUTO_ADV_WAIT;
			break;
		case eSCENEMYPAGE_UPDATE_STATE.AUTO_ADV_WAIT:
			break;
		case eSCENEMYPAGE_UPDATE_STATE.FADE_WAIT:
		case eSCENEMYPAGE_UPDATE_STATE.FADE_WAIT_NO_GET_LOGIN_BONUS:
			FadeWait();
			break;
		case eSCENEMYPAGE_UPDATE_STATE.LOGIN_BONUS_CHECK:
			break;
		case eSCENEMYPAGE_UPDATE_STATE.LOGIN_BONUS_WAIT:
			// Polls until the login bonus image downloads started in Complete are finished. This
			// state is reached only from FadeWait, after the fade-in has begun.
			if(CDownloadManager.Instance.isComplete())
			{
				Debug.Log( "mypage popup =" );
				//生成してたのでポップアップ表示
				GameObject popupObj = new GameObject("ImgPopup");
				CPopup popup = popupObj.AddComponent<CPopup>();
				popup.OnButtonPressed += OnPopupPress;
				popup.PopupID = 1;
				
				// The decrypted file paths are kept so the close handler can delete them along
				// with the downloaded files.
				m_DeleteLoginBaseName = Crypto.DecFileCreate( CFileManager.GetPath("LoginBonus/"+m_LoginBaseName,false) ,".png");
				m_DeleteLoginImgName = Crypto.DecFileCreate( CFileManager.GetPath("LoginBonus/"+m_LoginImgName,false) ,".png");

				popup.CreateImagePopup(CPopup.eWINDOW_TYPE.NORMAL,CPopup.eTITLE_TYPE.none,
				                       1085,CPopup.eBUTTON_TYPE.close,CPopup.eBUTTON_TYPE.none,
				      				   m_DeleteLoginBaseName,
				      				   m_DeleteLoginImgName,
				                       m_view_x,m_view_y
				                       );

				m_UpdateState = eSCENEMYPAGE_UPDATE_STATE.LOGIN_BONUS_VIEW;
			}
			break;
		case eSCENEMYPAGE_UPDATE_STATE.LOGIN_BONUS_VIEW:
			break;

		case eSCENEMYPAGE_UPDATE_STATE.GRAPHIC_INFO_CHECK:
			int graphicInfo = CSaveLoadManager.LoadInt("graphic_info");
			// A stored 0 means the visual has not been seen. The flag is saved as seen before the
			// popup opens, so the popup shows once until a newly granted login bonus resets the
			// flag to 0.
			if( graphicInfo == 0 )
			{
				CSaveLoadManager.Save("graphic_info",(int)eGRAPHIC_INFO_STATE.GRAPHIC_INFO_FINISHED);

				Hashtable hashTable2 = new Hashtable();
				hashTable2.Add("info_type",1);
				string url2 = CWebViewMakeURL.Instance.MakeURL(m_GraphicInfoUrl,hashTable2);

				//生成してたのでポップアップ表示
				GameObject popupObj = new GameObject("InfoPopup");
				CPopup popup = popupObj.AddComponent<CPopup>();
				popup.OnButtonPressed += OnPopupPress;
				popup.PopupID = 1;

				popup.CreateWebWindow(CPopup.eWINDOW_TYPE.NORMAL,
				                      CPopup.eTITLE_TYPE.info,
				                      1085,url2,CPopup.eBUTTON_TYPE.close,CPopup.eBUTTON_TYPE.none
				                      );
				m_UpdateState = eSCENEMYPAGE_UPDATE_STATE.GRAPHIC_INFO_VIEW;
			}
			else
			{
				m_UpdateState = eSCENEMYPAGE_UPDATE_STATE.TEXT_INFO_CHECK;
			}
			break;
		case eSCENEMYPAGE_UPDATE_STATE.GRAPHIC_INFO_VIEW:
			break;
		case eSCENEMYPAGE_UPDATE_STATE.TEXT_INFO_CHECK:
			int textInfo = CSaveLoadManager.LoadInt("text_info");
			if( textInfo == 0 )
			{
				CSaveLoadManager.Save("text_info",(int)eTEXT_INFO_STATE.TEXT_INFO_FINISHED);

				Hashtable hashTable2 = new Hashtable();
				// info_type 0 selects the text information, where the visual check above passes 1.
				hashTable2.Add("info_type",0);
				string url2 = CWebViewMakeURL.Instance.MakeURL(m_TextInfoUrl,hashTable2);

				//生成してたのでポップアップ表示
				GameObject popupObj = new GameObject("InfoPopup");
				CPopup popup = popupObj.AddComponent<CPopup>();
				popup.OnButtonPressed += OnPopupPress;
				popup.PopupID = 1;

				popup.CreateWebWindow(CPopup.eWINDOW_TYPE.NORMAL,
				                      CPopup.eTITLE_TYPE.info,
				                      1085,url2,CPopup.eBUTTON_TYPE.close,CPopup.eBUTTON_TYPE.none
				                      );
				m_UpdateState = eSCENEMYPAGE_UPDATE_STATE.TEXT_INFO_VIEW;
			}
			else
			{
				// Already seen: commands are unlocked, the footer is released, and all scene data
				// and the scene stack are cleared before commands are polled.
				m_UpdateState = eSCENEMYPAGE_UPDATE_STATE.COMMAND_CHECK;
				CWebView.Instance.IsCommandLock = false;	//コマンドロック解除
				CCommonManager.Instance.SetActive(false, 1);	//フッタ解除
				
				m_csmanager.ClearAllSceneData();
				m_csmanager.ClearSceneStack();
			}
			break;
		case eSCENEMYPAGE_UPDATE_STATE.TEXT_INFO_VIEW:
			break;

		case eSCENEMYPAGE_UPDATE_STATE.INFO_CHECK:
			// This reads the same text_info flag as TEXT_INFO_CHECK. The flag is reset to 0 when a
			// login bonus is newly granted and set to finished by the list response, so the list
			// is requested only after a new bonus.
			int textInfo2 = CSaveLoadManager.LoadInt("text_info");
			if( textInfo2 == 0 )
			{
				CheckInfoCheck();
				m_UpdateState = eSCENEMYPAGE_UPDATE_STATE.INFO_WAIT;
			}
			else
			{
				m_UpdateState = eSCENEMYPAGE_UPDATE_STATE.COMMAND_CHECK;
				CWebView.Instance.IsCommandLock = false;	//コマンドロック解除
				CCommonManager.Instance.SetActive(false, 1);	//フッタ解除

				m_csmanager.ClearAllSceneData();
				m_csmanager.ClearSceneStack();
			}
			break;

		case eSCENEMYPAGE_UPDATE_STATE.INFO_WAIT:
			break;

		case eSCENEMYPAGE_UPDATE_STATE.INFO_MAKE_POPUP:
			// Popups go from the last list entry to the first. With three URLs the indices shown
			// are 2, 1 and 0, after which the count is -1 and the close handler moves to
			// COMMAND_CHECK.
			InformationPopup(m_InformationList[m_InformationCount]);
			m_InformationCount--;
			m_UpdateState = eSCENEMYPAGE_UPDATE_STATE.INFO_VIEW;
			break;
		case eSCENEMYPAGE_UPDATE_STATE.INFO_VIEW:
			break;
		case eSCENEMYPAGE_UPDATE_STATE.COMMAND_CHECK:
			// Runs a queued web command on any frame where one is pending.
			if( CWebApiCommand.Instance.CommandActionCheck() != CURLScheme.eCOMMAND_TYPE.no )
			{
				CWebApiCommand.Instance.CommandAction();
			}
			break;
		default:
			break;
		}
	}

	protected override void _delete()
	{
	}

	private void InitWebView()
	{
		Hashtable hashTable = new Hashtable();
		m_Url = CWebViewMakeURL.Instance.MakeURL(m_PageName,hashTable);

		string scene_name = m_csmanager.GetSceneName();
		// Commands stay locked and the footer flag stays set until one of the paths into
		// COMMAND_CHECK releases them.
		CWebView.Instance.IsCommandLock = true;	//コマンドロック
		CCommonManager.Instance.SetActive(true, 1);

    	CWebView.Instance.CreateByType(m_Url, CCommonManager.Instance.GetHeaderType(scene_name)
		                                    , CCommonManager.Instance.GetFooterType(scene_name)
		                               , true);
	}
	
	private void FadeWait()
	{
		if( CWebView.Instance.CheckOnLoad(0) == true )
		{
			float sec = (float)m_fade_wait_count / (float)CGlobalConfig.FrameRate;
			if( CGlobalConfig.WebViewSceneFadeWaitTime < sec )
			{
				Debug.Log("## FadeOut");
				// The state that led into the fade decides the next step. A bonus already taken
				// skips to the information check; otherwise the bonus popup waits for its images.
				if(m_UpdateState == eSCENEMYPAGE_UPDATE_STATE.FADE_WAIT_NO_GET_LOGIN_BONUS)
				{
					m_UpdateState = eSCENEMYPAGE_UPDATE_STATE.INFO_CHECK;
				}
				else
				{
					m_UpdateState = eSCENEMYPAGE_UPDATE_STATE.LOGIN_BONUS_WAIT;
				}

				m_FadeAnimeObj.StartFadeInAnime(CGlobalConfig.FadeTime, m_csmanager.FadeHeaderType, m_csmanager.FadeFooterType);
			}
			else
			{
				m_fade_wait_count++;
			}
		}
	}

	void CheckRevision()
	{
		Hashtable parameters = new Hashtable();

		//#######################################
		//Api
		CWebApiUserData.Instance.ApiCall(this,CWebApiUrl.eTYPE.CHECK_REVISION,parameters);
		//#######################################
	}

	void CheckLoginBonus()
	{
		Hashtable parameters = new Hashtable();

		//#######################################
		//Api
		CWebApiUserData.Instance.ApiCall(this,CWebApiUrl.eTYPE.LOGIN_BONUS,parameters);
		//#######################################
	}

	void CheckForcingADV()
	{
		Debug.Log("# CheckForcingADV()");
		Hashtable parameters = new Hashtable();
		
		//#######################################
		//Api
		CWebApiUserData.Instance.ApiCall(this,CWebApiUrl.eTYPE.FORCING_ADV,parameters);
		//#######################################
	}

	void CheckInfoCheck()
	{
		Hashtable parameters = new Hashtable();
		CWebApiUserData.Instance.ApiCall(this,CWebApiUrl.eTYPE.INFORMATION_LIST,parameters);
	}

	void InformationPopup(string _url)
	{
		Debug.Log( "info pop id=" + m_InformationCount );

		string url = CWebViewMakeURL.Instance.AddCommonKey(_url);

		//生成してたのでポップアップ表示
		GameObject popupObj = new GameObject("InfoPopup");
		CPopup popup = popupObj.AddComponent<CPopup>();
		popup.OnButtonPressed += OnPopupPress;
		popup.PopupID = 1;
		
		popup.CreateWebWindow(CPopup.eWINDOW_TYPE.NORMAL,
		                      CPopup.eTITLE_TYPE.info,
		                      1085,url,CPopup.eBUTTON_TYPE.close,CPopup.eBUTTON_TYPE.none
		                      );
	}
	#region Api
	public void Complete(int _error_code, CWebApi.CSendData _send_data, bool _download_flag)
	{
		// json and dataResult stay null when the response text is missing or does not parse. The
		// FORCING_ADV, LOGIN_BONUS and INFORMATION_LIST cases then do nothing, and the state stays
		// where it was waiting.
		Hashtable json       = null;
		Hashtable dataResult = null;
		
		//データ
		if( _send_data.m_text != null )
		{
			json = CJsonmap.getData( _send_data.m_text );
			if( null != json){
				dataResult = (Hashtable)json["result"];
			}
		}
		
		//エラーがあるかどうかOK
		if( _error_code == 0 ){
			switch( _send_data.m_type )
			{
			case CWebApiUrl.eTYPE.CHECK_REVISION:

					//新しいデータのダウンロードが完了していない場合
					if(CDownloadManager.Instance.DownloadTmpCheck())
					{
						// While downloaded data is still pending, MyPage is loaded again through a
						// fade instead of continuing the sequence.
						m_csmanager.NextSceneFadeAnime( "MyPage" , CGlobalConfig.FadeTime ,false, true,string.Empty);
					}
					else
					{
						//そうでなければ次のエベントへ

						m_UpdateState = eSCENEMYPAGE_UPDATE_STATE.AUTO_ADV_CHECK;

						//強制ADV前にフッターにバッジを付ける
						CCommonManager.Instance.UpdateBadge();


					}

				break;

			case CWebApiUrl.eTYPE.FORCING_ADV:
				Debug.Log( "# FORCING_ADV Complete" );
				if( dataResult != null)
				{
					// result_code is unboxed straight to int, so the parsed JSON must hold it as
					// an int. A value of 1 goes on to the login bonus request.
					if( (int)dataResult["result_code"] == (int)1)
					{
						Debug.Log( "# FORCING_ADV : result_code = 1" );
						//ログインボーナスチェック
						CheckLoginBonus();

						m_UpdateState = eSCENEMYPAGE_UPDATE_STATE.LOGIN_BONUS_CHECK;
					}
					else
					{
						Debug.Log( "# FORCING_ADV : result_code = 0" );
						// An upper-case COMMAND is queued and run at once while the state stays
						// AUTO_ADV_WAIT. A lower-case command only moves the state to
						// COMMAND_CHECK, which polls CWebApiCommand for a queued command.
						if(dataResult["COMMAND"] != null)
						{
							Debug.Log( "# FORCING_ADV : COMMAND : "+(string)dataResult["COMMAND"] );

							//強制ADVの時は渡されてくる処理がcommandじゃなくCOMMAND
							//commandは大文字小文字気をつけて
							CWebApiCommand.Instance.SetCommand( (string)dataResult["COMMAND"] );
							CWebApiCommand.Instance.CommandAction();
						}
						else if(dataResult["command"] != null)
						{
							Debug.Log( "# FORCING_ADV : command : "+dataResult["command"] );
							m_UpdateState = eSCENEMYPAGE_UPDATE_STATE.COMMAND_CHECK;
						}
						else
						{
							Debug.Log("# FORCING_ADV : command : null");

							//コマンドがないならkはログインボーナスにいく
							CheckLoginBonus();
							m_UpdateState = eSCENEMYPAGE_UPDATE_STATE.LOGIN_BONUS_CHECK;
						}

					}
				}
				break;

			case CWebApiUrl.eTYPE.LOGIN_BONUS:
				if( dataResult != null)
				{
					if( (int)dataResult["result_code"] == (int)1)
					{
						//ログインボーナス取得済み
						m_UpdateState = eSCENEMYPAGE_UPDATE_STATE.FADE_WAIT_NO_GET_LOGIN_BONUS;
					}
					else
					{
						// A newly granted bonus resets both seen flags, so the visual, text and
						// information popups can show again.
						CSaveLoadManager.Save("graphic_info",(int)eGRAPHIC_INFO_STATE.GRAPHIC_INFO_NOT_FINISHED);
						CSaveLoadManager.Save("text_info",(int)eTEXT_INFO_STATE.TEXT_INFO_NOT_FINISHED);

						string login_base_url = (string)dataResult["login_base_url"];
						string login_img_url = (string)dataResult["login_img_url"];
						// Backslashes are stripped from the escaped URLs and the last path segment
						// is kept as the file name, e.g. img\/bonus\/base.png becomes
						// img/bonus/base.png and then base.png.
						login_base_url = login_base_url.Replace("\\", string.Empty);
						login_img_url = login_img_url.Replace("\\", string.Empty);

						string[] base_split = login_base_url.Split('/');
						string[] img_split = login_img_url.Split('/');
						m_LoginBaseName = base_split[base_split.Length - 1];
						m_LoginImgName = img_split[img_split.Length - 1];

						//ログインボーナス画像ダウンロード開始
						CDownloadManager.Instance.setStop(false);
						CDownloadManager.Instance.Download(login_base_url, "LoginBonus", null, null, 0);
						CDownloadManager.Instance.Download(login_img_url, "LoginBonus", null, null, 0);

						// int.Parse throws if the coordinate strings are not plain integers.
						m_view_x = int.Parse((string)dataResult["login_img_x"]);
						m_view_y = int.Parse((string)dataResult["login_img_y"]);

						// FADE_WAIT is set only if the state is still LOGIN_BONUS_CHECK when this
						// response arrives.
						if(m_UpdateState == eSCENEMYPAGE_UPDATE_STATE.LOGIN_BONUS_CHECK)
						{
							m_UpdateState = eSCENEMYPAGE_UPDATE_STATE.FADE_WAIT;
						}
					}
				}
				break;

			case CWebApiUrl.eTYPE.INFORMATION_LIST:
				Debug.Log( "# INFO_LIST Complete" );
				if(dataResult != null)
				{
					CSaveLoadManager.Save("text_info",(int)eTEXT_INFO_STATE.TEXT_INFO_FINISHED);

					// A missing or empty list ends the sequence the same way as already-seen text
					// information: commands are unlocked, the footer is released, and scene data
					// and the stack are cleared.
					if(dataResult["information_list"] == null || ((ArrayList)dataResult["information_list"]).Count == 0)
					{
						m_UpdateState = eSCENEMYPAGE_UPDATE_STATE.COMMAND_CHECK;
						CWebView.Instance.IsCommandLock = false;	//コマンドロック解除
						CCommonManager.Instance.SetActive(false, 1);	//フッタ解除
						m_csmanager.ClearAllSceneData();
						m_csmanager.ClearSceneStack();

					}
					else
					{



						ArrayList information = (ArrayList)dataResult["information_list"];
						m_InformationList = new string[information.Count];

						m_InformationCount = information.Count-1;
						for(int i = 0; i < information.Count; i++)
						{
							// Backslashes are removed from each entry, as with the login bonus
							// URLs.
							m_InformationList[i] = information[i].ToString().Replace("\\","");
						}

						m_UpdateState = eSCENEMYPAGE_UPDATE_STATE.INFO_MAKE_POPUP;
					}
				}
				break;

			default:
				break;
			}
		}
	}

	public void OnPopupPress(CPopup popup, int index)
	{
		// Only button index 0 is handled. Other indices leave both the popup and the state
		// unchanged.
		if( index == 0 )
		{
			switch(m_UpdateState)
			{
			case eSCENEMYPAGE_UPDATE_STATE.LOGIN_BONUS_VIEW:
				//再取得の場合を考えて、名前変更したファイルも削除しておく
				string LoginBaseName = CFileManager.GetPath("LoginBonus/"+m_LoginBaseName,false);
				string LoginImgName = CFileManager.GetPath("LoginBonus/"+m_LoginImgName,false);
				// Both the downloaded images and their decrypted copies are deleted before the
				// popup is destroyed.
				CFileManager.DeleteExe(LoginBaseName);
				CFileManager.DeleteExe(LoginImgName);
				CFileManager.DeleteExe(m_DeleteLoginBaseName);
				CFileManager.DeleteExe(m_DeleteLoginImgName);
				UnityEngine.Object.Destroy(popup.gameObject);

				m_UpdateState = eSCENEMYPAGE_UPDATE_STATE.INFO_CHECK;
				break;
			case eSCENEMYPAGE_UPDATE_STATE.GRAPHIC_INFO_VIEW:
				UnityEngine.Object.Destroy(popup.gameObject);
				m_UpdateState = eSCENEMYPAGE_UPDATE_STATE.TEXT_INFO_CHECK;
				break;
			case eSCENEMYPAGE_UPDATE_STATE.TEXT_INFO_VIEW:
				UnityEngine.Object.Destroy(popup.gameObject);
				m_UpdateState = eSCENEMYPAGE_UPDATE_STATE.COMMAND_CHECK;
				CWebView.Instance.IsCommandLock = false;	//コマンドロック解除
				CCommonManager.Instance.SetActive(false, 1);	//フッタ解除
				break;
			case eSCENEMYPAGE_UPDATE_STATE.INFO_VIEW:
				UnityEngine.Object.Destroy(popup.gameObject);
				// m_InformationCount was already decremented when this popup opened, so -1 means
				// the first list entry has just been closed.
				if(m_InformationCount < 0)
				{
					m_UpdateState = eSCENEMYPAGE_UPDATE_STATE.COMMAND_CHECK;
					CWebView.Instance.IsCommandLock = false;	//コマンドロック解除
					CCommonManager.Instance.SetActive(false, 1);	//フッタ解除
					m_csmanager.ClearAllSceneData();
					m_csmanager.ClearSceneStack();
				}
				else
				{
					
					m_UpdateState = eSCENEMYPAGE_UPDATE_STATE.INFO_MAKE_POPUP;
				}
				break;
			default:
				break;
			}

			// After any index-0 press, a queued web command runs at once, whatever state was set
			// above.
			if( CWebApiCommand.Instance.CommandActionCheck() != CURLScheme.eCOMMAND_TYPE.no )
			{
				CWebApiCommand.Instance.CommandAction();
			}
		}
	}

	#endregion
}
