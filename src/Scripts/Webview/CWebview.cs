/*
 * Keeps a list of web views addressed by index, each id being the position at which the view was
 * added. Create builds a view, wires its JavaScript message callback, sets margins, visibility and
 * request headers, and loads the first URL with a header table rebuilt from saved values. Pages
 * then report back through injected script, which drives error popups, in-view navigation and game
 * commands, while a shared command lock set by Create and cleared by CheckOnLoad keeps page
 * commands out until loading completes.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// Webview(WebviewObject)Controller
/// </summary>
public class CWebView 
{
	//ENGINEのズレを微調整する値
	public const float MARGIN_BUTTOM_TAB = 0.091f;			//ENGINEのタブのY座標
	public const float MARGIN_TOP_BANNER = 0.076f;			//ENGINEのタブ一個分のY座標
	public const float MARGIN_TOP_BANNER_AND_ITEM = 0.112f;	//ENGINEのタブ一個分のY座標
	public const float VIEW_MARGIN_LEFT = 0.0f;	//ENGINEの左Viewの座標
	public const float VIEW_MARGIN_RIGHT = 0.0f;	//ENGINEの右Viewの座標

	//WebViewObjectの配列
	private ArrayList mWebviewObject = new ArrayList();

	//リトライ用url
	private int mRetryId;
	/// <summary>
	/// Only one pending retry is stored, so a second offline load before the first retry replaces
	/// it.
	/// </summary>
	private string mRetryUrl;
	
	private bool m_isCommandLock;
	//
	// Singleton関連
	//
	private static CWebView instance = null;
	
	private CWebView()
	{
		m_isCommandLock = false;
	}
	
	public static CWebView Instance {
		
		get {
			
			if (instance == null) {
				instance = new CWebView ();
				// Loads the error message table once, on first access, before any view can raise
				// an error.
				SetErrorJson();
			}
			return instance;
		}
	}
	
	public bool IsCommandLock
	{
		get{ return m_isCommandLock; }
		set{ m_isCommandLock = value; }
	}
	
	public static Hashtable m_error_json = null;
	public static void SetErrorJson() {
		string file_str = "WebApi/apierror.json";
		TextAsset binAsset = Resources.Load(file_str, typeof(TextAsset)) as TextAsset;
	    //ストリーム／ファイル／文字データに変換
		m_error_json = CJsonmap.getData(binAsset.text);
	}
	
	//
	// Public Methods
	//
	//指定した種類の背景を作成
	public int CreateByType( string _url,CCommonManager.eCOMMON_HEADER_TYPE _header_type,CCommonManager.eCOMMON_FOOTER_TYPE _footer_type, bool _visible = true, Hashtable _table = null  )
	{
		float top=0f,bottom=0f;
		// With the menu tab footer the top margin stays 0 whatever the header; otherwise the
		// bottom stays 0 and the top depends on the header type, 0 for types not listed.
		if( CCommonManager.eCOMMON_FOOTER_TYPE.MENU_TAB != _footer_type )
		{
			switch( _header_type )
			{
				case CCommonManager.eCOMMON_HEADER_TYPE.HEADER_ONLY	  :	
					top = CGlobalConfig.DisplayMarginTopBanner; 		
					break;
				case CCommonManager.eCOMMON_HEADER_TYPE.HEADER_AND_ITEMS :	
					top = CGlobalConfig.DisplayMarginTopBannerState;	
					break;
			}
		}
		
		float left=CGlobalConfig.DisplayMarginSide,right=CGlobalConfig.DisplayMarginSide;
		switch( _footer_type )
		{
			case CCommonManager.eCOMMON_FOOTER_TYPE.MENU_TAB :	
				bottom = CGlobalConfig.DisplayMarginButtomTab; 
				break;
		}
		
		return Create(_url,left,top,right,bottom,_visible, _table);
	}
	
	
	//URLを指定して背景を作成
	public int Create( string _url, float _left, float _top, float _right, float _bottom, bool _visible = true, Hashtable _table = null )
	{
		// The new view's id is the list length before it is added, and it is added before Init so
		// the id-based helpers below can find it.
		int retw = mWebviewObject.Count;
		
		// Blocks page commands until CheckOnLoad sees a load complete, and the lock is shared by
		// all views.
		m_isCommandLock = true;
		WebViewObject web = new GameObject("WebViewObject").AddComponent<WebViewObject>();
		mWebviewObject.Add(web);

		// The sums are checked against 1, so the margins are screen fractions; a pair that would
		// leave no area is replaced by 0.3/0.3 or 0.1/0.1.
		if ((_top + _bottom) > 1.0f)
		{
			_top = 0.3f;
			_bottom = 0.3f;
			Debug.LogError("上下の入力合計が１を超えています");
		}
		if ((_left + _right) > 1.0f)
		{
			_left = 0.1f;
			_right = 0.1f;
			Debug.LogError("左右の入力合計が１を超えています");
		}

		web.Init(
			(msg)=>
			{
				var point = msg.IndexOf("http:");
				var check = msg.IndexOf("WebViewLoadCheck");
				// A load report carries the page's body text, and a code is read only if that text
				// contains "Error!". E.g. "WebViewLoadCheckError!:%2012345" loses "%20" and ":" to
				// become "...Error!12345", and the up to 5 characters after the 6-character
				// "Error!" parse to 12345. Text that does not parse leaves code 0, and codes not
				// listed in ErrorCode show nothing.
				if( -1 != check )
				{
					int error = msg.IndexOf("Error!");
					if(  error != -1 )
					{
						Debug.Log(string.Format("CallFromJS[{0}]", msg));
						msg = msg.Replace("%20", string.Empty );
						msg = msg.Replace(":", string.Empty );
						error = msg.IndexOf("Error!");
						
						msg = msg.Substring( error + 6 , System.Math.Min( 5, msg.Length - error - 6 ) );
						int code = 0;
						int.TryParse( msg, out code );
						
						ErrorCode(code);
					}
				}
				else if( 0 == point )
				{
					CSoundManager.PlayCommonSE( CSoundManager.CommonSeOK );
					
					Debug.Log(string.Format("CallFromJS[{0}]", msg));
					_url = CWebViewMakeURL.Instance.AddCommonKeyOnCheck(msg);
					Debug.Log( "# immediate_url :" + _url );
					SetHeaderTable(_table , retw);
					LoadURL_Header(_url,retw, _table);
				}
				else
				{
					// Any other message is a command, dropped while the lock is set; the OK sound
					// is skipped for voice playback commands.
					if( !m_isCommandLock )
					{
						Debug.Log(string.Format("CallFromJS[{0}]", msg));
						CWebApiCommand.Instance.SetCommand(msg);
						if( CURLScheme.eCOMMAND_TYPE.playVoice != CWebApiCommand.Instance.CommandActionCheck() )
						{
							CSoundManager.PlayCommonSE( CSoundManager.CommonSeOK );
						}
					}
				}
			}
		);
		
		SetMargins( _left, _top ,  _right, _bottom, retw);
		SetVisibility( _visible, retw );
		SetHeaderTable( _table, retw);
		LoadURL_Header( _url,retw , _table);
		
		// Defines window.Unity.call to send "unity:WebViewLoadCheck" plus the body text through a
		// short-lived iframe; the argument passed to call is ignored.
		web.EvaluateJS("window.addEventListener('load', function() {" +
						"\twindow.Unity = {" +
							"\t\tcall:function(msg) {" +
								"\t\t\tvar iframe = document.createElement('IFRAME');" +
								"\t\t\tvar str = document.body.innerText;" +
								"\t\t\tiframe.setAttribute('src', 'unity:' +'WebViewLoadCheck'+str);" +
								"\t\t\tdocument.documentElement.appendChild(iframe);" +
								"\t\t\tiframe.parentNode.removeChild(iframe);" +
								"\t\t\tiframe = null;" +
							"\t\t}" +
						"\t}}, false);");
							
		// Registered after the script above so that, when both load listeners fire, Unity.call
		// already exists and the body text is reported.
		web.EvaluateJS(
				"window.addEventListener('load', function() {" +
					"\t\tUnity.call('clicked');}, false);"
		);
		
		return retw;
	}
	
	
	//Webview生成前に共通ヘッダを設定
	public void SetHeaderTable( Hashtable _table, int _id = 0 )
	{
	
		if (mWebviewObject.Count <= _id)
		{
			return;
		}
	
		if (mWebviewObject[_id] == null)
		{
			return;
		}
		
		WebViewObject web = (WebViewObject)mWebviewObject[_id];
		
		// ハッシュテーブル
		Hashtable header = new Hashtable();
		
		// ヘッダデータ設定.
		CWebApiPostData cwapd = new CWebApiPostData();
		cwapd.SetCommonHash(header);		
		
		// A missing or zero saved pid adds the registration values to the headers as well.
		int pid = CSaveLoadManager.LoadInt("pid",false);
		if( pid == CSaveLoadManager.GetErrorCode() || pid == 0 )
		{
			Hashtable regist = cwapd.GetPostDataHashRegist();
	
			if(regist != null){
				foreach( string key in regist.Keys ) {
					web.SetHeaderValue( key, regist[key].ToString() );
				}
			}
		}

		// ヘッダデータが取れたら適応
		if(header != null){
			
			//main_revisionを保存されている値にする
			int save_main = CSaveLoadManager.LoadInt("mainrevision_web",false);
			// int.MaxValue is treated as no saved revision and sends "0".
			if(save_main != int.MaxValue){
				string rev = save_main.ToString();
				header["main_revision"] = rev;
			}else{
				header["main_revision"] = "0";
			}
			
			foreach( string key in header.Keys ) {
				web.SetHeaderValue( key, header[key].ToString() );
			}
		}
	}

	//URLを変更
	public void LoadURL( string _url, int _id = 0 )
	{
		if (mWebviewObject.Count <= _id)
		{
			return;
		}
	
		if (mWebviewObject[_id] == null)
		{
			return;
		}
		
		//通信エラー時
		if( Application.internetReachability == NetworkReachability.NotReachable )
		{
			// Offline loads show a retry popup and remember the id and URL; the retry calls
			// LoadURL again, which shows the popup again if still offline.
			CPopup popup = null;
			popup = new GameObject("Popup").AddComponent<CPopup>();
			popup.CreatePopup( CPopup.eWINDOW_TYPE.NORMAL , CPopup.eTITLE_TYPE.netfoul,615, "通信に失敗しました。\n電波の良いところで再度お試しください" ,CPopup.eBUTTON_TYPE.retry , CPopup.eBUTTON_TYPE.none , true );
			popup.OnButtonPressed = OnPopupButtonPressedRetry;
			mRetryId = _id;
			mRetryUrl = _url;
			return;
		}

		WebViewObject web = (WebViewObject)mWebviewObject[_id];
		web.LoadURL( _url );
	}
	
	//URLを変更
	public void LoadURL_Header( string _url, int _id = 0 , Hashtable _tab = null )
	{
		if (mWebviewObject.Count <= _id)
		{
			return;
		}
	
		if (mWebviewObject[_id] == null)
		{
			return;
		}
		
		//通信エラー時
		if( Application.internetReachability == NetworkReachability.NotReachable )
		{
			CPopup popup = null;
			popup = new GameObject("Popup").AddComponent<CPopup>();
			popup.CreatePopup( CPopup.eWINDOW_TYPE.NORMAL ,CPopup.eTITLE_TYPE.netfoul,615, "通信に失敗しました。\n電波の良いところで再度お試しください" ,CPopup.eBUTTON_TYPE.retry , CPopup.eBUTTON_TYPE.none , true );
			popup.OnButtonPressed = OnPopupButtonPressedRetryHeader;
			mRetryId = _id;
			mRetryUrl = _url;
			return;
		}

		WebViewObject web = (WebViewObject)mWebviewObject[_id];
		
		// The header table is rebuilt from the common and saved values on each call.
		Hashtable header = GetHeaderTableData(_tab);
		
		// Used for the first load in Create and for "http:" messages; the retry path passes no
		// table.
		web.LoadURL_Header( _url, header );
	}
	
	
	
	private Hashtable GetHeaderTableData( Hashtable _table )
	{
		Hashtable clone = new Hashtable();

		CWebApiPostData cwapd = new CWebApiPostData();
		// ハッシュテーブル
		Hashtable header = new Hashtable();
		cwapd.SetCommonHash(header);
		int pid = CSaveLoadManager.LoadInt("pid",false);
		if( pid == CSaveLoadManager.GetErrorCode() || pid == 0 )
		{
			Hashtable regist = cwapd.GetPostDataHashRegist();
	
			if( regist != null ){
				foreach( string key in regist.Keys ) {
					// Registration values go in first and duplicate keys are skipped, so on a
					// clash they win over the common header values.
					if(!clone.ContainsKey(key)){
						try {
						clone.Add( key, regist[ key ].ToString() );
						}catch(System.ArgumentException e){
							Debug.Log( "An element with Key = "+key+" already exists." );
							Debug.Log( e );
						}
					}
				}
			}
		}
		
		
		// ヘッダデータが取れたら適応
		if( header != null ){
			//main_revisionを保存されている値にする
			int save_main = CSaveLoadManager.LoadInt("mainrevision_web",false);
			if( save_main != int.MaxValue ){
				string rev = save_main.ToString();
				header["main_revision"] = rev;
			}else{
				header["main_revision"] = "0";
			}
			
			foreach( string key in header.Keys ) {
				if(!clone.ContainsKey(key)){
					try {
						clone.Add( key, header[key].ToString() );
					}catch(System.ArgumentException e){
						Debug.Log( "An element with Key = "+key+" already exists." );
						Debug.Log( e );
					}
				}
			}
		}
		// Returns a new table of string values, so callers may change it without affecting later
		// calls.
		return clone;
	}
	
	
	//余白を変更
	public void SetMargins( float _left, float _top, float _right, float _bottom, int _id = 0 )
	{
		if (mWebviewObject.Count <= _id)
		{
			return;
		}
	
		if (mWebviewObject[_id] == null)
		{
			return;
		}
	
		WebViewObject web = (WebViewObject)mWebviewObject[_id];
		web.SetMargins( _left, _top, _right, _bottom );
	}

	
	//
	// Public Methods
	//
	
	//読み込み完了か判定
	public bool GetLoadComplete( int _id = 0 )
	{
		if( mWebviewObject.Count <= _id )
		{
			return false;
		}
	
		if( mWebviewObject[_id] == null )
		{
			return false;
		}
	
		WebViewObject web = (WebViewObject)mWebviewObject[_id];
		return web.GetLoadComplete();
	}
	
	
	//表示・非表示を変更
	public void SetVisibility( bool _visible, int _id = 0 )
	{
		if (mWebviewObject.Count <= _id)
		{
			return;
		}
	
		if (mWebviewObject[_id] == null)
		{
			return;
		}
	
		WebViewObject web = (WebViewObject)mWebviewObject[_id];
		web.SetVisibility( _visible );
	}

	//座標を変更
	public void SetPosition( float _x, float _y, int _id = 0 )
	{
		if (mWebviewObject.Count <= _id)
		{
			return;
		}
	
		if (mWebviewObject[_id] == null)
		{
			return;
		}
	
		WebViewObject web = (WebViewObject)mWebviewObject[_id];
		web.SetPosition( _x, _y );
	}

	//ヘッダ値を設定
	public void SetHeaderValue( string _header, string _value, int _id = 0 )
	{
		if (mWebviewObject.Count <= _id)
		{
			return;
		}
	
		if (mWebviewObject[_id] == null)
		{
			return;
		}
	
		WebViewObject web = (WebViewObject)mWebviewObject[_id];
		web.SetHeaderValue( _header, _value );
	}



	//背景を削除
	public void Clear( int _id = 0 )
	{
		if (mWebviewObject.Count <= _id)
		{
			return;
		}
	
		if (mWebviewObject[_id] == null)
		{
			return;
		}
		
		WebViewObject web = (WebViewObject)mWebviewObject[_id];
		GameObject.Destroy(web.gameObject);
		// Later calls with this id return early, or report true in CheckOnLoad.
		mWebviewObject[_id] = null;
	}

	//消去処理 
	public void AllClear( bool _is_destroy = true )
	{
		// With _is_destroy false the views are only forgotten, not destroyed.
		if( _is_destroy )
		{
			if( mWebviewObject.Count <= 0)
			{
				return;
			}
			
			for( int i = 0; i < mWebviewObject.Count; i++ )
			{
				if( mWebviewObject[i] == null )
				{
					continue;
				}
				
				WebViewObject web = (WebViewObject)mWebviewObject[i];
				GameObject.Destroy(web.gameObject);
				mWebviewObject[i] = null;
			}
		}
		mWebviewObject.Clear();
	}
	
	/// <summary>
	/// エラーコードからメッセージを取得
	/// エラー終了
	/// </summary>
	/// <param name="_code">
	/// エラーコード
	/// </param>
	private void ErrorCode( int _code )
	{
		// Each listed code must have an entry with a "mess" string in the loaded JSON. Both groups
		// end the wait animation and show that message with escapes such as \n decoded; the first
		// group's OK returns to the Title scene, while 94000's OK requests all player data.
		switch ( _code )
		{
			//webview強制ポップアップのみ表示
			case 10010:
			case 10040:
			case 10050:
			case 20020:
			case 20030:
			case 21010:
			case 21020:
			case 21030:
			case 21040:
			case 21050:
			case 21060:
			case 40010:
			case 40020:
			case 40030:
			case 40040:
			case 40050:
			case 40060:
			case 40070:
			case 40080:
			case 40090:
			case 40100:
			case 40110:
			case 40120:
			case 41000:
			case 42000:
			case 43000:
			case 50010:
			case 51000:
			case 51010:
			case 51020:
			case 91000:
			case 92000:
			case 93000:
			case 98000:
			case 99000:
			{
				CWaitAnime.waitEnd();
				CPopup diag = new GameObject("Popup_webview_userdata_errtitle").AddComponent<CPopup>();
				Hashtable h = (Hashtable)m_error_json[_code.ToString()];
				string ms = (string)h["mess"];
				string mess = System.Text.RegularExpressions.Regex.Unescape(ms);
				diag.CreatePopup
				( CPopup.eWINDOW_TYPE.NORMAL, CPopup.eTITLE_TYPE.netfoul , 615, mess, CPopup.eBUTTON_TYPE.OK , CPopup.eBUTTON_TYPE.none , true );
				diag.OnButtonPressed = OnPopupButtonPressedTitle;
			}
			break;
			
			//webview取得後にJniでダウンロード開始の表示
			case 94000:
			{
				CWaitAnime.waitEnd();
				CPopup diag = new GameObject("Popup_webview_userdata_errtitle").AddComponent<CPopup>();
				Hashtable h = (Hashtable)m_error_json[_code.ToString()];
				string ms = (string)h["mess"];
				string mess = System.Text.RegularExpressions.Regex.Unescape(ms);
				diag.CreatePopup
					( CPopup.eWINDOW_TYPE.NORMAL, CPopup.eTITLE_TYPE.netfoul , 615, mess, CPopup.eBUTTON_TYPE.OK , CPopup.eBUTTON_TYPE.none , true );
				diag.OnButtonPressed = OnPopupButtonPressedTitleGetAll;
			}
			break;
		}
		return;
	}
	
	
	/// <summary>
	/// Webview https通信確認
	/// </summary>
	/// <returns>
	/// Trueで読み込み完了 	Falseで読み込み失敗or途中
	/// </returns>
	public bool CheckOnLoad( int _id = 0 )
	{
		if( mWebviewObject.Count <= _id )
		{
			// A missing or cleared view counts as loaded, so callers waiting on it do not wait
			// forever.
			return true;
		}
		
		if( mWebviewObject[_id] == null )
		{
			return true;
		}
		
		WebViewObject web = (WebViewObject)mWebviewObject[_id];
		bool ret;
		ret = web.GetLoadComplete();
		if( ret ) {
			// Releases the shared lock for all views, not just this id.
			CWebView.Instance.IsCommandLock = false;
		}
		
		return ret;
	}
	
	// call when popup button pressed
	private void OnPopupButtonPressedRetry( CPopup _popup , int _index )
	{
		GameObject.Destroy( _popup.gameObject );
		LoadURL( mRetryUrl , mRetryId );
	}


	// call when popup button pressed
	private void OnPopupButtonPressedRetryHeader( CPopup _popup , int _index )
	{
		GameObject.Destroy( _popup.gameObject );
		LoadURL_Header( mRetryUrl , mRetryId );
	}


	// call when popup button pressed
	private void OnPopupButtonPressedTitle( CPopup _popup , int _index )
	{
		CSceneManager csm;
		GameObject gameObject =  GameObject.Find("SceneManagerObject");
		// Without the scene manager the popup stays and nothing else changes.
		if( gameObject == null )
		{
			Debug.Log("Not CSceneManager!!");
			return;
		}
		
		CCommonManager.Instance.SetUpdateViewLock(false);
		
		csm = gameObject.GetComponent<CSceneManager>();
		GameObject.Destroy( _popup.gameObject );
		csm.NextSceneFadeAnime("Title",0.17f,false,false);
	}

	
	// call when popup button pressed
	private void OnPopupButtonPressedTitleGetAll( CPopup _popup , int _index )
	{
		CWebApiCommand.Instance.SetCommand("executionAPI(methods/get_all_player_data)");
		CWebApiCommand.Instance.CommandAction();
	}
}
