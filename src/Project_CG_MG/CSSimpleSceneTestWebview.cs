// *******************************************************
//
// @file	CSSimpleSceneTestWebview.cs
// @brief	Web表示に関する検証シーン
//
// *******************************************************
using UnityEngine;
using System.Collections;
using System.Text;  // Encoding


/////////////////////////////////////////////////
////// Webview Test シーン管理クラス
/////////////////////////////////////////////////
public class CSSimpleSceneTestWebview : CSceneBase {

	// 旧タブの高さ
	private const float VIEW_SIZE_LEFT = 0.0f;
	private const float VIEW_SIZE_RIGHT = 0.0f;
	// 表示するビューのアドレス
	private string m_Url;
	// WebviewObject
	private WebViewObject m_webViewObject;

	// 初期起動
	protected override void _Start () {

		// The web view is created and starts loading first, and then the UnderMenu scene is loaded
		// additively, so its objects join this scene instead of replacing it.
		InitWebView();
		Application.LoadLevelAdditive("UnderMenu");
	}

	// update
	protected override void _Update () {
	}

	// Webview 初期化
	void InitWebView(){
		// The view lives on a new GameObject made here, and m_webViewObject holds the only
		// reference this class keeps to it.
		m_webViewObject = new GameObject("WebViewObject").AddComponent<WebViewObject>();
		// The callback only logs each message the page sends back, wrapped as CallFromJS[...], and
		// nothing else in this scene reacts to page messages.
		m_webViewObject.Init(msg =>{
			Debug.Log(string.Format("CallFromJS[{0}]", msg));
			});
		m_webViewObject.SetMargins(0.0f, 0.112f, 0.0f, 0.091f);
		m_webViewObject.SetVisibility(true);


		// Query parameters are collected as string pairs in a Hashtable, and MakeURL combines the
		// page name with this table to build the address loaded below.
		Hashtable makeURLHash = new Hashtable();
		makeURLHash.Add("character_key","CHR_DK_SYOU");
		makeURLHash.Add("skipbro", "0");
		
		makeURLHash.Add("_debug", "0xF");
		m_Url = CWebViewMakeURL.Instance.MakeURL("mypage", makeURLHash);
		
		// Loading starts only after Init has set the callback, so messages from the page already
		// have somewhere to go.
		m_webViewObject.LoadURL(m_Url);
	}
}

/////////////////////////////////////////////////
////// Sample Test シーン管理クラス
/////////////////////////////////////////////////
public class CSceneAnimationTest : CSceneBase
{
	/// <summary>
	/// Assigned in the inspector. _Start calls Setup on it without a null check, so the scene needs
	/// it set.
	/// </summary>
	[SerializeField]
	private CAnimation m_Animation;

	// 初期起動
	protected override void _Start()
	{
		// Setup gets a fixed animation key and number once at start. _Update is empty, so this
		// scene does nothing more after this call.
		m_Animation.Setup("ANM_INTIMACYPOINT_UP", 123);
	}

	// update
	protected override void _Update()
	{
	}
}

/////////////////////////////////////////////////
////// フェードのテスト シーン管理クラス
/////////////////////////////////////////////////
public class CSceneFadeViewTest : CSceneBase {

	// 旧タブの高さ
	private const float VIEW_SIZE_LEFT = 0.0f;
	private const float VIEW_SIZE_RIGHT = 0.0f;
	// 表示するビューのアドレス
	private string m_Url;
	// WebviewObject
	private WebViewObject m_webViewObject;
	/// <summary>
	/// Step counter for the fade sequence: 0 waits to fade out, 1 waits to fade in, and 2 means
	/// both have run. As an int field it starts at 0.
	/// </summary>
	private int param;
	// 初期起動
	protected override void _Start () {
		// The web view is built the same way as in the Webview test scene before
		// CWaitAnime.waitStart is called.
		InitWebView();
		CWaitAnime.waitStart();
	}
	protected override void _Update () {
		// The fade object is looked up by name on every frame. If it is absent, the else branch
		// logs nofade! on each frame and param never advances.
		GameObject hoge = GameObject.Find("FadeObject");
		if(hoge != null)
		{
			CFadeAnime script = hoge.GetComponent<CFadeAnime>();
			// A new fade starts only after the previous one reports its end, so the steps run in
			// sequence: a fade out with 5.0f, then a fade in with 5.0f, then nothing, because
			// param 2 matches no branch.
			if(script.IsFadeAnimeEnd())
			{
				if(param == 0)
				{
					Debug.Log("fadeOut!");
					script.StartFadeOutAnime(5.0f, CCommonManager.eCOMMON_HEADER_TYPE.HEADER_AND_ITEMS, CCommonManager.eCOMMON_FOOTER_TYPE.MENU_TAB, 0.0f, 0.0f);
					param = 1;
				}
				else if(param == 1)
				{
					Debug.Log("fadeIn!");
					script.StartFadeInAnime(5.0f, CCommonManager.eCOMMON_HEADER_TYPE.HEADER_AND_ITEMS, CCommonManager.eCOMMON_FOOTER_TYPE.MENU_TAB, 0.0f, 0.0f);
					param = 2;
				}
			}
		}
		else
		{
			Debug.Log("nofade!");
		}
	}
	// Webview 初期化
	void InitWebView(){
		m_webViewObject = new GameObject("WebViewObject").AddComponent<WebViewObject>();
		m_webViewObject.Init(msg =>{
			Debug.Log(string.Format("CallFromJS[{0}]", msg));
			});
		m_webViewObject.SetMargins(0.0f, 0.112f, 0.0f, 0.091f);
		m_webViewObject.SetVisibility(true);


		Hashtable makeURLHash = new Hashtable();
		makeURLHash.Add("character_key","CHR_DK_SYOU");
		makeURLHash.Add("skipbro", "0");
		makeURLHash.Add("_debug", "0xF");
		
		m_Url = CWebViewMakeURL.Instance.MakeURL("mypage", makeURLHash);
		
		m_webViewObject.LoadURL(m_Url);
	}
}

