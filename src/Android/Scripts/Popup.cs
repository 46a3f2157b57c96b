/*
 * Shows native Android popups by driving a Java popup object and routes that object's callbacks
 * back into Unity. Each CPopup creates a child CPopupEventReceiver in Awake, and the receiver's
 * generated name is handed to the Java object in init. The receiver's handlers pass each string
 * argument on to the parent CPopup with SendMessage. Each Create method rebuilds the Java object,
 * packs asset names and content into one comma-separated string, and registers the popup in a
 * static table that m_active_flg reports on. A button press, or destroying the GameObject, closes
 * the Java view and removes that registration.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//ポップアップのpngはこの中で
class CPopupEventReceiver : MonoBehaviour
{
	Transform m_trans;
	
	void Awake ()
	{
		// The instance ID makes each receiver's name distinct, and this name is what the Create
		// methods pass to the Java object's init.
		name = "PopupEventReceiver:" + GetInstanceID();
		m_trans = gameObject.transform;
	}
	
	//ボタンイベント
	public void OnButtonDown (string _button_index)
	{
		// The parent is the CPopup's GameObject, attached in CPopup.Awake; if the receiver has no
		// parent, the event is dropped.
		Transform trans = m_trans.parent;
		if (trans != null)
		{
			trans.SendMessage("OnButtonDown", _button_index);
		}
	}
	
	//urlタップイベント
	private void OnUrlTap(string _url)
	{
		Transform trans = m_trans.parent;
		if (trans != null)
		{
			trans.SendMessage("OnUrlTap", _url);
		}
	}
	
	//通信エラーイベント
	private void OnReceivedError(string _error)
	{
		Transform trans = m_trans.parent;
		if (trans != null)
		{
			trans.SendMessage("OnReceivedError", _error);
		}
	}
	
	//デバッグ用
	private void OnDebugLog(string _log)
	{
		Transform trans = m_trans.parent;
		if (trans != null)
		{
			trans.SendMessage("OnDebugLog", _log);
		}
	}

	/// <summary>
	/// Unlike the other handlers, this one only plays the OK sound and forwards nothing to the
	/// parent.
	/// </summary>
	private void OnLoginAlarm(string _log)
    {
        CSoundManager.PlayCommonSE(CSoundManager.CommonSeOK);
	}
}

public class CPopup : MonoBehaviour
{
	//枠
	public enum eWINDOW_TYPE
	{
		NORMAL,
		GATYA,
	}
	/// <summary>
	/// The array is indexed by (int)eWINDOW_TYPE, so its order must match the enum: NORMAL selects
	/// the first entry and GATYA the second.
	/// </summary>
	private string[] FOOTER_FILE_NAME =
	{
		"window_f_normal",
		"window_f_gatya"
	};
	
	//ボタン
	public enum eBUTTON_TYPE
	{
		/// <summary>
		/// Member names are concatenated into asset names, e.g. OK becomes btn_popup_OK, so
		/// renaming a member changes which file is named. The Create methods turn none into an
		/// empty field instead of an asset name.
		/// </summary>
		buy,
		cancel,
		close,
		delete,
		enter,
		exit,
		no,
		OK,
		play,
		present,
		restart,
		resume,
		retry,
		sale,
		save,
		skip,
		trade,
		use,
		yes,

		none,	//使わない
	}

	//ウィンドウ仕様
	public const int WINDOW_HEIGHT_BIG = 1085;
	public const int WINDOW_HEIGHT_SMALL = 615;

	//タイトル
	public enum eTITLE_TYPE
	{
		/// <summary>
		/// Each member name is appended to title_popup_ to form the title asset name. The Create
		/// methods do not filter none here, so it yields title_popup_none.
		/// </summary>
		buy,
		confirm,
		itemcnt,
		itempercent,
		lowstorage,
		maildelete,
		namecheck,
		netfoul,
		notice,
		present,
		sale,
		stillsave,
		storyexit,
		storylord,
		storyskip,
		use,
		info,
		replay,
		privacy,

        none,	//使わない
	}
    

	private const string HEADER_FILE_NAME = "window_h_normal";
	private const string CENTER_FILE_NAME = "window_c_normal";
	private const string TEXT_HEADER_FILE_NAME = "text_h";
	private const string TEXT_CENTER_FILE_NAME = "text_c";
	private const string TEXT_FOOTER_FILE_NAME = "text_f";

	/// <summary>
	/// Passed to the Java object's init for every popup kind, and passed again to createImagePopup.
	/// </summary>
	public const int POP_ANIME_FRAME = 5;
	private const string FILE_TYPE = ".png";
	private const string BUTTON_FILE_NAME_BASE = "btn_popup_";
	private const string TITLE_FILE_NAME_BASE = "title_popup_";

    //======================================================
    // 変数
    //======================================================
    private AndroidJavaObject m_popup_view;

    private int m_popup_ID;
	/// <summary>
	/// Invoked from OnButtonDown with this popup and the parsed index, before the Java view is
	/// closed and the GameObject destroyed.
	/// </summary>
	public delegate void m_press_func(CPopup popup, int index);
	public m_press_func OnButtonPressed;
	private CPopupEventReceiver m_receiver;
	
    private eTITLE_TYPE m_title_type = eTITLE_TYPE.none;
    /// <summary>
    /// Per-popup key/value store that callers fill with SetStatus and read back with GetStatus,
    /// e.g. from the button callback.
    /// </summary>
    private Hashtable m_status = new Hashtable();
	
	/// <summary>
	/// Shared by all popups and keyed by GetInstanceID. An entry is added when a popup is shown and
	/// removed on a button press or in OnDestroy, so m_active_flg is true while any shown popup
	/// still exists.
	/// </summary>
	private static Hashtable m_popup_active = new Hashtable();
	public static bool m_active_flg
	{
		get { return (m_popup_active.Count > 0) ? true : false; }
	}

	public int PopupID
	{
		get { return m_popup_ID; }
		set { m_popup_ID = value; }
	}

    ///-----------------------------------------------------
    /// <summary>
    /// Awake
    /// </summary>
    ///-----------------------------------------------------
    private void Awake()
	{
		// The receiver becomes a child so that its parent is this popup. Zero local position and
		// unit scale keep it aligned with this object.
		m_receiver = new GameObject().AddComponent<CPopupEventReceiver>();
		m_receiver.transform.parent = gameObject.transform;
		m_receiver.transform.localPosition = Vector3.zero;
		m_receiver.transform.localScale = Vector3.one;
	}

    ///-----------------------------------------------------
    /// <summary>
    /// OnGUI
    /// </summary>
    ///-----------------------------------------------------
    void OnGUI()
	{
	}

	///-----------------------------------------------------
	/// <summary>
	/// ポップアップ作成
	/// </summary>
	/// <param name="_window_type">枠の種類</param>
	/// <param name="_title_type">タイトルの種類</param>
	/// <param name="_height">縦幅</param>
	/// <param name="_text">本文</param>
	/// <param name="_buttonA_type">ボタンA</param>
	/// <param name="_buttonB_type">ボタンB</param>
	///-----------------------------------------------------
	public void CreatePopup (eWINDOW_TYPE _window_type, eTITLE_TYPE _title_type, int _height, string _text , eBUTTON_TYPE _buttonA_type, eBUTTON_TYPE _buttonB_type)
	{
		// Forwards with the error flag set to false, so the Java createPopup method is used.
		CreatePopup(_window_type, _title_type, _height, _text, _buttonA_type, _buttonB_type, false);
	}
	
	///-----------------------------------------------------
	/// <summary>
	/// エラーポップアップ作成
	/// </summary>
	/// <param name="_window_type">枠の種類</param>
	/// <param name="_title_type">タイトルの種類</param>
	/// <param name="_height">縦幅</param>
	/// <param name="_text">本文</param>
	/// <param name="_buttonA_type">ボタンA</param>
	/// <param name="_buttonB_type">ボタンB</param>
	/// <param name="_error_popup_flg">エラーポップフラグ</param>
    ///-----------------------------------------------------
	public void CreatePopup (eWINDOW_TYPE _window_type, eTITLE_TYPE _title_type, int _height, string _text , eBUTTON_TYPE _buttonA_type, eBUTTON_TYPE _buttonB_type , bool _error_popup_flg )
	{
        // Any previous Java view is destroyed and released first, so calling a Create method twice
        // on one CPopup replaces the popup rather than stacking two.
        if (m_popup_view != null)
        {
            m_popup_view.Call("destroy");
            m_popup_view.Dispose();
            m_popup_view = null;
        }
        m_popup_view = new AndroidJavaObject("com.android.popup.Popup");
        // init receives the receiver's name, the screen scale and the animation frame count, and
        // it is called before the create call below.
        m_popup_view.Call("init", m_receiver.name, CScreen.screenScale, POP_ANIME_FRAME);
        Debug.Log("# CreatePopup / receiver.name : "+ m_popup_view); 

        string footer = FOOTER_FILE_NAME[(int)_window_type];
		string title = TITLE_FILE_NAME_BASE + _title_type;
		string buttonA = null;
		string buttonB = null;
		if (_buttonA_type != eBUTTON_TYPE.none)	{ buttonA = BUTTON_FILE_NAME_BASE + _buttonA_type; }
		if (_buttonB_type != eBUTTON_TYPE.none)	{ buttonB = BUTTON_FILE_NAME_BASE + _buttonB_type; }
		
		// Builds ten comma-separated fields in a fixed order: header, footer, centre frame, the
		// three text images, title, button A, button B, body. For example NORMAL, confirm, OK,
		// none gives
		// window_h_normal,window_f_normal,window_c_normal,text_h,text_f,text_c,title_popup_confirm,btn_popup_OK,,text.
		// The body is appended as it is as the last field.
		string tempText = string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9}",
		                                HEADER_FILE_NAME, footer, CENTER_FILE_NAME,
		                                TEXT_HEADER_FILE_NAME, TEXT_FOOTER_FILE_NAME, TEXT_CENTER_FILE_NAME,
		                                title,
		                                (buttonA != null) ? buttonA : string.Empty,
		                                (buttonB != null) ? buttonB : string.Empty,
		                                _text);

        // The error variant goes to createErrorPopup; OnReceivedError uses it for its retry popup.
        if (_error_popup_flg)
        {
            m_popup_view.Call("createErrorPopup", tempText, _height);
        }
        else
        {
            m_popup_view.Call("createPopup", tempText, _height);
        }
		m_title_type = _title_type;

        // Hashtable.Add throws on a duplicate key, so this check lets repeated Create calls on one
        // instance keep a single entry.
        if (m_popup_active.ContainsKey(GetInstanceID()) == false)
        {
            m_popup_active.Add(GetInstanceID(), true);
        }
        // Paired with SetActive(false, 0) in OnDestroy.
        CCommonManager.Instance.SetActive(true, 0);
	}

	///-----------------------------------------------------
	/// <summary>
	/// ポップアップ作成(Image付き)
	/// </summary>
	/// <param name="_window_type">枠の種類</param>
	/// <param name="_title_type">タイトルの種類</param>
	/// <param name="_height">縦幅</param>
	/// <param name="_buttonA_type">ボタンA</param>
	/// <param name="_buttonB_type">ボタンB</param>
	/// <param name="_base_path">Imageファイルパス</param>
	/// <param name="_img_path">Imageファイル一時パス</param>
	/// <param name="_img_x">Imageサイズ(X)</param>
	/// <param name="_img_y">Imageサイズ(Y)</param>
    ///-----------------------------------------------------
	public void CreateImagePopup (eWINDOW_TYPE _window_type, eTITLE_TYPE _title_type, int _height,  eBUTTON_TYPE _buttonA_type, eBUTTON_TYPE _buttonB_type , string _base_path , string _img_path , int _img_x , int _img_y )
	{
        if (m_popup_view != null)
        {
            m_popup_view.Call("destroy");
            m_popup_view.Dispose();
            m_popup_view = null;
        }
        m_popup_view = new AndroidJavaObject("com.android.popup.Popup");
        m_popup_view.Call("init", m_receiver.name, CScreen.screenScale, POP_ANIME_FRAME);
        Debug.Log("# CreatePopup / receiver.name : "+ m_popup_view); 

        string footer = FOOTER_FILE_NAME[(int)_window_type];
		string title = TITLE_FILE_NAME_BASE + _title_type;
		string buttonA = null;
		string buttonB = null;
		if (_buttonA_type != eBUTTON_TYPE.none)	{ buttonA = BUTTON_FILE_NAME_BASE + _buttonA_type; }
		if (_buttonB_type != eBUTTON_TYPE.none)	{ buttonB = BUTTON_FILE_NAME_BASE + _buttonB_type; }
		
		// Eleven fields: the same first nine as CreatePopup, then _base_path and _img_path in
		// place of the body text.
		string tempText = string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10}",
		                                HEADER_FILE_NAME, footer, CENTER_FILE_NAME,
		                                TEXT_HEADER_FILE_NAME, TEXT_FOOTER_FILE_NAME, TEXT_CENTER_FILE_NAME,
		                                title,
		                                (buttonA != null) ? buttonA : string.Empty,
		                                (buttonB != null) ? buttonB : string.Empty,
		                                _base_path, _img_path
                                        );

        // Along with the packed string and the height, this passes the image size, the animation
        // frame count again and two literal values.
        m_popup_view.Call("createImagePopup", tempText, _height , _img_x , _img_y,POP_ANIME_FRAME , 10 , 5.0f);
		m_title_type = _title_type;

        if (m_popup_active.ContainsKey(GetInstanceID()) == false)
        {
            m_popup_active.Add(GetInstanceID(), true);
        }
        CCommonManager.Instance.SetActive(true, 0);
	}

    ///-----------------------------------------------------
    /// <summary>
    /// ウェブポップアップ作成
    /// </summary>
    /// <param name="_window_type">枠の種類</param>
    /// <param name="_title_type">タイトルの種類</param>
    /// <param name="_height">縦幅</param>
    /// <param name="_url">ウェブURL</param>
    /// <param name="_buttonA_type">ボタンA</param>
    /// <param name="_buttonB_type">ボタンB</param>
    ///-----------------------------------------------------
    public void CreateWebWindow (eWINDOW_TYPE _window_type, eTITLE_TYPE _title_type, int _height,  string _url , eBUTTON_TYPE _buttonA_type, eBUTTON_TYPE _buttonB_type , Hashtable _tab = null )
	{
        if (m_popup_view != null)
        {
            m_popup_view.Call("destroy");
            m_popup_view.Dispose();
            m_popup_view = null;
        }
        m_popup_view = new AndroidJavaObject("com.android.popup.Popup");
        m_popup_view.Call("init", m_receiver.name, CScreen.screenScale, POP_ANIME_FRAME);

        string footer = FOOTER_FILE_NAME[(int)_window_type];
		string title = TITLE_FILE_NAME_BASE + _title_type;
		string buttonA = null;
		string buttonB = null;
		if (_buttonA_type != eBUTTON_TYPE.none)	{ buttonA = BUTTON_FILE_NAME_BASE + _buttonA_type; }
		if (_buttonB_type != eBUTTON_TYPE.none)	{ buttonB = BUTTON_FILE_NAME_BASE + _buttonB_type; }
		
		// Uses the same ten-field layout as CreatePopup, with the URL in the last field.
		string tempText = string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9}",
		                                HEADER_FILE_NAME, footer, CENTER_FILE_NAME,
		                                TEXT_HEADER_FILE_NAME, TEXT_FOOTER_FILE_NAME, TEXT_CENTER_FILE_NAME,
		                                title,
		                                (buttonA != null) ? buttonA : string.Empty,
		                                (buttonB != null) ? buttonB : string.Empty,
		                                _url);

        // Extra request parameters are flattened into a key=value& string by SetHeaderTable and
        // passed along with the URL.
        string tempTable = SetHeaderTable(_tab);
        m_popup_view.Call("createWebPopup_Header", tempText, _height, tempTable);
		m_title_type = _title_type;

        if (m_popup_active.ContainsKey(GetInstanceID()) == false)
        {
            m_popup_active.Add(GetInstanceID(), true);
        }
        CCommonManager.Instance.SetActive(true, 0);
	}

    ///-----------------------------------------------------
    /// <summary>
    /// ボタン押下
    /// </summary>
    /// <param name="_button_index">0:戻る 1:OK</param>
    ///-----------------------------------------------------
    public void OnButtonDown(string _button_index)
	{
		// int.Parse throws FormatException on a non-numeric string, before any sound, callback or
		// cleanup runs. Index 0 plays the OK sound, and every other index plays the cancel sound.
		int button_index = int.Parse(_button_index);
		if (button_index == 0) {
			CSoundManager.PlayCommonSE_OK ();
		} else {
			CSoundManager.PlayCommonSE_Cancel ();
		}
		// The callback runs while the Java view and m_status are still in place.
		if (OnButtonPressed != null)
		{
			OnButtonPressed(this, button_index);
		}

        Debug.Log("# m_popup_view : " + m_popup_view);
        if (m_popup_view != null)
        {
            // closePopup is used here instead of destroy. Clearing the reference afterwards makes
            // OnDestroy skip its own destroy call.
            m_popup_view.Call("closePopup");
            m_popup_view.Dispose();
            m_popup_view = null;
        }
		
		//ポップアップ上がってたら消す
		if (m_popup_active.ContainsKey(GetInstanceID()) == true)
		{
			m_popup_active.Remove(GetInstanceID());
		}
		
		// Destroying the GameObject triggers OnDestroy, which resets CCommonManager. The table
		// removal there finds nothing, because the entry was already removed above.
		Destroy(gameObject);
	}
	
    ///-----------------------------------------------------
    /// <summary>
    /// URLタップ
    /// </summary>
    /// <param name="_url">URL</param>
    ///-----------------------------------------------------
    public void OnUrlTap(string _url)
	{
		// A tapped URL plays the OK sound, and the URL is handed to CWebApiCommand as a command
		// that is then executed.
		CSoundManager.PlayCommonSE(CSoundManager.CommonSeOK);

        CWebApiCommand.Instance.SetCommand(_url);
		CWebApiCommand.Instance.CommandAction();
	}
	

	public void SetStatus(string _key, object _data)
	{
		// Null keys are ignored, and an existing key is overwritten, so the last value set wins.
		if (_key == null) { return; }
		
		if (m_status.ContainsKey(_key) == true)
		{
			m_status[_key] = _data;
		}
		else
		{
			m_status.Add(_key, _data);
		}

	}

	public void OnReceivedError(string _error)
	{
		// Only the exact string ReceivedError reacts; any other error text is ignored.
		if (_error == "ReceivedError")
		{
			//失敗ポップアップ表示
			CPopup popup = (new GameObject("popup")).AddComponent<CPopup>();
			// Opens a separate CPopup with the error variant and a single retry button, and routes
			// its press to this popup's OnRetryPressed.
			popup.CreatePopup(CPopup.eWINDOW_TYPE.NORMAL, CPopup.eTITLE_TYPE.netfoul, WINDOW_HEIGHT_SMALL, "通信に失敗しました。\n電波の良いところで再度お試しください", CPopup.eBUTTON_TYPE.retry, CPopup.eBUTTON_TYPE.none ,  true);
			popup.OnButtonPressed = OnRetryPressed;
		}
	}
	
	void OnRetryPressed(CPopup _popup, int _index)
	{
		// The retry popup also destroys itself in its own OnButtonDown after this callback
		// returns. reloadWebURL then goes to this popup's still-open Java view.
		Destroy(_popup.gameObject);
        m_popup_view.Call("reloadWebURL");
	}

	public object GetStatus(string _key)
	{
		// A missing key and a key stored with a null value both return null, so callers cannot
		// tell them apart.
		if (_key == null || m_status.ContainsKey(_key) == false)
		{
			return null;
		}
		else
		{
			return m_status[_key];
		}
	}

	private void OnDebugLog (string _log)
	{
		Debug.Log("onDebugLog : " + _log);
	}
	
	//======================================================
	//アクセス可能なプロパティ
	//======================================================
	public eTITLE_TYPE title_type
	{
        // Holds the title type from the last Create call, or none if no Create method has run.
        get { return m_title_type; }
	}

	///-----------------------------------------------------
	///-----------------------------------------------------
	public void Init(string _object_name, float _scale)
	{

	}

    ///-----------------------------------------------------
    /// <summary>
    /// OnDestroy
    /// </summary>
    ///-----------------------------------------------------
    private void OnDestroy()
	{
        // CCommonManager.Instance is only reached when a GameObject named CommonManager is found
        // in the scene.
        if (GameObject.Find("CommonManager") != null )
        {
            CCommonManager.Instance.SetActive(false, 0);
        }

        //ポップアップ上がってたら消す
        if (m_popup_active.ContainsKey(GetInstanceID()) == true)
        {
            m_popup_active.Remove(GetInstanceID());
        }

        // The reference is still set here only when no button press has closed the view; in that
        // case the Java view is destroyed now.
        if (m_popup_view != null)
        {
            m_popup_view.Call("destroy");
            m_popup_view.Dispose();
            m_popup_view = null;
        }
    }

    private string SetHeaderTable(Hashtable _table)
    {
        // Starts from the common parameters that CWebApiPostData.SetCommonHash puts into an empty
        // table, then appends the caller's entries. Each pair becomes key=value&, so the result
        // keeps a trailing ampersand: {a:1} with no common entries gives a=1&. Hashtable order is
        // not defined, and nothing is encoded. A null value throws at ToString, and a non-string
        // key throws at the foreach cast.
        Hashtable tempTable = new Hashtable();
        CWebApiPostData postData = new CWebApiPostData();
        postData.SetCommonHash(tempTable);

        string tempHeader = string.Empty;
        if (tempTable != null)
        {
            foreach (string key in tempTable.Keys)
            {
                tempHeader += key + "=" + tempTable[key].ToString() + "&";
            }
        }
        if (_table != null)
        {
            foreach (string key in _table.Keys)
            {
                tempHeader += key + "=" + _table[key].ToString() + "&";
            }
        }
        return tempHeader;
    }

    private void GetHeaderTableData(Hashtable _table, ref string[] _keys, ref string[] _vals , ref int _num) 
    {
        // Performs the same merge as SetHeaderTable but fills parallel key and value arrays, with
        // _num set to their length. Common entries come before the caller's, and a key present in
        // both appears twice.
        ArrayList tempkeyList = new ArrayList();
        ArrayList tempvalList = new ArrayList();
        Hashtable tempTable = new Hashtable();
        CWebApiPostData postData = new CWebApiPostData();
        postData.SetCommonHash(tempTable);

        if (tempTable != null)
        {
            foreach (string key in tempTable.Keys)
            {
                tempkeyList.Add(key);
                tempvalList.Add(tempTable[key].ToString());
            }
        }
        if (_table != null)
        {
            foreach (string key in _table.Keys)
            {
                tempkeyList.Add(key);
                tempvalList.Add(_table[key].ToString());
            }
        }
        _num = tempkeyList.Count;
        _keys = (string[])tempkeyList.ToArray(typeof(string));
        _vals = (string[])tempvalList.ToArray(typeof(string));

        tempkeyList.Clear();
        tempvalList.Clear();
    }

    private string[] GetHeaderTableValue(Hashtable _table)
    {
        ArrayList vallist = new ArrayList();
        Hashtable tempTable = new Hashtable();
        CWebApiPostData postData = new CWebApiPostData();
        postData.SetCommonHash(tempTable);

        if (tempTable != null)
        {
            foreach (string key in tempTable.Keys)
            {
            }
        }
        if (_table != null)
        {
            foreach (string key in _table.Keys)
            {
            }
        }
        string[] valuestr = (string[])vallist.ToArray(typeof(string));
        return valuestr;
    }
    
    ///-----------------------------------------------------
    /// <summary>
    /// Start
    /// </summary>
    ///-----------------------------------------------------
    void Start ()
	{
	
	}

    ///-----------------------------------------------------
    /// <summary>
    /// Update
    /// </summary>
    ///-----------------------------------------------------
    void Update ()
	{
	
	}
}