/////////////////////////////////////////////////
////// スクロールのテスト シーン管理クラス
/////////////////////////////////////////////////
public class CSceneScroll : MonoBehaviour {
	/// <summary>
	/// Set in Start only when an object named Scroll Nomal Horizon exists. Update uses it without a
	/// check, so that object must be in the scene.
	/// </summary>
	private CScrollNormal m_Scroll;
	public CScrollManager m_ScrollManager;
	
	void Start () {
		GameObject hoge = GameObject.Find("Scroll Nomal Horizon");
		if(hoge != null)
		{
			m_Scroll = hoge.GetComponent<CScrollNormal>();
		}
	}
	
	void Update () {

		// Each press of A loads Prefab/SampleItem from Resources, instantiates it ten times and
		// appends every instance to the scroll list.
		if(Input.GetKeyDown(KeyCode.A))
		{
			for(int i = 0; i < 10; i++)
			{
				GameObject obj = Instantiate(Resources.Load ("Prefab/SampleItem")) as GameObject;
				m_Scroll.AddObject(obj);
			}
			
			// Every object in the scroll's list is activated, parented under the scroll's
			// transform and placed at local position (1,1,1) before the layout runs.
			foreach(GameObject obj in m_Scroll.GetList())
			{
				obj.SetActive(true);
				obj.transform.parent = m_Scroll.transform;
				obj.transform.localPosition = new Vector3(1.0f,1.0f,1.0f);
			}
	
			// Once the items are parented, the layout is recomputed, the scroll rate is set to 0
			// and the scroll area is rebuilt, in that order.
			m_Scroll.SetLayout();
			m_Scroll.SetScrollRate(0.0f);
			m_Scroll.CreateScrollArea();
		}
	}
}


/////////////////////////////////////////////////
////// Live2Dのテスト シーン管理クラス
/////////////////////////////////////////////////
public class Entrance_Live2D : MonoBehaviour
{
	//CLive2DManager_ADVのテストかどうか
	public bool Mode_ADV = true;

	//初期化
	void Start()
	{
		// Mode_ADV is read here to choose which singleton manager gets Init. OnGUI reads it again
		// on each call to pick the matching set of buttons.
		if(Mode_ADV)
			CLive2DManager_ADV.Instance.Init();
		else
			CLive2DManager_CMN.Instance.Init();
	}
	//更新
	void Update()
	{
	}

	//操作部分
	void OnGUI()
	{
		if (Mode_ADV)
		{
			Entrance_ADV();
		}
		else
		{
			Entrance_CMN();
		}
	}
	
	//CLive2DManager_ADVのテスト用
	void Entrance_ADV()
	{	
		// The left column drives the model named maki. GUI.Button returns true only for the event
		// of the click, so each command is sent once per click even though OnGUI runs several
		// times per frame.
		if(GUI.Button(new Rect(5, 300, 100, 50), "first"))
		{
			// The command is a LIVE2D(...) string of comma-separated key=value pairs. Its name
			// value is what the later commands and Delete use to refer to the same model.
			string b = "LIVE2D(alpha=0,endAlpha=1,time=300,name=maki,filename=MOD_MAKI_A,mouth=MTN_MOU_MAKI_3S,neutral=MTN_NEU_MAKI_M01,scale=1.2,posX=-650,posY=-100)";
			CLive2DManager_ADV.Instance.SetLive2DCommand(b);
		}
		if(GUI.Button(new Rect(5, 350, 100, 50), "motion"))
		{
			//モーション再生
			string a = "LIVE2D(name=maki,mouth=MTN_MOU_MAKI_2,neutral=MTN_NEU_MAKI_M04)";
			CLive2DManager_ADV.Instance.SetLive2DCommand(a);
		}
		if(GUI.Button(new Rect(5, 400, 100, 50), "alpha 0"))
		{
			string a = "name=maki,endAlpha=0,time=200";

			CLive2DManager_ADV.Instance.SetLive2DCommand(a);
		}
		if(GUI.Button(new Rect(5, 450, 100, 50), "delete"))
		{
			string a = "name=maki";
			// Delete takes the same key=value form, here with only the name.
			CLive2DManager_ADV.Instance.Delete(a);
		}

		// The right column mirrors the left one for takeru. An x of Screen.width-105 makes a
		// 100-wide button end 5 pixels from the right edge, matching the 5-pixel inset of the left
		// column.
		if(GUI.Button(new Rect(UnityEngine.Screen.width-105, 300, 100, 50), "first"))
		{
			string a = "LIVE2D(alpha=0,endAlpha=1,time=300,name=takeru,filename=MOD_TAKERU_A,mouth=MTN_MOU_TAKERU_0001,neutral=MTN_NEU_TAKERU_M02,scale=1.2,posX=-650,posY=-100)";

			CLive2DManager_ADV.Instance.SetLive2DCommand(a);
		}
		if(GUI.Button(new Rect(UnityEngine.Screen.width-105, 350, 100, 50), "motion"))
		{
			// Unlike the left motion button, this one sends a full command with filename, scale
			// 1.5 and posY -200, not only the mouth and neutral keys.
			string a = "LIVE2D(alpha=0,endAlpha=1,time=300,name=takeru,filename=MOD_TAKERU_A,mouth=MTN_MOU_TAKERU_2,neutral=MTN_NEU_TAKERU_M01,scale=1.5,posX=-650,posY=-200)";

			CLive2DManager_ADV.Instance.SetLive2DCommand(a);
		}
		if(GUI.Button(new Rect(UnityEngine.Screen.width-105, 400, 100, 50), "alpha 0"))
		{
			string a = "name=takeru,endAlpha=0,time=200";

			CLive2DManager_ADV.Instance.SetLive2DCommand(a);
		}
		if(GUI.Button(new Rect(UnityEngine.Screen.width-105, 450, 100, 50), "delete"))
		{
			string a = "name=takeru";
			CLive2DManager_ADV.Instance.Delete(a);
		}
	}
	
	//CLive2DManager_CMNのテスト用
	void Entrance_CMN()
	{
		// Load sits at the top of a single column at x 5. The motion buttons below run from y 100
		// to y 520 in steps of 60, and each is 50 tall, which leaves a 10-pixel gap between
		// buttons.
		if(GUI.Button(new Rect(5, 10, 100, 50), "Load"))
		{
			CLive2DManager_CMN.Instance.LoadJsonData("CHR_DK_HIBIKI", "IRL_HIBIKI_C", 1);
		}

		if(GUI.Button(new Rect(5, 100, 100, 50), "IN_ROOM"))
		{
			CLive2DManager_CMN.Instance.PlayMotion("IN_ROOM", -1);
		}

		if(GUI.Button(new Rect(5, 160, 100, 50), "TALK_1"))
		{
			CLive2DManager_CMN.Instance.PlayMotion("TALK_1", -1);
		}

		if(GUI.Button(new Rect(5, 220, 100, 50), "TALK_2"))
		{
			CLive2DManager_CMN.Instance.PlayMotion("TALK_2", -1);
		}

		if(GUI.Button(new Rect(5, 280, 100, 50), "TALK_3"))
		{
			CLive2DManager_CMN.Instance.PlayMotion("TALK_3", -1);
		}

		if(GUI.Button(new Rect(5, 340, 100, 50), "TALK_4"))
		{
			CLive2DManager_CMN.Instance.PlayMotion("TALK_4", -1);
		}

		if(GUI.Button(new Rect(5, 400, 100, 50), "TALK_5"))
		{
			CLive2DManager_CMN.Instance.PlayMotion("TALK_5", -1);
		}

		if(GUI.Button(new Rect(5, 460, 100, 50), "TOUCH_BODY"))
		{
			CLive2DManager_CMN.Instance.PlayMotion("TOUCH_BODY", -1);
		}

		if(GUI.Button(new Rect(5, 520, 100, 50), "TOUCH_FACE"))
		{
			CLive2DManager_CMN.Instance.PlayMotion("TOUCH_FACE", -1);
		}
	}
}
