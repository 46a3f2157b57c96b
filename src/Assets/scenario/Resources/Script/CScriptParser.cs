/*
 * Runs a line-based adventure script in Unity. LoadScript reads the script text, splits it into
 * lines, restores any saved progress through DataLoad and starts the ScriptUpdate coroutine.
 * ScriptUpdate passes each line to GetCommand, which collects plain text, parses 【name】 lines,
 * skips comments and labels, and routes "*" lines through Command to the Command_* handlers. Each
 * handler returns an eState that tells the loop what to wait for, such as a fade, a BGM load,
 * character animation, a server reply or a movie. A blank line shows the collected text and pauses
 * the loop through m_messageWait until a click, auto mode or skip mode clears it. Commands that
 * change lasting scene state are recorded in m_save so that DataSave can write them and DataLoad
 * can replay them to rebuild the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Object = UnityEngine.Object;

/// <summary>
/// Awake fetches CScriptParserDebug, CScriptDirectory, CHistory and CScriptAPI from this same
/// GameObject. MenuRireki and HistoryClose also use a BoxCollider on it, so all of these components
/// must be present.
/// </summary>
public class CScriptParser : MonoBehaviour
{
	/// <summary>
	/// Holds the script lines produced by LoadScript. m_TextIndex, JumpCommand, FinishFunc and the
	/// saved m_save.index all index into this array.
	/// </summary>
	private string[] m_Text;
	/// <summary>
	/// Holds the line being processed. ScriptUpdate advances it after each line, and JumpCommand
	/// moves it to a label line.
	/// </summary>
	private int m_TextIndex;
	/// <summary>
	/// Holds script variables set by NUMBER: string names mapped to boxed ints. CHECK_NUM_* and
	/// PASS read them, and ConvertFullText receives the table when message text is prepared.
	/// </summary>
	private Hashtable m_NUMBER;

	/// <summary>
	/// While this is true, ScriptUpdate does nothing but yield each frame. A finished text block or
	/// SELECT_START sets it, and a click, AutoMessage, skip mode or a choice click clears it.
	/// </summary>
	public bool m_messageWait;
	/// <summary>
	/// Collects plain text lines until the blank line that displays them. It is also saved as TEXT
	/// so that a restored session can show the pending message again.
	/// </summary>
	private string m_DispText;
	private string m_DispName;
	public bool m_messageAuto;
	public bool m_messageSkip;
	/// <summary>
	/// Holds the save record. Command stores raw command strings in it, and DataSave adds the live
	/// character and Live2D state before writing it.
	/// </summary>
	private CAdventureSaveLoadManager.stSaveDataFormat m_save;
	private CScriptParserStruct.sCommandQUAKE m_Quake;

	//SELECT
	private CSelectWindow m_SelectWindowList;
	
	/// <summary>
	/// Together with CSceneAdventure.mainStory, this decides whether the stop button is shown (see
	/// enableStopButton).
	/// </summary>
	[SerializeField]
	private bool _skipON;

	[SerializeField]
	private Transform _menuRootShift;

	/// <summary>
	/// Gives the distance the menu root slides. It is one row per configured row, plus one extra
	/// row when the stop button is shown. For example, a row size of 80 with 4 rows gives 320, or
	/// 400 with the stop button.
	/// </summary>
	private int _menuScrollSize
	{
		get
		{
			int menuScrollSize = _menuScrollSizeOne * _menuScrollSizeNum;
			if (this.enableStopButton())
			{
				menuScrollSize += _menuScrollSizeOne;
			}
			return menuScrollSize;
		}
	}

	[SerializeField]
	private UILabelExt _mes_window;

	/// <summary>
	/// Holds the speaker-name label. Awake creates it from _mes_name_prefab and parents it under
	/// the message window's "Name" child.
	/// </summary>
	private UILabelExt _mes_name;

	[SerializeField]
	private UILabelExt _mes_name_prefab;

	[SerializeField]
	private float _skip_wait = 0.2f;
	/// <summary>
	/// Sets the duration used for the scene fade-in at start and the fade-out when the script ends.
	/// ScriptUpdate also waits this long before checking that the fade-out has finished.
	/// </summary>
	[SerializeField]
	private float _fade_wait = 1.0f;
	/// <summary>
	/// LoadScript looks this up by the object name "FadeObject". It is the scene-level fade; the
	/// FADE_OUT and FADE_IN script commands drive m_ScriptFade instead.
	/// </summary>
	public CFadeAnime m_Fade;
	
	/// <summary>
	/// Passed to CSelectWindow as the vertical spacing between choice buttons.
	/// </summary>
	[SerializeField]
	private int _selectInterval;

	[SerializeField]
	private Vector2 _selectMessageOffset;

	[SerializeField]
	private int _selectMessageSize;

	[SerializeField]
	private Object _selectPrefab;
	
	[SerializeField]
	private GameObject _selectObject;
	
	[SerializeField]
	private Object _facePrefab;
	[SerializeField]
	private Object _faceRenderPrefab;
	[SerializeField]
	private Object _bgPrefab;
	[SerializeField]
	private Object _stillPrefab;
	[SerializeField]
	private Object _imagePrefab;
	[SerializeField]
	private Object _effectPrefab;
	[SerializeField]
	private Object _live2dPrefab;

	[SerializeField]
	private Vector2 _mesWindowCenterPos;

	[SerializeField]
	private CMessage _mesWindow;

	/// <summary>
	/// Holds the running MessageUpdate coroutine, or null when no message is animating. ScreenClick
	/// uses it to choose between finishing the animation and advancing.
	/// </summary>
	private Coroutine m_mesupdate;

	/// <summary>
	/// Stays true until the script finishes in ScriptUpdate or FinishFunc. Other code reads it
	/// through GetEnable.
	/// </summary>
	private bool m_ScriptUpdate;

	public bool ScriptStop
	{
		get
		{
			return m_ScriptStop;
		}
	}
	/// <summary>
	/// ContinueBack sets this when the player leaves the story. ScriptUpdate then breaks out of its
	/// loop and skips the finish request and the save deletion.
	/// </summary>
	public bool m_ScriptStop;

	public string CharacterKey
	{
		get
		{
			return m_save.character_key;
		}
	}
	
	public void SetCharacterKey(string _key)
	{
		m_save.character_key = _key;
	}
	
	/// <summary>
	/// These two strings keep the last displayed name and text. They are added to m_save's history
	/// lists once the player moves past the message.
	/// </summary>
	private CHistory m_History;
	private string m_History_Name;
	private string m_History_Text;
	
	private CScriptParserDebug m_Debug;
	private CScriptDirectory m_Directory;
	private CScriptAPI m_API;

	/// <summary>
	/// These are layer containers that Awake finds by path under the root and window panels. Each
	/// kind has a front and a back parent, chosen by a command's page.
	/// </summary>
	private Transform m_FrontBG;
	private Transform m_BackBG;
	private Transform m_FrontChara;
	private Transform m_BackChara;
	[SerializeField]
	private Transform m_RenderChara;
	private Transform m_FrontStill;
	private Transform m_BackStill;
	private Transform m_FrontImage;
	private Transform m_BackImage;
	private Transform m_FrontEffect;
	private Transform m_BackEffect;
	private Transform m_FrontLive2D;
	private Transform m_BackLive2D;

	/// <summary>
	/// Holds plain CScriptLive2D objects that record each LIVE2D command's parameters, so DataSave
	/// can rebuild the command. The model itself is driven through CLive2DManager_ADV.
	/// </summary>
	private Transform m_FrontLive2D_Save;
	private Transform m_BackLive2D_Save;

	[SerializeField]
	private CAnimation m_Animation;

	[SerializeField]
	private CScriptFade m_ScriptFade;

	[SerializeField]
	private GameObject _menuRoot;
	[SerializeField]
	private int _menuScrollSizeOne;
	[SerializeField]
	private int _menuScrollSizeNum;
	[SerializeField]
	private int _menuScrollSpeed;

	[SerializeField]
	private CCameraShift _panel_Root;
	[SerializeField]
	private CCameraShift _panel_History;
	[SerializeField]
	private CCameraShift _panel_Window;

	/// <summary>
	/// Not read in the code shown; QUAKE finds "QuakeBG" under _panel_Root directly.
	/// </summary>
	private Transform m_QuakeBG;
	
	private string m_target_key;
	private string m_scenario_key;

	/// <summary>
	/// Holds the pending VoicePlay coroutine. VoicePlay clears it once playback starts, so
	/// AutoMessage and VoiceStop wait for it to become null.
	/// </summary>
	private IEnumerator m_voice_start;
	private string m_voice_filename;
	
	/// <summary>
	/// Holds the pending SEPlay coroutine. SEPlay clears it after starting or finishing playback,
	/// and SEStop stops it early when a timed loop is still running.
	/// </summary>
	private IEnumerator m_se_start;
	private string m_se_name;

	/// <summary>
	/// Holds the BGMStop_Wait coroutine while a BGM fades out. BGMPlay waits until this is null
	/// before loading a new track.
	/// </summary>
	private IEnumerator m_bgm_stop;
	private string m_bgm_name;

	/// <summary>
	/// Queues the animations to play after the current one. playSerialAnimation fills it, and
	/// ScriptUpdate drains it in order.
	/// </summary>
	private ArrayList m_animationList;

	[SerializeField]
	private Object animPrefab;
	[SerializeField]
	private Transform animPanel;

	/// <summary>
	/// Caches sibling components and the layer transforms, builds the name label and creates an
	/// empty save record. This must run before LoadScript, which relies on all of them.
	/// </summary>
	private void Awake()
	{
		this.m_voice_start = null;
		this.m_se_start = null;
		this.m_voice_filename = string.Empty;
		this.m_se_name = string.Empty;
		this.m_bgm_stop = null;
		this.m_Debug = base.GetComponent<CScriptParserDebug>();
		this.m_Directory = base.GetComponent<CScriptDirectory>();
		this.m_History = base.GetComponent<CHistory>();
		// CHistory is initialised here, before DataLoad or GetCommand can add entries to it.
		this.m_History.Init();
		this.m_History_Name = string.Empty;
		this.m_History_Text = string.Empty;
		this.m_API = base.GetComponent<CScriptAPI>();
		this.m_FrontBG = this._panel_Root.transform.Find("QuakeBG/ForwardBG");
		this.m_BackBG = this._panel_Root.transform.Find("QuakeBG/BackBG");
		this.m_FrontChara = this._panel_Root.transform.Find("QuakeChara/ForwardChara");
		this.m_BackChara = this._panel_Root.transform.Find("QuakeChara/BackChara");
		this.m_FrontStill = this._panel_Root.transform.Find("QuakeChara/ForwardStill");
		this.m_BackStill = this._panel_Root.transform.Find("QuakeChara/BackStill");
		this.m_FrontImage = this._panel_Window.transform.Find("QuakeWindow/ForwardImage");
		this.m_BackImage = this._panel_Window.transform.Find("QuakeWindow/BackImage");
		this.m_FrontEffect = this._panel_Root.transform.Find("QuakeChara/ForwardEffect");
		this.m_BackEffect = this._panel_Root.transform.Find("QuakeChara/BackEffect");
		this.m_FrontLive2D = this._panel_Root.transform.Find("QuakeChara/ForwardLive2D");
		this.m_BackLive2D = this._panel_Root.transform.Find("QuakeChara/BackLive2D");
		this.m_FrontLive2D_Save = this._panel_Root.transform.Find("QuakeChara/ForwardLive2D_Save");
		this.m_BackLive2D_Save = this._panel_Root.transform.Find("QuakeChara/BackLive2D_Save");
		
		// Instantiates the name label from the prefab.
		this._mes_name = UnityEngine.Object.Instantiate(this._mes_name_prefab) as UILabelExt;
		this._mes_name.name = "Name";
		Transform transform = this._mes_name.transform;
		Vector3 localPosition = transform.localPosition;
		Quaternion localRotation = transform.localRotation;
		Vector3 localScale = transform.localScale;
		// Setting parent keeps the world transform. The local position, rotation and scale are
		// saved beforehand and written back so the prefab's local layout survives the reparenting.
		transform.parent = this._mesWindow.transform.Find("Name");
		transform.localPosition = localPosition;
		transform.localRotation = localRotation;
		transform.localScale = localScale;
		this.m_ScriptUpdate = true;
		this.m_ScriptStop = false;

		// m_NUMBER is created only here, and LoadScript does not clear it. Variables therefore
		// carry across a GO_TO that loads another file.
		this.m_NUMBER = new Hashtable();
		this.m_save = new CAdventureSaveLoadManager.stSaveDataFormat();
		// alloc prepares the save record's lists, which Command and DataLoad later add to.
		this.m_save.alloc();
	}
	
	/// <summary>
	/// Returns true when either the serialized _skipON flag or the global main-story flag is set.
	/// </summary>
	private bool enableStopButton()
	{
		return this._skipON || CSceneAdventure.mainStory;
	}
	
	/// <summary>
	/// Loads a script and starts it. When called from GO_TO while ScriptUpdate is already running,
	/// only the text and position change: the index is set to -1, DataLoad is skipped and no second
	/// coroutine starts. The loop's next increment then brings the index to 0.
	/// </summary>
	public void LoadScript(string _path, string _target_key, string _scenario_key, TextAsset _text = null)
	{
		Debug.Log(_scenario_key);
		CCharaFace.CountInit();
		this.m_target_key = _target_key;
		this.m_scenario_key = _scenario_key;
		// a GO_TO from the running ScriptUpdate: only the text changes, and that loop goes on at its first line
		bool running = this.m_Text != null;
		// When the stop button is shown, the button group moves down one row, but only on the
		// first load. A GO_TO reload skips the move so the group does not keep drifting.
		if (this.enableStopButton())
		{
			Transform transform = this._menuRoot.transform.Find("Button/Shift");
			Vector3 localPosition = transform.localPosition;
			localPosition = new Vector3(localPosition.x, localPosition.y - (running ? 0f : (float)this._menuScrollSizeOne), localPosition.z);
			transform.localPosition = localPosition;
		}
		else
		{
			this._menuRoot.transform.Find("Button/Stop").gameObject.SetActive(false);
		}
		// Puts the menu root at y = _menuScrollSize. ScreenClick treats this position as the state
		// in which clicks advance text, and y = 0 as the state in which a click slides the menu
		// back.
		Vector3 localPosition2 = this._menuRoot.transform.localPosition;
		localPosition2 = new Vector3(localPosition2.x, (float)this._menuScrollSize, localPosition2.z);
		this._menuRoot.transform.localPosition = localPosition2;
		this.m_Fade = GameObject.Find("FadeObject").GetComponent<CFadeAnime>();

		// Shows the script panels and parks the history panel off-screen, in case a previous
		// session left history open.
		this.ChangePanelPosition(false);

		string text = null;
		if (_text == null)
		{
			// In local mode the directory path may contain the literal token
			// "Application.dataPath", which is replaced by the real data path. A read failure is
			// logged and LoadScript returns without changing any state.
			if (this.m_Directory.isLocal)
			{
				string str = this.m_Directory.GetScenarioScriptPath() + _path + ".txt";
				str = str.Replace("Application.dataPath", Application.dataPath);
				FileInfo fileInfo = new FileInfo(str);
				try
				{
					using (StreamReader streamReader = new StreamReader(fileInfo.OpenRead(), Encoding.UTF8))
					{
						text = streamReader.ReadToEnd();
					}
				}
				catch (Exception obj)
				{
					Debug.Log(obj);
					return;
				}
			}
			else
			{
				// Outside local mode the same path is read through CScriptResource.LoadString. A
				// null result stops the load at the check below.
				string str2 = this.m_Directory.GetScenarioScriptPath() + _path + ".txt";
				str2 = str2.Replace("Application.dataPath", Application.dataPath);
				text = CScriptResource.LoadString(str2, true);
				Debug.Log(str2);
			}
		}
		else
		{
			// A TextAsset passed by the caller replaces file loading entirely.
			text = _text.text;
		}
		if (text == null)
		{
			return;
		}
		Debug.LogF("Script\n:" + text);

		// Splits in two passes so both CRLF and LF endings work. The first pass splits on "\r\n",
		// then splits each piece on "\n" and counts the results; the second pass copies them into
		// an array of exactly that size. For example, "a\r\nb\nc" becomes ["a","b","c"]. A lone
		// "\r" stays in its line, and GetCommand treats a line of just "\r" as blank.
		ArrayList a = new ArrayList();
        string[] data = System.Text.RegularExpressions.Regex.Split(text, "\r\n");
        int count = 0;

        for (int i = 0; i < data.Length; i++)
        {
			string[] tmpData = System.Text.RegularExpressions.Regex.Split(data[i], "\n");
			a.Add(tmpData);
            count += tmpData.Length;
        }

        m_Text = new string[count];
        count = 0;

        for (int i = 0; i < data.Length; i++)
        {
            string[] tmpData = (string[])a[i];

            for (int j = 0; j < tmpData.Length; j++)
            {
				m_Text[count++] = tmpData[j];
            }
        }

        m_DispName = string.Empty;
		m_DispText = string.Empty;
		this.m_TextIndex = 0;
		this.m_messageWait = false;
		// These setters also update the screen-sleep setting and the auto indicator on the window,
		// so they are assigned through the properties rather than the fields.
		this.messageAuto = false;
		this.messageSkip = false;
		// A fresh choice list is created on each load, so choices from a previous file are
		// dropped. Sprites that were already instantiated are not destroyed here.
		this.m_SelectWindowList = new CSelectWindow(this._selectObject.transform, base.gameObject, this._selectInterval);
		this.m_mesupdate = null;
		this.m_ScriptUpdate = true;

		this.m_TextIndex = running ? -1 : 0;
		// On a first load this tries the "BACKUP" slot first and then the slot named by the
		// current character key. DataLoad sets m_TextIndex to the saved index when it finds data.
		bool flag = running || this.DataLoad(null);
		if (!flag && !this.DataLoad(this.m_save.character_key))
		{
			Debug.Log("Load Error");
		}
		GameObject gameObject = GameObject.Find("SceneManagerObject");
		if (gameObject != null)
		{
			CSceneManager component = gameObject.GetComponent<CSceneManager>();
			if (component != null)
			{
				// A "BeginFlag" of true forces the script to start from the first line even after
				// a save was restored. The flag is cleared so that it applies only once.
				object obj2 = component.getNextSceneData("BeginFlag");
				if (obj2 != null)
				{
					bool flag2 = (bool)obj2;
					if (flag2)
					{
						this.m_TextIndex = 0;
					}
					component.clearSceneData("BeginFlag");
				}
			}
		}
		if (!running)
		{
			// The coroutine is started by name, which lets DebugFinish stop it by the same name.
			base.StartCoroutine("ScriptUpdate");
		}
	}

	public void UnloadScript()
	{
	}

	/// <summary>
	/// Waits one frame and then ends.
	/// </summary>
	private IEnumerator TextWait()
	{
		yield return null;
		yield break;
	}

	/// <summary>
	/// Keeps the text between the first "(" and the last ")". For example, "BG(name=bg,filename=a)"
	/// becomes "name=bg,filename=a". If either bracket is missing, that side is left as it is.
	/// </summary>
	private string CommandCut(string _text)
	{
		if (_text.Contains("("))
		{
			_text = _text.Substring(_text.IndexOf("(") + 1);
		}
		if (_text.Contains(")"))
		{
			_text = _text.Substring(0, _text.LastIndexOf(")"));
		}
		return _text;
	}

	/// <summary>
	/// Splits arguments on commas that are not inside braces, tracking the depth with a counter.
	/// For example, "color={1,2,3},time=500" gives ["color={1,2,3}", "time=500"]. Empty pieces
	/// between commas are kept, but a trailing empty piece is not added. A "}" without a matching
	/// "{" drives the depth negative, and from then on no comma splits.
	/// </summary>
	private ArrayList TextSplit(string _command)
	{
		ArrayList arrayList = new ArrayList();
		string text = string.Empty;
		int num = 0;
		for (int i = 0; i < _command.Length; i++)
		{
			if (_command[i] == ',' && num == 0)
			{
				arrayList.Add(text);
				text = string.Empty;
			}
			else
			{
				text += _command[i];
				if (_command[i] == '{')
				{
					num++;
				}
				if (_command[i] == '}')
				{
					num--;
				}
			}
		}
		if (text != string.Empty)
		{
			arrayList.Add(text);
		}
		return arrayList;
	}

	/// <summary>
	/// Each Get* mapper below compares exact lowercase words and returns a fixed default for any
	/// other input. Misspelled script values therefore fall back silently instead of failing.
	/// </summary>
	private CScriptParserStruct.eRepeatType GetRepeatType(string _text)
	{
		if (_text == "roundtrip")
		{
			return CScriptParserStruct.eRepeatType.Roundtrip;
		}
		return CScriptParserStruct.eRepeatType.Restart;
	}
	private CScriptParserStruct.eEaseType GetEaseType(string _text)
	{
		if (_text == "in")
		{
			return CScriptParserStruct.eEaseType.In;
		}
		if (_text == "out")
		{
			return CScriptParserStruct.eEaseType.Out;
		}
		if (_text == "inout")
		{
			return CScriptParserStruct.eEaseType.Inout;
		}
		return CScriptParserStruct.eEaseType.None;
	}
	private CScriptParserStruct.ePage GetPage(string _text)
	{
		if (_text == "back")
		{
			return CScriptParserStruct.ePage.Back;
		}
		return CScriptParserStruct.ePage.Front;
	}
	private CScriptParserStruct.eSpace GetSpace(string _text)
	{
		if (_text == "left")
		{
			return CScriptParserStruct.eSpace.Left;
		}
		if (_text == "right")
		{
			return CScriptParserStruct.eSpace.Right;
		}
		return CScriptParserStruct.eSpace.Center;
	}
	private bool GetBool(string _text)
	{
		return _text == "true";
	}

	/// <summary>
	/// Returns 0 for text that is not an integer. Log has an empty body, so the bad value is not
	/// reported anywhere.
	/// </summary>
	private int GetInt(string _text)
	{
		int num;
		if (!int.TryParse(_text, out num))
		{
			this.Log(_text);
			return 0;
		}
		return int.Parse(_text);
	}
	/// <summary>
	/// Parses with the invariant culture so that "0.5" reads the same on any device locale. Unlike
	/// GetInt, invalid text throws a FormatException.
	/// </summary>
	private float GetFloat(string _text)
	{
		return float.Parse(_text, System.Globalization.CultureInfo.InvariantCulture);
	}
	/// <summary>
	/// Parses like GetFloat and clamps the result into 0..1. For example, 1.4 becomes 1 and -0.2
	/// becomes 0.
	/// </summary>
	private float GetFloatOne(string _text)
	{
		float num = float.Parse(_text, System.Globalization.CultureInfo.InvariantCulture);
		if (num < 0f)
		{
			num = 0f;
		}
		if (1f < num)
		{
			num = 1f;
		}
		return num;
	}
	/// <summary>
	/// Returns Right for anything other than left, up or down.
	/// </summary>
	private CScriptParserStruct.eVector GetVector(string _command)
	{
		CScriptParserStruct.eVector result = CScriptParserStruct.eVector.Right;
		switch (_command)
		{
		case "left":
			result = CScriptParserStruct.eVector.Left;
			break;
		case "right":
			result = CScriptParserStruct.eVector.Right;
			break;
		case "up":
			result = CScriptParserStruct.eVector.Up;
			break;
		case "down":
			result = CScriptParserStruct.eVector.Down;
			break;
		}
		return result;
	}

	private CScriptParserStruct.eTransitionType GetTransitionType(string _command)
	{
		CScriptParserStruct.eTransitionType result = CScriptParserStruct.eTransitionType.Fade;
		switch (_command)
		{
		case "push":
			result = CScriptParserStruct.eTransitionType.Push;
			break;
		case "slide":
			result = CScriptParserStruct.eTransitionType.Slide;
			break;
		case "fade":
			result = CScriptParserStruct.eTransitionType.Fade;
			break;
		}
		return result;
	}

	/// <summary>
	/// The accepted words are matched exactly as spelled, including "multipiled" and "devided". Any
	/// other word means Equal, which is plain assignment in NUMBER.
	/// </summary>
	private CScriptParserStruct.eCalc GetCalc(string _command)
	{
		CScriptParserStruct.eCalc result = CScriptParserStruct.eCalc.Equal;
		switch (_command)
		{
		case "plus":
			result = CScriptParserStruct.eCalc.Plus;
			break;
		case "minus":
			result = CScriptParserStruct.eCalc.Minus;
			break;
		case "multipiled":
			result = CScriptParserStruct.eCalc.Multipiled;
			break;
		case "devided":
			result = CScriptParserStruct.eCalc.Devided;
			break;
		case "equal":
			result = CScriptParserStruct.eCalc.Equal;
			break;
		case "random":
			result = CScriptParserStruct.eCalc.RandomNum;
			break;
		}
		return result;
	}
	private CScriptParserStruct.eComp GetComp(string _command)
	{
		CScriptParserStruct.eComp result = CScriptParserStruct.eComp.Equal;
		switch (_command)
		{
		case "high":
			result = CScriptParserStruct.eComp.High;
			break;
		case "highEqual":
			result = CScriptParserStruct.eComp.HighEqual;
			break;
		case "equal":
			result = CScriptParserStruct.eComp.Equal;
			break;
		case "lowEqual":
			result = CScriptParserStruct.eComp.LowEqual;
			break;
		case "low":
			result = CScriptParserStruct.eComp.Low;
			break;
		}
		return result;
	}
	private CScriptParserStruct.eQuakeType GetQuake(string _command)
	{
		CScriptParserStruct.eQuakeType result = CScriptParserStruct.eQuakeType.All;
		switch (_command)
		{
		case "all":
			result = CScriptParserStruct.eQuakeType.All;
			break;
		case "bg":
			result = CScriptParserStruct.eQuakeType.BG;
			break;
		case "window":
			result = CScriptParserStruct.eQuakeType.Window;
			break;
		}
		return result;
	}
	private CScriptParserStruct.eWindowType GetWindowType(string _command)
	{
		CScriptParserStruct.eWindowType result = CScriptParserStruct.eWindowType.Alpha;
		switch (_command)
		{
		case "alpha":
			result = CScriptParserStruct.eWindowType.Alpha;
			break;
		case "slide":
			result = CScriptParserStruct.eWindowType.Slide;
			break;
		}
		return result;
	}
	/// <summary>
	/// Removes braces and parentheses, splits on commas and reads the first three parts as r, g and
	/// b. For example, "{255,128,0}" gives r=255, g=128, b=0. Fewer than three parts throws an
	/// IndexOutOfRangeException; a part that is not a number becomes 0 through GetInt.
	/// </summary>
	private CScriptParserStruct.sCommandColor GetColor(string _command)
	{
		CScriptParserStruct.sCommandColor result = default(CScriptParserStruct.sCommandColor);
		_command = _command.Replace("{", string.Empty);
		_command = _command.Replace("}", string.Empty);
		_command = _command.Replace(")", string.Empty);
		_command = _command.Replace("(", string.Empty);
		string[] array = _command.Split(new char[]
			{
				','
			});
		result.r = this.GetInt(array[0]);
		result.g = this.GetInt(array[1]);
		result.b = this.GetInt(array[2]);
		return result;
	}
	/// <summary>
	/// Resets a command's fields to markers that mean "not given by the script": -10000 for
	/// positions and scale, -1 for alpha and wait. EndCommandPosition and the wait defaulting in
	/// the handlers test for exactly these values. Repeat is 1, ease power is 1 and the page is
	/// Front.
	/// </summary>
	private void InitCommandPosition(ref CScriptParserStruct.sCommandCommon common)
	{
		common.name = string.Empty;
		common.filename = string.Empty;
		common.posX = -10000;
		common.posY = -10000;
		common.endX = -10000;
		common.endY = -10000;
		common.anchorX = 0;
		common.anchorY = 0;
		common.curve = false;
		common.alpha = -1f;
		common.endAlpha = -1f;
		common.scale = -10000f;
		common.endScale = -10000f;
		common.time = 0;
		common.repeat = 1;
		common.repeatType = CScriptParserStruct.eRepeatType.Restart;
		common.wait = -1;
		common.easeType = CScriptParserStruct.eEaseType.None;
		common.easePower = 1;
		common.page = CScriptParserStruct.ePage.Front;
	}
	/// <summary>
	/// Makes an unset end position equal to the start position, so the object does not move. For
	/// example, posX=100 with no endX gives endX=100.
	/// </summary>
	private void EndCommandPosition(ref CScriptParserStruct.sCommandCommon common)
	{
		if (common.endX == -10000)
		{
			common.endX = common.posX;
		}
		if (common.endY == -10000)
		{
			common.endY = common.posY;
		}
	}

	/// <summary>
	/// Fills the shared fields from one key=value pair. Unknown keys are ignored, and repeatType
	/// and easeType are accepted without being stored. There is no "page" key, so every command
	/// keeps page Front.
	/// </summary>
	private void UpdateCommandPosition(ref CScriptParserStruct.sCommandCommon common, string _commandname, string _command)
	{
		switch (_commandname)
		{
		case "name":
			common.name = _command;
			break;
		case "filename":
			common.filename = _command;
			break;
		case "posX":
			common.posX = this.GetInt(_command);
			break;
		case "posY":
			common.posY = this.GetInt(_command);
			break;
		case "endX":
			common.endX = this.GetInt(_command);
			break;
		case "endY":
			common.endY = this.GetInt(_command);
			break;
		case "anchorX":
			common.anchorX = this.GetInt(_command);
			break;
		case "anchorY":
			common.anchorY = this.GetInt(_command);
			break;
		case "curve":
			common.curve = this.GetBool(_command);
			break;
		case "alpha":
			common.alpha = this.GetFloat(_command);
			break;
		case "endAlpha":
			common.endAlpha = this.GetFloat(_command);
			break;
		case "scale":
			common.scale = this.GetFloat(_command);
			break;
		case "endScale":
			common.endScale = this.GetFloat(_command);
			break;
		case "time":
			common.time = this.GetInt(_command);
			break;
		case "repeat":
			common.repeat = this.GetInt(_command);
			break;
		case "repeatType":
			break;
		case "wait":
			common.wait = this.GetInt(_command);
			break;
		case "easeType":
			break;
		case "easePower":
			common.easePower = this.GetInt(_command);
			break;
		}
	}

	/// <summary>
	/// Reads only the time and wait keys, both in milliseconds. Other keys are ignored.
	/// </summary>
	private void UpdateCommandTime(ref CScriptParserStruct.sCommandTime _time, string _commandname, string _command)
	{
		switch (_commandname)
		{
		case "time":
			_time.time = this.GetInt(_command);
			break;
		case "wait":
			_time.wait = this.GetInt(_command);
			break;
		}
	}

	/// <summary>
	/// Reads "pattern.json" from the character's folder, with FileInfo in local mode or
	/// CFileManager otherwise. It returns null when no text was read, and otherwise the parsed JSON
	/// as a Hashtable.
	/// </summary>
	private Hashtable LoadPattern(string _path)
	{
		_path = m_Directory.GetCharaPath() + _path + "/pattern.json";

		string text;
		if (this.m_Directory.isLocal)
		{
			FileInfo fileInfo = new FileInfo(_path);
			StreamReader streamReader = new StreamReader(fileInfo.OpenRead());
			text = streamReader.ReadToEnd();
			streamReader.Close();
		}
		else
		{
			text = CFileManager.LoadString(_path, false);
		}

		if (text == null)
		{
			return null;
		}
		Hashtable jsonHashtable = CJsonmap.getData(text);
		return jsonHashtable;
	}

	/// <summary>
	/// Creates or updates the background. The arguments are parsed over the defaults, an existing
	/// object with the same name is reused, and otherwise the prefab is instantiated. The handler
	/// returns the delay in seconds through _wait.
	/// </summary>
	private CScriptParserStruct.eState Command_BG(string _text, ref float _wait, bool _empty)
	{
		_wait = 0f;
		CScriptParserStruct.sCommandBG commandBG = default(CScriptParserStruct.sCommandBG);
		_text = this.CommandCut(_text);
		ArrayList arrayList = this.TextSplit(_text);
		this.InitCommandPosition(ref commandBG.common);
		commandBG.common.name = "bg";
		commandBG.common.filename = string.Empty;
		// Each argument is split on "=", and array[1] is read without a check. An argument without
		// "=" (including an empty one) therefore throws an IndexOutOfRangeException here and in
		// every handler below that uses this pattern.
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			switch (key = array[0])
			{
			case "posArray":
				break;
			case "statusArray":
				break;
			default:
				this.UpdateCommandPosition(ref commandBG.common, array[0], array[1]);
				break;
			}
		}
		this.EndCommandPosition(ref commandBG.common);
		this.m_Debug.bg = "BG = " + commandBG.common.filename;
		// During replay from a save (_empty), the background appears at once: it gets no delay and
		// a 1 ms animation.
		if (_empty)
		{
			commandBG.common.wait = 0;
			commandBG.common.time = 1;
		}
		Transform transform;
		if (commandBG.common.page == CScriptParserStruct.ePage.Front)
		{
			transform = this.m_FrontBG;
		}
		else
		{
			transform = this.m_BackBG;
		}
		CScriptBG cscriptBG = null;
		bool flag = false;
		// Looking up an existing object by name makes a repeated BG command move or restyle the
		// current background instead of stacking a new one.
		Transform transform2 = this.m_FrontBG.Find(commandBG.common.name);
		if (transform2 == null)
		{
			transform2 = this.m_BackBG.Find(base.name);
		}
		if (transform2 == null)
		{
			cscriptBG = (UnityEngine.Object.Instantiate(this._bgPrefab) as GameObject).GetComponent<CScriptBG>();
			// Marks the object as new. The Set* calls below receive this flag to tell a first
			// placement from a change.
			flag = true;
		}
		else
		{
			cscriptBG = transform2.GetComponent<CScriptBG>();
		}
		cscriptBG.parent = transform;
		// An empty filename keeps the current image, so a BG command can move or fade the
		// background without reloading it.
		if (commandBG.common.filename != string.Empty)
		{
			cscriptBG.image = CScriptResource.LoadBG(this.m_Directory, commandBG.common.filename);
			cscriptBG.filename = commandBG.common.filename;
		}

		cscriptBG.UpdateParam();
		this.m_Debug.bg = commandBG.common.filename;

		cscriptBG.SetPosition(commandBG.common.posX, commandBG.common.posY, commandBG.common.endX, commandBG.common.endY, flag);
		cscriptBG.name = commandBG.common.name;
		cscriptBG.SetScale(commandBG.common.scale, commandBG.common.endScale, flag);
		cscriptBG.SetAlpha(commandBG.common.alpha, commandBG.common.endAlpha, flag);
		cscriptBG.SetTime(commandBG.common.time);
		// A wait that was not given defaults to the animation time and is converted from
		// milliseconds to seconds. For example, time=500 gives a 0.5 s pause in ScriptUpdate.
		if (commandBG.common.wait == -1)
		{
			commandBG.common.wait = commandBG.common.time;
		}
		_wait = (float)commandBG.common.wait / 1000f;
		return CScriptParserStruct.eState.None;
	}
	/// <summary>
	/// Destroys the background with the given name, defaulting to "bg" to match BG's default. The
	/// front layer is searched first, then the back; an unknown name does nothing.
	/// </summary>
	private CScriptParserStruct.eState Command_BG_DELETE(string _text, bool _empty)
	{
		_text = this.CommandCut(_text);
		string b = string.Empty;
		ArrayList arrayList = this.TextSplit(_text);
		b = "bg";
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			if ((key = array[0]) != null)
			{
				if (key == "name")
				{
					b = array[1];
				}
			}
		}
		this.m_Debug.bg = b;
		Transform transform = this.m_FrontBG.Find(b);
		if (transform == null)
		{
			transform = this.m_BackBG.Find(b);
		}
		if (transform != null)
		{
			UnityEngine.Object.Destroy(transform.gameObject);
		}
		return CScriptParserStruct.eState.None;
	}
	/// <summary>
	/// Creates or updates a character. If the character's base_image.png is missing on disk, the
	/// handler returns at once without creating anything. It always returns CharaAnimationWait, so
	/// ScriptUpdate then waits for every character's animation.
	/// </summary>
	private CScriptParserStruct.eState Command_CHARA(string _text, ref float _wait, bool _empty)
	{
		this.Log(_text);
		_wait = 0f;
		CScriptParserStruct.sCommandCHARA sCommandCHARA = default(CScriptParserStruct.sCommandCHARA);
		_text = this.CommandCut(_text);
		this.InitCommandPosition(ref sCommandCHARA.common);
		sCommandCHARA.common.name = "chara";
		sCommandCHARA.face = string.Empty;
		ArrayList arrayList = this.TextSplit(_text);
		sCommandCHARA.space = CScriptParserStruct.eSpace.None;
		sCommandCHARA.endSpace = CScriptParserStruct.eSpace.None;
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			switch (key = array[0])
			{
			case "face":
				sCommandCHARA.face = array[1];
				break;
			case "posArray":
				break;
			case "statusArray":
				break;
			case "space":
				sCommandCHARA.space = this.GetSpace(array[1]);
				break;
			case "endSpace":
				sCommandCHARA.endSpace = this.GetSpace(array[1]);
				break;
			case "filename":
				{
					string b = string.Empty;
					b = CFileManager.GetPath(m_Directory.GetCharaPath() + array[1] + "/base_image.png", false);
					if (!File.Exists(b.Replace("file://", string.Empty)))
					{
						return CScriptParserStruct.eState.CharaAnimationWait;
					}
					sCommandCHARA.common.filename = array[1];
					break;
				}
			default:
				this.UpdateCommandPosition(ref sCommandCHARA.common, array[0], array[1]);
				break;
			}
		}
		// Screen slots are only worked out when endSpace is given. In that case an unset posX or
		// endX counts as 0, and endY copies posY.
		if (sCommandCHARA.endSpace != CScriptParserStruct.eSpace.None)
		{
			if (sCommandCHARA.common.posY != -10000 && sCommandCHARA.common.endY == -10000)
			{
				sCommandCHARA.common.endY = sCommandCHARA.common.posY;
			}
			if (sCommandCHARA.common.posX == -10000)
			{
				sCommandCHARA.common.posX = 0;
			}
			if (sCommandCHARA.common.endX == -10000)
			{
				sCommandCHARA.common.endX = 0;
			}
			// With both space and endSpace, the left, center and right slots sit at 0, 240 and
			// 480, and endX is shifted by the difference. For example, space=left with
			// endSpace=right and no endX gives endX = 0 + 480 - 0 = 480. Space=right with
			// endSpace=left gives 0 - 480 = -480.
			if (sCommandCHARA.space != CScriptParserStruct.eSpace.None)
			{
				int num2 = 0;
				switch (sCommandCHARA.space)
				{
				case CScriptParserStruct.eSpace.Center:
					num2 = 240;
					break;
				case CScriptParserStruct.eSpace.Right:
					num2 = 480;
					break;
				default:
					num2 = 0;
					break;
				}
				switch (sCommandCHARA.endSpace)
				{
				case CScriptParserStruct.eSpace.Center:
					sCommandCHARA.common.endX += 240 - num2;
					break;
				case CScriptParserStruct.eSpace.Right:
					sCommandCHARA.common.endX += 480 - num2;
					break;
				default:
					sCommandCHARA.common.endX -= num2;
					break;
				}
			}
			else
			{
				// With only endSpace, endX is absolute around the virtual screen centre, with a
				// 180 offset for the sides. For example, if VirtualWidth were 640, left, center
				// and right would give 140, 320 and 500.
				switch (sCommandCHARA.endSpace)
				{
				case CScriptParserStruct.eSpace.Left:
					sCommandCHARA.common.endX = CScreen.VirtualWidth / 2 - 180;
					break;
				case CScriptParserStruct.eSpace.Center:
					sCommandCHARA.common.endX = CScreen.VirtualWidth / 2;
					break;
				case CScriptParserStruct.eSpace.Right:
					sCommandCHARA.common.endX = CScreen.VirtualWidth / 2 + 180;
					break;
				}
			}
		}
		// During replay the character appears without animation, but the parsed wait is kept.
		if (_empty)
		{
			sCommandCHARA.common.time = 1;
		}
		this.m_Debug.chara = "CHARA" + sCommandCHARA.common.name;
		Transform transform;
		if (sCommandCHARA.common.page == CScriptParserStruct.ePage.Front)
		{
			transform = this.m_FrontChara;
		}
		else
		{
			transform = this.m_BackChara;
		}
		// Only the parent selected by page is searched, so a character is found or created on that
		// page alone.
		Transform transform2 = transform.Find(sCommandCHARA.common.name);
		bool flag;
		CCharaFace component;
		if (transform2 != null)
		{
			component = transform2.GetComponent<CCharaFace>();
			flag = false;
		}
		else
		{
			// A new character needs a filename. Without one the handler returns None and nothing
			// is created.
			if (sCommandCHARA.common.filename == string.Empty)
			{
				Debug.Log("NONE");
				return CScriptParserStruct.eState.None;
			}
			// A new character gets two objects: the face object and a render object under
			// m_RenderChara. It starts at the origin before SetPosition moves it.
			component = (UnityEngine.Object.Instantiate(this._facePrefab) as GameObject).transform.GetComponent<CCharaFace>();
			GameObject gameObject = UnityEngine.Object.Instantiate(this._faceRenderPrefab) as GameObject;
			gameObject.transform.parent = this.m_RenderChara;
			component.renderObject = gameObject;
			component.parent = transform;
			component.SetStartPosition(new Vector3(0f, 0f), new Vector3(0f, 0f));
			flag = true;
		}
		if (sCommandCHARA.common.filename != string.Empty)
		{
			// The texture and face pattern are reloaded only when the filename changes. Commands
			// that just change face or position reuse what is loaded.
			if (component.filename != sCommandCHARA.common.filename)
			{
				component.baseTexture = CScriptResource.LoadCHARA(this.m_Directory, sCommandCHARA.common.filename);
				Hashtable hashtable = this.LoadPattern(sCommandCHARA.common.filename);
				// Without a pattern file, Create is skipped and only the base texture is assigned.
				if (hashtable != null)
				{
					component.Create(sCommandCHARA, hashtable, this.m_Directory);
				}
			}
			component.charaname = sCommandCHARA.common.name;
		}
		component.filename = sCommandCHARA.common.filename;
		if (sCommandCHARA.space != CScriptParserStruct.eSpace.None)
		{
			component.SetSpace(sCommandCHARA.space);
		}
		if (sCommandCHARA.face != string.Empty)
		{
			component.SetFace(sCommandCHARA.face);
		}
		component.UpdateParam();
		component.SetPosition(sCommandCHARA.common.posX, sCommandCHARA.common.posY, sCommandCHARA.common.endX, sCommandCHARA.common.endY, flag);
		component.SetAlpha(sCommandCHARA.common.alpha, sCommandCHARA.common.endAlpha, flag);
		component.SetScale(sCommandCHARA.common.scale, sCommandCHARA.common.endScale, flag);
		component.SetTime(sCommandCHARA.common.time);
		// A wait that was not given defaults to the animation time, in milliseconds.
		if (sCommandCHARA.common.wait == -1)
		{
			sCommandCHARA.common.wait = sCommandCHARA.common.time;
		}
		_wait = (float)sCommandCHARA.common.wait / 1000f;
		return CScriptParserStruct.eState.CharaAnimationWait;
	}

	/// <summary>
	/// Removes the character with the given name, defaulting to "chara". The front layer is
	/// searched first, then the back. The checks below skip the page containers themselves.
	/// </summary>
	private CScriptParserStruct.eState Command_CHARA_DELETE(string _text, bool _empty)
	{
		_text = this.CommandCut(_text);
		string text = string.Empty;
		ArrayList arrayList = this.TextSplit(_text);
		text = "chara";
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			if ((key = array[0]) != null)
			{
				if (key == "name")
				{
					text = array[1];
				}
			}
		}
		this.m_Debug.chara = "CHARA" + text;
		Transform transform = this.m_FrontChara.Find(text);
		if (transform == null)
		{
			transform = this.m_BackChara.Find(text);
		}
		if (transform != null)
		{
			if (transform != this.m_FrontChara)
			{
				if (transform != this.m_BackChara)
				{
					GameObject gameObject = transform.gameObject;
					CCharaFace component = gameObject.GetComponent<CCharaFace>();
					component.parent = null;
					if (component != null)
					{
						// Detaching first matters because Destroy only takes effect at the end of
						// the frame. Once detached, the character no longer counts as a child in
						// DataSave or CharaWait during that frame.
						transform.parent = null;
						UnityEngine.Object.Destroy(transform.gameObject);
					}
				}
			}
		}
		return CScriptParserStruct.eState.None;
	}

	/// <summary>
	/// Drives a Live2D model through CLive2DManager_ADV and mirrors the parameters on a placeholder
	/// under m_FrontLive2D_Save, which DataSave later turns back into a command. The model is
	/// always parented to the front Live2D layer; page is not used.
	/// </summary>
	private CScriptParserStruct.eState Command_LIVE2D(string _text, ref float _wait, bool _empty)
	{
		_wait = 0f;
		CScriptParserStruct.sCommandLive2D sCommandLive2D = default(CScriptParserStruct.sCommandLive2D);
		_text = this.CommandCut(_text);
		this.InitCommandPosition(ref sCommandLive2D.common);
		sCommandLive2D.action = string.Empty;
		sCommandLive2D.mouth = string.Empty;
		sCommandLive2D.neutral = string.Empty;
		// Both slots default to Center, which adds no horizontal offset.
		sCommandLive2D.space = CScriptParserStruct.eSpace.Center;
		sCommandLive2D.endSpace = CScriptParserStruct.eSpace.Center;
		ArrayList arrayList = this.TextSplit(_text);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			switch (key = array[0])
			{
			case "action":
				sCommandLive2D.action = array[1];
				break;
			case "mouth":
				sCommandLive2D.mouth = array[1];
				break;
			case "neutral":
				sCommandLive2D.neutral = array[1];
				break;
			case "posArray":
				break;
			case "statusArray":
				break;
			case "space":
				sCommandLive2D.space = this.GetSpace(array[1]);
				break;
			case "endSpace":
				sCommandLive2D.endSpace = this.GetSpace(array[1]);
				break;
			default:
				this.UpdateCommandPosition(ref sCommandLive2D.common, array[0], array[1]);
				break;
			}
		}
		this.EndCommandPosition(ref sCommandLive2D.common);
		this.m_Debug.live2D_name = "Live2D = " + sCommandLive2D.common.filename;
		this.m_Debug.live2D_action = sCommandLive2D.action;
		this.m_Debug.live2D_mouth = sCommandLive2D.mouth;
		this.m_Debug.live2D_neutral = sCommandLive2D.neutral;
		Debug.Log("# Live2D Create:" + _text);
		if (_empty)
		{
			sCommandLive2D.common.time = 0;
		}

		// Left and right shift both the start and end X by 240 for the manager. The placeholder
		// below receives the positions without this shift.
		int x = 0;
		switch (sCommandLive2D.space)
		{
		case CScriptParserStruct.eSpace.Left:
			x = -240;
			break;
		case CScriptParserStruct.eSpace.Right:
			x = 240;
			break;
		}
		// During replay the time ends up as 1 ms; this assignment comes after the earlier one that
		// set it to 0.
		if (_empty)
		{
			sCommandLive2D.common.time = 1;
		}
		if (sCommandLive2D.common.wait == -1)
		{
			sCommandLive2D.common.wait = sCommandLive2D.common.time;
		}

		// The manager receives the parent, then the model and motions, then scale and position,
		// then alpha with the fade time.
		CLive2DManager_ADV.Instance.SetParent(m_FrontLive2D);
		CLive2DManager_ADV.Instance.SetModelMotion(sCommandLive2D.common.name, sCommandLive2D.common.filename
				, sCommandLive2D.action, sCommandLive2D.mouth, sCommandLive2D.neutral);

		CLive2DManager_ADV.Instance.SetScalePosition(sCommandLive2D.common.name, sCommandLive2D.common.scale, sCommandLive2D.common.endScale
		        , sCommandLive2D.common.posX + x, sCommandLive2D.common.endX + x, sCommandLive2D.common.posY, sCommandLive2D.common.endY);
		CLive2DManager_ADV.Instance.SetAlpha(sCommandLive2D.common.name, sCommandLive2D.common.alpha, sCommandLive2D.common.endAlpha,sCommandLive2D.common.time);

		_wait = (float)sCommandLive2D.common.wait / 1000f;
		{
			CScriptLive2D cscriptLive2D;
			bool flag = false;
			Transform transform3;
			// One placeholder exists per model name. A new one starts at the origin and is flagged
			// as new for the Set* calls.
			transform3 = m_FrontLive2D_Save.Find(sCommandLive2D.common.name);
			if (transform3 != null)
			{
				cscriptLive2D = transform3.gameObject.GetComponent<CScriptLive2D>();
			}
			else
			{
				GameObject gameObject = new GameObject();
				gameObject.name = sCommandLive2D.common.name;
				gameObject.AddComponent<CScriptLive2D>();
				gameObject.transform.parent = m_FrontLive2D_Save;
				transform3 = gameObject.transform;
				cscriptLive2D = transform3.GetComponent<CScriptLive2D>();
				cscriptLive2D.SetStartPosition(new Vector3(0f, 0f), new Vector3(0f, 0f));
				flag = true;
			}
			cscriptLive2D.filename = sCommandLive2D.common.filename;
			cscriptLive2D.neutral = sCommandLive2D.neutral;
			cscriptLive2D.mouth = sCommandLive2D.mouth;
			cscriptLive2D.action = sCommandLive2D.action;

			cscriptLive2D.UpdateParam();

			cscriptLive2D.SetPosition(sCommandLive2D.common.posX, sCommandLive2D.common.posY, sCommandLive2D.common.endX, sCommandLive2D.common.endY, flag);
			cscriptLive2D.SetAlpha(sCommandLive2D.common.alpha, sCommandLive2D.common.endAlpha, flag);
			cscriptLive2D.SetScale(sCommandLive2D.common.scale, sCommandLive2D.common.endScale, flag);
			cscriptLive2D.SetTime(sCommandLive2D.common.time);
			Debug.Log("Command_LIVE2D:" + _wait);
		}
		return CScriptParserStruct.eState.None;
	}
	/// <summary>
	/// Removes a Live2D model and its save placeholder by name; the name defaults to empty. During
	/// replay nothing is removed.
	/// </summary>
	private CScriptParserStruct.eState Command_LIVE2D_DELETE(string _text, bool _empty)
	{
		_text = this.CommandCut(_text);
		string text = string.Empty;
		ArrayList arrayList = this.TextSplit(_text);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			if ((key = array[0]) != null)
			{
				if (key == "name")
				{
					text = array[1];
				}
			}
		}

		m_Debug.live2D_name = text;
		Debug.Log("Live2D Delete:" + text);
		if (!_empty)
		{
			CLive2DManager_ADV.Instance.DeleteLive2D(text);

			Transform transform;
			transform = this.m_FrontLive2D_Save.Find(text);
			if (transform != null)
			{
				transform.parent = null;
				UnityEngine.Object.Destroy(transform.gameObject);
			}
		}
		return CScriptParserStruct.eState.None;
	}
	/// <summary>
	/// Creates or updates a still image, defaulting to the name "still". Wait is not defaulted to
	/// time here, so an unset wait gives -0.001 s, and ScriptUpdate only pauses when the wait is
	/// above 0.
	/// </summary>
	private CScriptParserStruct.eState Command_STILL(string _text, ref float _wait, bool _empty)
	{
		Debug.Log("Command_STILL");
		_wait = 0f;
		CScriptParserStruct.sCommandSTILL sCommandSTILL = default(CScriptParserStruct.sCommandSTILL);
		_text = this.CommandCut(_text);
		this.InitCommandPosition(ref sCommandSTILL.common);
		sCommandSTILL.common.filename = string.Empty;
		sCommandSTILL.common.name = "still";
		ArrayList arrayList = this.TextSplit(_text);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			switch (key = array[0])
			{
			case "posArray":
				break;
			case "statusArray":
				break;
			default:
				this.UpdateCommandPosition(ref sCommandSTILL.common, array[0], array[1]);
				break;
			}
		}
		this.EndCommandPosition(ref sCommandSTILL.common);
		this.m_Debug.still = "STILL = " + sCommandSTILL.common.filename;
		Transform transform;
		if (sCommandSTILL.common.page == CScriptParserStruct.ePage.Front)
		{
			transform = this.m_FrontStill;
		}
		else
		{
			transform = this.m_BackStill;
		}
		CScriptStill cscriptStill = null;
		Transform transform2 = this.m_FrontStill.Find(sCommandSTILL.common.name);
		if (transform2 == null)
		{
			transform2 = this.m_BackStill.Find(sCommandSTILL.common.name);
		}
		bool flag = false;
		// The parent is set only when the object is created. A later STILL with a different page
		// leaves an existing still where it is.
		if (transform2 == null)
		{
			cscriptStill = (UnityEngine.Object.Instantiate(this._stillPrefab) as GameObject).GetComponent<CScriptStill>();
			cscriptStill.parent = transform;
			flag = true;
		}
		else
		{
			cscriptStill = transform2.GetComponent<CScriptStill>();
		}
		if (sCommandSTILL.common.filename != string.Empty)
		{
			cscriptStill.image = CScriptResource.LoadSTILL(this.m_Directory, sCommandSTILL.common.filename);
			cscriptStill.filename = sCommandSTILL.common.filename;
		}
		Debug.Log("STILL_Create:" + sCommandSTILL.common.filename + " " + cscriptStill.image.width);
		cscriptStill.UpdateParam();
		cscriptStill.SetPosition(sCommandSTILL.common.posX, sCommandSTILL.common.posY, sCommandSTILL.common.endX, sCommandSTILL.common.endY, flag);
		// During replay the still appears without animation.
		if (_empty)
		{
			sCommandSTILL.common.time = 1;
		}
		cscriptStill.imagename = sCommandSTILL.common.name;
		cscriptStill.name = sCommandSTILL.common.name;
		cscriptStill.SetScale(sCommandSTILL.common.scale, sCommandSTILL.common.endScale, flag);
		cscriptStill.SetAlpha(sCommandSTILL.common.alpha, sCommandSTILL.common.endAlpha, flag);
		cscriptStill.SetTime(sCommandSTILL.common.time);
		_wait = (float)sCommandSTILL.common.wait / 1000f;
		return CScriptParserStruct.eState.None;
	}

	/// <summary>
	/// Destroys the still with the given name, defaulting to "still". During replay nothing is
	/// removed.
	/// </summary>
	private CScriptParserStruct.eState Command_STILL_DELETE(string _text, bool _empty)
	{
		_text = this.CommandCut(_text);
		string text = "still";
		ArrayList arrayList = this.TextSplit(_text);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			if ((key = array[0]) != null)
			{
				if (key == "name")
				{
					text = array[1];
				}
			}
		}
		this.m_Debug.still = text;
		if (!_empty)
		{
			Transform transform = this.m_FrontStill.Find(text);
			if (transform == null)
			{
				transform = this.m_BackStill.Find(text);
			}
			if (transform != null)
			{
				UnityEngine.Object.Destroy(transform.gameObject);
			}
			return CScriptParserStruct.eState.None;
		}
		return CScriptParserStruct.eState.None;
	}

	/// <summary>
	/// Creates or updates an image on the window panel, defaulting to the name "image". During
	/// replay (_empty) the arguments are parsed but no image is created, and _wait is left as the
	/// caller passed it.
	/// </summary>
	private CScriptParserStruct.eState Command_IMAGE(string _text, ref float _wait, bool _empty)
	{
		CScriptParserStruct.sCommandIMAGE sCommandIMAGE = default(CScriptParserStruct.sCommandIMAGE);
		_text = this.CommandCut(_text);
		this.InitCommandPosition(ref sCommandIMAGE.common);
		sCommandIMAGE.common.filename = string.Empty;
		sCommandIMAGE.common.endScale = -10000f;
		sCommandIMAGE.common.name = "image";
		ArrayList arrayList = this.TextSplit(_text);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			switch (key = array[0])
			{
			case "posArray":
				break;
			case "statusArray":
				break;
			default:
				this.UpdateCommandPosition(ref sCommandIMAGE.common, array[0], array[1]);
				break;
			}
		}
		this.EndCommandPosition(ref sCommandIMAGE.common);
		this.m_Debug.image = "IMAGE = " + sCommandIMAGE.common.name;
		if (!_empty)
		{
			Transform transform;
			if (sCommandIMAGE.common.page == CScriptParserStruct.ePage.Front)
			{
				transform = this.m_FrontImage;
			}
			else
			{
				transform = this.m_BackImage;
			}
			CScriptImage cscriptImage = null;
			Transform transform2 = this.m_FrontImage.Find(sCommandIMAGE.common.name);
			if (transform2 == null)
			{
				transform2 = this.m_BackImage.Find(sCommandIMAGE.common.name);
			}
			bool flag = false;
			if (transform2 == null)
			{
				Debug.Log("trans null:" + sCommandIMAGE.common.name);
				cscriptImage = (UnityEngine.Object.Instantiate(this._imagePrefab) as GameObject).GetComponent<CScriptImage>();
				cscriptImage.parent = transform;
				flag = true;
			}
			else
			{
				cscriptImage = transform2.GetComponent<CScriptImage>();
			}
			if (sCommandIMAGE.common.filename != string.Empty)
			{
				cscriptImage.image = CScriptResource.LoadIMAGE(this.m_Directory, sCommandIMAGE.common.filename);
				cscriptImage.filename = sCommandIMAGE.common.filename;
			}
			cscriptImage.UpdateParam();
			cscriptImage.SetPosition(sCommandIMAGE.common.posX, sCommandIMAGE.common.posY, sCommandIMAGE.common.endX, sCommandIMAGE.common.endY, flag);
			cscriptImage.imagename = sCommandIMAGE.common.name;
			cscriptImage.name = sCommandIMAGE.common.name;
			Debug.Log(sCommandIMAGE.common.scale);
			cscriptImage.SetScale(sCommandIMAGE.common.scale, sCommandIMAGE.common.endScale, flag);
			cscriptImage.SetAlpha(sCommandIMAGE.common.alpha, sCommandIMAGE.common.endAlpha, flag);
			cscriptImage.SetTime(sCommandIMAGE.common.time);
			// A wait that was not given defaults to the animation time, converted from
			// milliseconds to seconds.
			if (sCommandIMAGE.common.wait == -1)
			{
				sCommandIMAGE.common.wait = sCommandIMAGE.common.time;
			}
			_wait = (float)sCommandIMAGE.common.wait / 1000f;
		}
		return CScriptParserStruct.eState.None;
	}

	/// <summary>
	/// Destroys the image with the given name; the name defaults to empty. During replay nothing is
	/// removed.
	/// </summary>
	private CScriptParserStruct.eState Command_IMAGE_DELETE(string _text, bool _empty)
	{
		_text = this.CommandCut(_text);
		string text = string.Empty;
		ArrayList arrayList = this.TextSplit(_text);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			if ((key = array[0]) != null)
			{
				if (key == "name")
				{
					text = array[1];
				}
			}
		}
		this.m_Debug.image = text;
		if (!_empty)
		{
			Transform transform = this.m_FrontImage.Find(text);
			if (transform == null)
			{
				transform = this.m_BackImage.Find(text);
			}
			if (transform != null)
			{
				UnityEngine.Object.Destroy(transform.gameObject);
			}
			return CScriptParserStruct.eState.None;
		}
		return CScriptParserStruct.eState.None;
	}

	/// <summary>
	/// Creates or updates an effect object. A filename makes CScriptEffect.Setup load that effect;
	/// without one, the effect already on the object is kept.
	/// </summary>
	private CScriptParserStruct.eState Command_EFFECT(string _text, ref float _wait, bool _empty)
	{
		_wait = 0f;
		CScriptParserStruct.sCommandEFFECT sCommandEFFECT = default(CScriptParserStruct.sCommandEFFECT);
		_text = this.CommandCut(_text);
		this.InitCommandPosition(ref sCommandEFFECT.common);
		ArrayList arrayList = this.TextSplit(_text);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			switch (key = array[0])
			{
			case "posArray":
				break;
			case "statusArray":
				break;
			default:
				this.UpdateCommandPosition(ref sCommandEFFECT.common, array[0], array[1]);
				break;
			}
		}
		this.EndCommandPosition(ref sCommandEFFECT.common);
		this.m_Debug.effect = "EFFECT = " + sCommandEFFECT.common.name;
		Transform transform;
		if (sCommandEFFECT.common.page == CScriptParserStruct.ePage.Front)
		{
			transform = this.m_FrontEffect;
		}
		else
		{
			transform = this.m_BackEffect;
		}
		CScriptEffect cscriptEffect = null;
		Transform transform2 = this.m_FrontEffect.Find(sCommandEFFECT.common.name);
		if (transform2 == null)
		{
			transform2 = this.m_BackEffect.Find(sCommandEFFECT.common.name);
		}
		bool flag = false;
		if (transform2 == null)
		{
			Debug.Log("trans null");
			cscriptEffect = (UnityEngine.Object.Instantiate(this._effectPrefab) as GameObject).GetComponent<CScriptEffect>();
			cscriptEffect.parent = transform;
			flag = true;
		}
		else
		{
			cscriptEffect = transform2.GetComponent<CScriptEffect>();
		}
		if (sCommandEFFECT.common.filename != string.Empty)
		{
			cscriptEffect.Setup(sCommandEFFECT.common.filename);
		}
		cscriptEffect.UpdateParam();
		cscriptEffect.SetPosition(sCommandEFFECT.common.posX, sCommandEFFECT.common.posY, sCommandEFFECT.common.endX, sCommandEFFECT.common.endY, flag);
		cscriptEffect.name = sCommandEFFECT.common.name;
		cscriptEffect.SetScale(sCommandEFFECT.common.scale, sCommandEFFECT.common.endScale, flag);
		cscriptEffect.SetAlpha(sCommandEFFECT.common.alpha, sCommandEFFECT.common.endAlpha, flag);
		cscriptEffect.SetTime(sCommandEFFECT.common.time);
		if (sCommandEFFECT.common.wait == -1)
		{
			sCommandEFFECT.common.wait = sCommandEFFECT.common.time;
		}
		_wait = (float)sCommandEFFECT.common.wait / 1000f;
		return CScriptParserStruct.eState.None;
	}

	/// <summary>
	/// Destroys the effect with the given name from the front layer, or else from the back. During
	/// replay nothing is removed.
	/// </summary>
	private CScriptParserStruct.eState Command_EFFECT_DELETE(string _text, bool _empty)
	{
		_text = this.CommandCut(_text);
		string text = string.Empty;
		ArrayList arrayList = this.TextSplit(_text);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			if ((key = array[0]) != null)
			{
				if (key == "name")
				{
					text = array[1];
				}
			}
		}
		this.m_Debug.image = text;
		if (!_empty)
		{
			Transform transform = this.m_FrontEffect.Find(text);
			if (transform == null)
			{
				transform = this.m_BackEffect.Find(text);
			}
			if (transform != null)
			{
				UnityEngine.Object.Destroy(transform.gameObject);
			}
			return CScriptParserStruct.eState.None;
		}
		return CScriptParserStruct.eState.None;
	}

	/// <summary>
	/// Clears the image, character and effect layers; backgrounds, stills and Live2D objects are
	/// left. Destroying by index inside the loops works because Destroy is deferred, so childCount
	/// and the child order do not change during the loop.
	/// </summary>
	private CScriptParserStruct.eState Command_ALL_DELETE(bool _empty)
	{
		if (!_empty)
		{
			for (int i = 0; i < this.m_FrontImage.childCount; i++)
			{
				Transform child = this.m_FrontImage.GetChild(i);
				UnityEngine.Object.Destroy(child.gameObject);
			}
			for (int j = 0; j < this.m_BackImage.childCount; j++)
			{
				Transform child2 = this.m_BackImage.GetChild(j);
				UnityEngine.Object.Destroy(child2.gameObject);
			}
			for (int k = 0; k < this.m_FrontChara.childCount; k++)
			{
				Transform child3 = this.m_FrontChara.GetChild(k);
				UnityEngine.Object.Destroy(child3.gameObject);
			}
			for (int l = 0; l < this.m_BackChara.childCount; l++)
			{
				Transform child4 = this.m_BackChara.GetChild(l);
				UnityEngine.Object.Destroy(child4.gameObject);
			}
			for (int m = 0; m < this.m_FrontEffect.childCount; m++)
			{
				Transform child5 = this.m_FrontEffect.GetChild(m);
				UnityEngine.Object.Destroy(child5.gameObject);
			}
			for (int n = 0; n < this.m_BackEffect.childCount; n++)
			{
				Transform child6 = this.m_BackEffect.GetChild(n);
				UnityEngine.Object.Destroy(child6.gameObject);
			}
		}
		return CScriptParserStruct.eState.None;
	}

	/// <summary>
	/// Reads the type, time and vector keys with the Get* mappers and returns None, so the script
	/// goes on to the next line without waiting.
	/// </summary>
	private CScriptParserStruct.eState Command_TRANSITION(string _text, bool _empty)
	{
		CScriptParserStruct.sCommandTRANSITION sCommandTRANSITION = default(CScriptParserStruct.sCommandTRANSITION);
		_text = this.CommandCut(_text);
		ArrayList arrayList = this.TextSplit(_text);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			switch (key = array[0])
			{
			case "type":
				sCommandTRANSITION.type = this.GetTransitionType(array[1]);
				break;
			case "time":
				sCommandTRANSITION.time = this.GetInt(array[1]);
				break;
			case "vector":
				sCommandTRANSITION.vector = this.GetVector(array[1]);
				break;
			}
		}
		if (!_empty)
		{
		}
		return CScriptParserStruct.eState.None;
	}

	/// <summary>
	/// Reads the fileName and time keys and returns None without waiting.
	/// </summary>
	private CScriptParserStruct.eState Command_TRANSITION_RULE(string _text, bool _empty)
	{
		CScriptParserStruct.sCommandTRANSITION_RULE sCommandTRANSITION_RULE = default(CScriptParserStruct.sCommandTRANSITION_RULE);
		_text = this.CommandCut(_text);
		ArrayList arrayList = this.TextSplit(_text);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			switch (key = array[0])
			{
			case "fileName":
				sCommandTRANSITION_RULE.fileName = array[1];
				break;
			case "time":
				sCommandTRANSITION_RULE.time = this.GetInt(array[1]);
				break;
			}
		}
		if (!_empty)
		{
		}
		return CScriptParserStruct.eState.None;
	}

	/// <summary>
	/// Waits until the SE has loaded, then stops any playback of the same name. With a time in
	/// milliseconds, it loops the SE and stops it after that time; for example, time=2000 plays for
	/// 2 s. Otherwise it plays once (count 1) or uses PlaySELoopCount with the count.
	/// </summary>
	private IEnumerator SEPlay(string _name, float _time = -1f, int _count = 1)
	{
		while (!CSoundManager.LoadCheckSE(_name))
		{
			yield return 0;
		}
		CSoundManager.StopSE(_name);
		Log("SEPlay");
		if (_time != -1f)
		{
			CSoundManager.PlaySELoopCount(_name, 0);
			yield return new WaitForSeconds(_time / 1000f);
			CSoundManager.StopSE(_name);
		}
		else if (_count == 1)
		{
			CSoundManager.PlaySE(_name);
		}
		else
		{
			CSoundManager.PlaySELoopCount(_name, _count);
		}
		// Clearing the handle tells SEStop that nothing is left to cancel.
		m_se_start = null;
		yield break;
	}

	/// <summary>
	/// Loads and plays a sound effect. count defaults to 1 and time to -1, which means no timed
	/// loop. The SE is recorded in m_se_name, which the stop pass in ScriptUpdate uses, except when
	/// count is 0.
	/// </summary>
	private CScriptParserStruct.eState Command_SE(string _text, bool _empty)
	{
		CScriptParserStruct.sCommandSE sCommandSE = default(CScriptParserStruct.sCommandSE);
		_text = this.CommandCut(_text);
		sCommandSE.count = 1;
		sCommandSE.time = -1;
		ArrayList arrayList = this.TextSplit(_text);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			switch (key = array[0])
			{
			case "name":
				sCommandSE.name = array[1];
				break;
			case "filename":
				sCommandSE.filename = array[1];
				break;
			case "time":
				sCommandSE.time = this.GetInt(array[1]);
				break;
			case "count":
				sCommandSE.count = this.GetInt(array[1]);
				break;
			}
		}
		this.m_Debug.se = "SE = " + sCommandSE.name;
		Log("Command_SE");
		if (!_empty)
		{
			string url = CScriptResource.GetSoundPath(sCommandSE.filename);
			CSoundManager.LoadSE_Path(sCommandSE.name, url, true);
			m_se_start = SEPlay(sCommandSE.name, (float)sCommandSE.time, sCommandSE.count);
			if (sCommandSE.count == 0)
			{
				this.m_se_name = string.Empty;
			}
			else
			{
				this.m_se_name = sCommandSE.name;
			}
			base.StartCoroutine(m_se_start);
		}
		return CScriptParserStruct.eState.None;
	}

	/// <summary>
	/// Waits until the named SE has loaded, then stops it.
	/// </summary>
	private IEnumerator SEStop(string _name)
	{
		while (!CSoundManager.LoadCheckSE(_name))
		{
			yield return 0;
		}
		Log("SEPlay");
		CSoundManager.StopSE(_name);
		yield break;
	}

	/// <summary>
	/// Stops the SE at once, and also starts a coroutine that stops it again once it has loaded.
	/// This covers an SE that is still loading when the command runs.
	/// </summary>
	private CScriptParserStruct.eState Command_SE_STOP(string _text, bool _empty)
	{
		CScriptParserStruct.sCommandSE_STOP sCommandSE_STOP = default(CScriptParserStruct.sCommandSE_STOP);
		_text = this.CommandCut(_text);
		ArrayList arrayList = this.TextSplit(_text);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			switch (key = array[0])
			{
			case "name":
				sCommandSE_STOP.name = array[1];
				break;
			}
		}
		CSoundManager.StopSE(sCommandSE_STOP.name);

		if (!_empty)
		{
			base.StartCoroutine("SEStop", sCommandSE_STOP.name);
		}
		return CScriptParserStruct.eState.None;
	}

	/// <summary>
	/// Waits for the voice to load, plays it and clears m_voice_start. AutoMessage and VoiceStop
	/// wait for that handle to become null.
	/// </summary>
	private IEnumerator VoicePlay(string _name)
	{
		while (!CSoundManager.LoadCheckVOICE(_name))
		{
			yield return 0;
		}
		Log("VoicePlay");
		CSoundManager.PlayVOICE(_name);
		m_voice_start = null;
		yield break;
	}
	
	private CScriptParserStruct.eState Command_VOICE(string _text, bool _empty)
	{
		CScriptParserStruct.sCommandVOICE sCommandVOICE = default(CScriptParserStruct.sCommandVOICE);
		_text = this.CommandCut(_text);
		ArrayList arrayList = this.TextSplit(_text);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			if ((key = array[0]) != null)
			{
				if (key == "filename")
				{
					sCommandVOICE.filename = array[1];
				}
			}
		}
		this.m_Debug.voice = "VOICE = " + sCommandVOICE.filename;
		if (!_empty)
		{

			string url = CScriptResource.GetSoundPath(sCommandVOICE.filename);

			if (File.Exists(url.Replace("file://", string.Empty)))
			{
				CSoundManager.LoadVOICE_Path(sCommandVOICE.filename, url, true);
				m_voice_start = VoicePlay(sCommandVOICE.filename);
				m_voice_filename = sCommandVOICE.filename;
				base.StartCoroutine(m_voice_start);
			}
		}
		return CScriptParserStruct.eState.None;
	}

	/// <summary>
	/// Waits for any BGM fade-out coroutine to finish first. Outside replay, it unloads unused
	/// assets and deletes the current BGM before loading the new one, then fades it in over
	/// _fadeTime seconds once loaded.
	/// </summary>
	private IEnumerator BGMPlay(string _path, string _name, float _fadeTime, bool _empty)
	{
		while (!(m_bgm_stop == null))
		{
			yield return 0;
		}
		if (!_empty)
		{
			yield return Resources.UnloadUnusedAssets();
			CSoundManager.DeleteBGM();
		}
		CSoundManager.LoadBGM_Path(_name, _path, true);
		while (!CSoundManager.LoadCheckBGM(_name))
		{
			yield return 0;
		}
		CSoundManager.PlayFadeInBGM(_name, _fadeTime);
		yield break;
	}

	/// <summary>
	/// Starts the BGM and returns BGMWait, so ScriptUpdate waits until the track is playing.
	/// fadeTime is given in milliseconds; for example, 1500 becomes 1.5 s. The track name is kept
	/// in m_bgm_name for that wait.
	/// </summary>
	private CScriptParserStruct.eState Command_BGM(string _text, bool _empty)
	{
		CScriptParserStruct.sCommandBGM sCommandBGM = default(CScriptParserStruct.sCommandBGM);
		_text = this.CommandCut(_text);
		ArrayList arrayList = this.TextSplit(_text);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			switch (key = array[0])
			{
			case "name":
				sCommandBGM.name = array[1];
				break;
			case "filename":
				sCommandBGM.filename = array[1];
				break;
			case "fadeTime":
				sCommandBGM.fadeTime = this.GetInt(array[1]);
				break;
			}
		}
		this.m_Debug.bgm = "BGM = " + sCommandBGM.filename;
		string str = CScriptResource.GetSoundPath(sCommandBGM.filename);
		this.m_bgm_name = sCommandBGM.name;
		base.StartCoroutine(BGMPlay(str, sCommandBGM.name, (float)sCommandBGM.fadeTime / 1000f, _empty));
		return CScriptParserStruct.eState.BGMWait;
	}
	
	/// <summary>
	/// Waits for the fade time, then until the track has stopped playing. It then deletes the track
	/// and clears m_bgm_stop, which releases BGMPlay.
	/// </summary>
	private IEnumerator BGMStop_Wait(string _name, float _time)
	{
		yield return new WaitForSeconds(_time);
		while (CSoundManager.IsPlayBGM(_name))
		{
			yield return 0;
		}
		CSoundManager.DeleteBGM(_name);
		this.m_bgm_stop = null;
		yield break;
	}

	/// <summary>
	/// A fadeTime of 0, the default, stops the BGM at once. Otherwise the BGM fades out, and
	/// BGMStop_Wait is tracked so that a following BGM waits for the fade to end. During replay
	/// nothing is stopped.
	/// </summary>
	private CScriptParserStruct.eState Command_BGM_STOP(string _text, bool _empty)
	{
		CScriptParserStruct.sCommandBGM_STOP sCommandBGM_STOP = default(CScriptParserStruct.sCommandBGM_STOP);
		_text = this.CommandCut(_text);
		ArrayList arrayList = this.TextSplit(_text);
		sCommandBGM_STOP.fadeTime = 0;
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			switch (key = array[0])
			{
			case "name":
				sCommandBGM_STOP.name = array[1];
				break;
			case "fadeTime":
				sCommandBGM_STOP.fadeTime = this.GetInt(array[1]);
				break;
			}
		}
		if (!_empty)
		{
			if (sCommandBGM_STOP.fadeTime == 0)
			{
				CSoundManager.StopBGM(sCommandBGM_STOP.name);
			}
			else
			{
				CSoundManager.StopFadeOutBGM(sCommandBGM_STOP.name, (float)sCommandBGM_STOP.fadeTime / 1000f);
				this.m_bgm_stop = this.BGMStop_Wait(sCommandBGM_STOP.name, (float)sCommandBGM_STOP.fadeTime / 1000f);
				base.StartCoroutine(this.m_bgm_stop);
			}
		}
		return CScriptParserStruct.eState.None;
	}

	/// <summary>
	/// Vibrates the device once when the vibration option is on. During replay nothing happens.
	/// </summary>
	private CScriptParserStruct.eState Command_VIBRATION(string _text, bool _empty)
	{
		_text = this.CommandCut(_text);
		ArrayList arrayList = this.TextSplit(_text);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			if ((key = array[0]) != null)
			{
				if (key == "wait")
				{
				}
			}
		}
		if (!_empty)
		{
			if (COption.GetVibration())
			{
				Handheld.Vibrate();
			}
		}
		return CScriptParserStruct.eState.None;
	}

	private CScriptParserStruct.eState Command_MOVIE(string _text, bool _empty)
	{
		// Replacing the queue here means that no serial animations are left waiting behind this
		// movie.
		this.m_animationList = new ArrayList();

		Debug.Log("MOVIE");
		CScriptParserStruct.sCommandMOVIE sCommandMOVIE = default(CScriptParserStruct.sCommandMOVIE);
		_text = this.CommandCut(_text);
		sCommandMOVIE.item = null;
		sCommandMOVIE.effect = null;
		sCommandMOVIE.count = 0;
		sCommandMOVIE.fadeTime = 0;
		sCommandMOVIE.reload = false;
		ArrayList arrayList = this.TextSplit(_text);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			switch (key = array[0])
			{
			case "filename":
				sCommandMOVIE.filename = array[1];
				break;
			case "item":
				sCommandMOVIE.item = array[1];
				break;
			case "effect":
				sCommandMOVIE.effect = array[1];
				break;
			case "count":
				sCommandMOVIE.count = this.GetInt(array[1]);
				break;
			case "fadeTime":
				sCommandMOVIE.fadeTime = this.GetInt(array[1]);
				break;
			case "reload":
				sCommandMOVIE.reload = this.GetBool(array[1]);
				break;
			}
		}
		this.m_Debug.movie = "MOVIE = " + sCommandMOVIE.filename;
		if (!_empty)
		{
			// The movie plays with its count, item and effect. AnimationWait makes ScriptUpdate
			// hold until it ends.
			this.m_Animation.Setup(sCommandMOVIE.filename, sCommandMOVIE.count, sCommandMOVIE.item, sCommandMOVIE.effect);
			this.m_Animation.SetDispTexture(true);
			return CScriptParserStruct.eState.AnimationWait;
		}
		return CScriptParserStruct.eState.None;
	}
	/// <summary>
	/// Sets the colour of both the scene fade and the script fade; a missing colour leaves r, g and
	/// b at 0. The fade-out itself runs only outside replay, but FadeOutWait is always returned.
	/// The wait defaults to the fade time, in milliseconds.
	/// </summary>
	private CScriptParserStruct.eState Command_FADE_OUT(string _text, ref float _wait, bool _empty)
	{
		CScriptParserStruct.sCommandFADE_OUT sCommandFADE_OUT = default(CScriptParserStruct.sCommandFADE_OUT);
		_text = this.CommandCut(_text);
		ArrayList arrayList = this.TextSplit(_text);
		sCommandFADE_OUT.time.wait = -1;
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			switch (array[0])
			{
			case "color":
				sCommandFADE_OUT.color = this.GetColor(array[1]);
				break;
			default:
				this.UpdateCommandTime(ref sCommandFADE_OUT.time, array[0], array[1]);
				break;
			}
		}
		if (sCommandFADE_OUT.time.wait == -1)
		{
			sCommandFADE_OUT.time.wait = sCommandFADE_OUT.time.time;
		}
		_wait = (float)sCommandFADE_OUT.time.wait * 0.001f;
		this.m_Fade.SetColor((float)sCommandFADE_OUT.color.r / 255f, (float)sCommandFADE_OUT.color.g / 255f, (float)sCommandFADE_OUT.color.b / 255f);
		this.m_ScriptFade.SetColor((float)sCommandFADE_OUT.color.r / 255f, (float)sCommandFADE_OUT.color.g / 255f, (float)sCommandFADE_OUT.color.b / 255f);
		if (!_empty)
		{
			this.m_ScriptFade.FadeOut((float)sCommandFADE_OUT.time.time * 0.001f);
		}
		return CScriptParserStruct.eState.FadeOutWait;
	}

	/// <summary>
	/// Fades in over the given time, even during replay, and returns FadeInWait. The wait defaults
	/// to the fade time.
	/// </summary>
	private CScriptParserStruct.eState Command_FADE_IN(string _text, ref float _wait, bool _empty)
	{
		CScriptParserStruct.sCommandFADE_IN sCommandFADE_IN = default(CScriptParserStruct.sCommandFADE_IN);
		_text = this.CommandCut(_text);
		ArrayList arrayList = this.TextSplit(_text);
		sCommandFADE_IN.time.wait = -1;
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			this.UpdateCommandTime(ref sCommandFADE_IN.time, array[0], array[1]);
		}
		if (sCommandFADE_IN.time.wait == -1)
		{
			sCommandFADE_IN.time.wait = sCommandFADE_IN.time.time;
		}
		_wait = (float)sCommandFADE_IN.time.wait * 0.001f;
		this.m_ScriptFade.FadeIn((float)sCommandFADE_IN.time.time * 0.001f);
		return CScriptParserStruct.eState.FadeInWait;
	}
	/// <summary>
	/// Shows or hides the message window. type defaults to Alpha, time to 1000 ms, and wait to
	/// "same as time".
	/// </summary>
	private CScriptParserStruct.eState Command_WINDOW_VIEW(string _text, ref float _wait, bool _empty)
	{
		_wait = 0f;
		CScriptParserStruct.sCommandWINDOW_VIEW sCommandWINDOW_VIEW = default(CScriptParserStruct.sCommandWINDOW_VIEW);
		_text = this.CommandCut(_text);
		sCommandWINDOW_VIEW.type = CScriptParserStruct.eWindowType.Alpha;
		sCommandWINDOW_VIEW.time.time = 1000;
		sCommandWINDOW_VIEW.time.wait = -1;
		ArrayList arrayList = this.TextSplit(_text);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			switch (key = array[0])
			{
			case "hidden":
				sCommandWINDOW_VIEW.hidden = this.GetBool(array[1]);
				break;
			case "type":
				sCommandWINDOW_VIEW.type = this.GetWindowType(array[1]);
				break;
			default:
				this.UpdateCommandTime(ref sCommandWINDOW_VIEW.time, array[0], array[1]);
				break;
			}
		}
		// While the scene fade is fading out, the change is instant and adds no pause.
		if (this.m_Fade.IsFadeOuting())
		{
			sCommandWINDOW_VIEW.time.wait = 0;
			sCommandWINDOW_VIEW.time.time = 0;
		}
		// During replay the change takes 1 ms.
		if (_empty)
		{
			sCommandWINDOW_VIEW.time.wait = 1;
			sCommandWINDOW_VIEW.time.time = 1;
		}
		// When SetEnable returns true, an unset wait becomes the time; for example, time=1000
		// gives a 1 s pause. When it returns false, the wait is used as given, and an unset -1
		// gives a negative value, so no pause happens.
		bool flag = this._mesWindow.SetEnable(!sCommandWINDOW_VIEW.hidden, this.messageAuto, sCommandWINDOW_VIEW.time.time);
		if (flag)
		{
			if (sCommandWINDOW_VIEW.time.wait == -1)
			{
				sCommandWINDOW_VIEW.time.wait = sCommandWINDOW_VIEW.time.time;
			}
			_wait = (float)sCommandWINDOW_VIEW.time.wait / 1000f;
		}
		else
		{
			_wait = (float)sCommandWINDOW_VIEW.time.wait / 1000f;
		}
		return CScriptParserStruct.eState.None;
	}

	/// <summary>
	/// Configures the CScriptQuake component on "QuakeBG" and enables it. stepX and stepY default
	/// to 100, and time and count default to 0. The type chooses the targets: All shakes the
	/// background, the character layer and the message window's parent; BG shakes only the
	/// background; Window shakes only the message window.
	/// </summary>
	private CScriptParserStruct.eState Command_QUAKE(string _text, ref float _wait, bool _empty)
	{
		_wait = 0f;
		CScriptParserStruct.sCommandQUAKE sCommandQUAKE = default(CScriptParserStruct.sCommandQUAKE);
		_text = this.CommandCut(_text);
		ArrayList arrayList = this.TextSplit(_text);
		sCommandQUAKE.stepX = 100;
		sCommandQUAKE.stepY = 100;
		sCommandQUAKE.time.time = 0;
		sCommandQUAKE.count = 0;
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			switch (key = array[0])
			{
			case "count":
				sCommandQUAKE.count = this.GetInt(array[1]);
				break;
			case "shakeX":
				sCommandQUAKE.shakeX = this.GetInt(array[1]);
				break;
			case "shakeY":
				sCommandQUAKE.shakeY = this.GetInt(array[1]);
				break;
			case "stepX":
				sCommandQUAKE.stepX = this.GetInt(array[1]);
				break;
			case "stepY":
				sCommandQUAKE.stepY = this.GetInt(array[1]);
				break;
			case "type":
				sCommandQUAKE.type = this.GetQuake(array[1]);
				break;
			default:
				this.UpdateCommandTime(ref sCommandQUAKE.time, array[0], array[1]);
				break;
			}
		}
		// The last parsed quake is kept in m_Quake.
		this.m_Quake = sCommandQUAKE;
		if (!_empty)
		{
			Transform transform = this._panel_Root.transform.Find("QuakeBG");
			Transform transform2 = this._panel_Root.transform.Find("QuakeChara");
			Transform parent = this._mesWindow.transform.parent;
			CScriptQuake component = transform.GetComponent<CScriptQuake>();
			component.time = sCommandQUAKE.time.time;
			component.count = sCommandQUAKE.count;
			component.shakeX = sCommandQUAKE.shakeX;
			component.shakeY = sCommandQUAKE.shakeY;
			component.stepX = sCommandQUAKE.stepX;
			component.stepY = sCommandQUAKE.stepY;
			if (sCommandQUAKE.type == CScriptParserStruct.eQuakeType.All)
			{
				component.bg = transform;
				component.other = transform2;
				component.text = parent;
			}
			if (sCommandQUAKE.type == CScriptParserStruct.eQuakeType.BG)
			{
				component.bg = transform;
				component.other = null;
				component.text = null;
			}
			if (sCommandQUAKE.type == CScriptParserStruct.eQuakeType.Window)
			{
				component.bg = null;
				component.other = null;
				component.text = parent;
			}
			component.enabled = true;
			// time.wait is never defaulted to time here, so without an explicit wait the script
			// does not pause.
			_wait = (float)sCommandQUAKE.time.wait / 1000f;
			// Command records the quake before calling this handler, so the handler can remove it
			// again. Only a quake with time and count both 0 stays recorded for DataLoad to start
			// again.
			if (sCommandQUAKE.time.time != 0 || sCommandQUAKE.count != 0)
			{
				this.m_save.command_quake = null;
			}
		}
		return CScriptParserStruct.eState.None;
	}

	/// <summary>
	/// All clears every target and disables the component. BG or Window clears only that one
	/// target, and the shake keeps running on the others. During replay nothing changes.
	/// </summary>
	private CScriptParserStruct.eState Command_QUAKE_STOP(string _text, bool _empty)
	{
		CScriptParserStruct.sCommandQUAKE_STOP sCommandQUAKE_STOP = default(CScriptParserStruct.sCommandQUAKE_STOP);
		_text = this.CommandCut(_text);
		ArrayList arrayList = this.TextSplit(_text);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			if ((key = array[0]) != null)
			{
				if (key == "type")
				{
					sCommandQUAKE_STOP.type = this.GetQuake(array[1]);
				}
			}
		}
		if (!_empty)
		{
			Transform transform = this._panel_Root.transform.Find("QuakeBG");
			CScriptQuake component = transform.GetComponent<CScriptQuake>();
			if (sCommandQUAKE_STOP.type == CScriptParserStruct.eQuakeType.All)
			{
				component.bg = null;
				component.other = null;
				component.text = null;
				component.enabled = false;
			}
			if (sCommandQUAKE_STOP.type == CScriptParserStruct.eQuakeType.BG)
			{
				component.bg = null;
			}
			if (sCommandQUAKE_STOP.type == CScriptParserStruct.eQuakeType.Window)
			{
				component.text = null;
			}
		}
		return CScriptParserStruct.eState.None;
	}

	/// <summary>
	/// Adds one choice: its data and a button instantiated from _selectPrefab. Because both lists
	/// grow together, button i matches choice i.
	/// </summary>
	private CScriptParserStruct.eState Command_SELECT_ADD(string _text, bool _empty)
	{
		CScriptParserStruct.sCommandSELECT_ADD sCommandSELECT_ADD = default(CScriptParserStruct.sCommandSELECT_ADD);
		_text = this.CommandCut(_text);
		ArrayList arrayList = this.TextSplit(_text);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			switch (key = array[0])
			{
			case "text":
				sCommandSELECT_ADD.text = array[1];
				break;
			case "event":
				sCommandSELECT_ADD.eventLabel = array[1];
				break;
			case "effect":
				sCommandSELECT_ADD.effect = array[1];
				break;
			case "savekey":
				sCommandSELECT_ADD.savekey = array[1];
				break;
			}
		}
		if (!_empty)
		{
			this.m_SelectWindowList.AddSelect(sCommandSELECT_ADD);
			this.m_SelectWindowList.AddSprite(UnityEngine.Object.Instantiate(this._selectPrefab) as GameObject);
			return CScriptParserStruct.eState.None;
		}
		return CScriptParserStruct.eState.None;
	}

	/// <summary>
	/// Lays out the queued choices and sets m_messageWait, which pauses ScriptUpdate until
	/// SelectClick clears it. This happens even during replay.
	/// </summary>
	private CScriptParserStruct.eState Command_SELECT_START(bool _empty)
	{
		this.m_SelectWindowList.Start();
		this.Log("SELECT_START");
		this.m_messageWait = true;
		if (_empty)
		{
			return CScriptParserStruct.eState.None;
		}
		// Outside replay, auto and skip modes are turned off so that the choice cannot be passed
		// over.
		this.messageAuto = false;
		this.messageSkip = false;
		base.StopCoroutine("AutoMessage");
		return CScriptParserStruct.eState.SelectWait;
	}

	/// <summary>
	/// With a filename, loads that script in place through LoadScript, which resets the position to
	/// its start. Otherwise jumps to the event label; an empty label means no jump.
	/// </summary>
	private CScriptParserStruct.eState Command_GO_TO(string _text, bool _empty)
	{
		CScriptParserStruct.sCommandGO_TO sCommandGO_TO = default(CScriptParserStruct.sCommandGO_TO);
		_text = this.CommandCut(_text);
		sCommandGO_TO.eventLabel = string.Empty;
		sCommandGO_TO.filename = string.Empty;
		ArrayList arrayList = this.TextSplit(_text);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			switch (key = array[0])
			{
			case "event":
				sCommandGO_TO.eventLabel = array[1];
				break;
			case "filename":
				sCommandGO_TO.filename = array[1];
				break;
			}
		}
		if (sCommandGO_TO.filename != string.Empty)
		{
			this.LoadScript(sCommandGO_TO.filename, this.m_target_key, this.m_scenario_key,null);
		}
		else
		{
			this.JumpCommand(sCommandGO_TO.eventLabel);
		}
		return CScriptParserStruct.eState.None;
	}

	/// <summary>
	/// Updates a script variable. The operand comes from valueName (a variable's value, or else a
	/// literal integer), and then from value if given, which overrides valueName. For example, with
	/// a = 2, NUMBER(name=a,type=plus,value=3) sets a to 5.
	/// </summary>
	private CScriptParserStruct.eState Command_NUMBER(string _text, bool _empty)
	{
		CScriptParserStruct.sCommandNUMBER sCommandNUMBER = default(CScriptParserStruct.sCommandNUMBER);
		_text = this.CommandCut(_text);
		sCommandNUMBER.valueName = string.Empty;
		sCommandNUMBER.value = string.Empty;
		ArrayList arrayList = this.TextSplit(_text);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			switch (key = array[0])
			{
			case "name":
				sCommandNUMBER.name = array[1];
				break;
			case "type":
				sCommandNUMBER.type = this.GetCalc(array[1]);
				break;
			case "value":
				sCommandNUMBER.value = array[1];
				break;
			case "valueName":
				sCommandNUMBER.valueName = array[1];
				break;
			}
		}
		this.Log(_text);
		int num = 0;
		if (sCommandNUMBER.valueName != string.Empty)
		{
			if (this.m_NUMBER.Contains(sCommandNUMBER.valueName))
			{
				num = (int)this.m_NUMBER[sCommandNUMBER.valueName];
			}
			else
			{
				// A valueName that is neither a known variable nor an integer makes int.Parse
				// throw a FormatException.
				num = int.Parse(sCommandNUMBER.valueName);
			}
		}
		if (sCommandNUMBER.value != string.Empty)
		{
			num = int.Parse(sCommandNUMBER.value);
		}
		switch (sCommandNUMBER.type)
		{
		// Plus, Minus, Multipiled and Devided read the current value, which must already exist:
		// unboxing a missing entry throws. Devided with an operand of 0 throws a
		// DivideByZeroException.
		case CScriptParserStruct.eCalc.Plus:
		{
			int num2 = (int)this.m_NUMBER[sCommandNUMBER.name];
			this.m_NUMBER[sCommandNUMBER.name] = num2 + num;
			break;
		}
		case CScriptParserStruct.eCalc.Minus:
		{
			int num2 = (int)this.m_NUMBER[sCommandNUMBER.name];
			this.m_NUMBER[sCommandNUMBER.name] = num2 - num;
			break;
		}
		case CScriptParserStruct.eCalc.Multipiled:
		{
			int num2 = (int)this.m_NUMBER[sCommandNUMBER.name];
			this.m_NUMBER[sCommandNUMBER.name] = num2 * num;
			break;
		}
		case CScriptParserStruct.eCalc.Devided:
		{
			int num2 = (int)this.m_NUMBER[sCommandNUMBER.name];
			this.m_NUMBER[sCommandNUMBER.name] = num2 / num;
			break;
		}
		case CScriptParserStruct.eCalc.Equal:
			this.m_NUMBER[sCommandNUMBER.name] = num;
			break;
		// Random.Range with ints excludes the upper bound; for example, value=6 gives 0 to 5.
		case CScriptParserStruct.eCalc.RandomNum:
			if (sCommandNUMBER.value != string.Empty)
			{
				num = int.Parse(sCommandNUMBER.value);
			}
			num = UnityEngine.Random.Range(0, num);
			this.m_NUMBER[sCommandNUMBER.name] = num;
			break;
		default:
			Debug.LogError("type error");
			break;
		}
		return CScriptParserStruct.eState.None;
	}
	/// <summary>
	/// Compares a variable with an integer and jumps to the event label when the test holds. A
	/// missing variable or an unknown type means no jump. For example, with score = 5, type=high
	/// and value=3 jumps.
	/// </summary>
	private CScriptParserStruct.eState Command_CHECK_NUM_INT(string _text, bool _empty)
	{
		CScriptParserStruct.sCommandCHECK_NUM_INT sCommandCHECK_NUM_INT = default(CScriptParserStruct.sCommandCHECK_NUM_INT);
		_text = this.CommandCut(_text);

		ArrayList arrayList = this.TextSplit(_text);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			switch (key = array[0])
			{
			case "name":
				sCommandCHECK_NUM_INT.name = array[1];
				break;
			case "type":
				sCommandCHECK_NUM_INT.type = array[1];
				break;
			case "value":
				sCommandCHECK_NUM_INT.value = this.GetInt(array[1]);
				break;
			case "event":
				sCommandCHECK_NUM_INT.eventLabel = array[1];
				break;
			}
		}
		bool flag = false;
		if (!_empty)
		{
			this.Log(_text);
			if (this.m_NUMBER.ContainsKey(sCommandCHECK_NUM_INT.name))
			{
				this.Log(this.m_NUMBER[sCommandCHECK_NUM_INT.name]);
			}
			else
			{
				this.Log("Not Contain");
			}

			// A name starting with "obj:" is sent to the server as "name:type:value" instead. The
			// handler returns CHECK_NUM_Wait, and ScriptUpdate waits for the reply and jumps to
			// the label the API then holds.
			if (sCommandCHECK_NUM_INT.name.StartsWith("obj:"))
			{
				this.m_API.SetJumpLabel(sCommandCHECK_NUM_INT.eventLabel);
				this.m_API.SendCHECK_NUM(m_scenario_key, "CHECK_NUM_INT", "CHECK_NUM_INT", sCommandCHECK_NUM_INT.name + ":" + sCommandCHECK_NUM_INT.type + ":" + sCommandCHECK_NUM_INT.value);
				return CScriptParserStruct.eState.CHECK_NUM_Wait;
			}

			if (this.m_NUMBER.ContainsKey(sCommandCHECK_NUM_INT.name))
			{
				switch (sCommandCHECK_NUM_INT.type)
				{
				case "equal":
					flag = ((int)this.m_NUMBER[sCommandCHECK_NUM_INT.name] == sCommandCHECK_NUM_INT.value);
					break;
				case "high":
					flag = ((int)this.m_NUMBER[sCommandCHECK_NUM_INT.name] > sCommandCHECK_NUM_INT.value);
					break;
				case "highEqual":
					flag = ((int)this.m_NUMBER[sCommandCHECK_NUM_INT.name] >= sCommandCHECK_NUM_INT.value);
					break;
				case "low":
					flag = ((int)this.m_NUMBER[sCommandCHECK_NUM_INT.name] < sCommandCHECK_NUM_INT.value);
					break;
				case "lowEqual":
					flag = ((int)this.m_NUMBER[sCommandCHECK_NUM_INT.name] <= sCommandCHECK_NUM_INT.value);
					break;
				}
			}
			if (flag)
			{
				this.JumpCommand(sCommandCHECK_NUM_INT.eventLabel);
			}
			return CScriptParserStruct.eState.None;
		}
		return CScriptParserStruct.eState.None;
	}
	/// <summary>
	/// Works like CHECK_NUM_INT but compares two variables, and both must exist for any jump. The
	/// "obj:" prefix hands the check to the server in the same way.
	/// </summary>
	private CScriptParserStruct.eState Command_CHECK_NUM_NUM(string _text, bool _empty)
	{
		CScriptParserStruct.sCommandCHECK_NUM_NUM sCommandCHECK_NUM_NUM = default(CScriptParserStruct.sCommandCHECK_NUM_NUM);
		_text = this.CommandCut(_text);

		ArrayList arrayList = this.TextSplit(_text);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			switch (key = array[0])
			{
			case "name":
				sCommandCHECK_NUM_NUM.name = array[1];
				break;
			case "type":
				sCommandCHECK_NUM_NUM.type = array[1];
				break;
			case "valueName":
				sCommandCHECK_NUM_NUM.valueName = array[1];
				break;
			case "event":
				sCommandCHECK_NUM_NUM.eventLabel = array[1];
				break;
			}
		}
		if (!_empty)
		{
			bool flag = false;
			this.Log(_text);
			if (this.m_NUMBER.ContainsKey(sCommandCHECK_NUM_NUM.name))
			{
				this.Log(this.m_NUMBER[sCommandCHECK_NUM_NUM.name]);
			}
			else
			{
				this.Log("Not Contain");
			}
			if (this.m_NUMBER.ContainsKey(sCommandCHECK_NUM_NUM.valueName))
			{
				this.Log(this.m_NUMBER[sCommandCHECK_NUM_NUM.valueName]);
			}
			else
			{
				this.Log("Not Contain");
			}

			if (sCommandCHECK_NUM_NUM.name.StartsWith("obj:"))
			{
				this.m_API.SetJumpLabel(sCommandCHECK_NUM_NUM.eventLabel);
				this.m_API.SendCHECK_NUM(m_scenario_key, "CHECK_NUM_NUM", "CHECK_NUM_NUM", sCommandCHECK_NUM_NUM.name + ":" + sCommandCHECK_NUM_NUM.type + ":" + sCommandCHECK_NUM_NUM.valueName);
				return CScriptParserStruct.eState.CHECK_NUM_Wait;
			}

			if (this.m_NUMBER.ContainsKey(sCommandCHECK_NUM_NUM.name) && this.m_NUMBER.ContainsKey(sCommandCHECK_NUM_NUM.valueName))
			{
				switch (sCommandCHECK_NUM_NUM.type)
				{
				case "equal":
					flag = ((int)this.m_NUMBER[sCommandCHECK_NUM_NUM.name] == (int)this.m_NUMBER[sCommandCHECK_NUM_NUM.valueName]);
					break;
				case "high":
					flag = ((int)this.m_NUMBER[sCommandCHECK_NUM_NUM.name] > (int)this.m_NUMBER[sCommandCHECK_NUM_NUM.valueName]);
					break;
				case "highEqual":
					flag = ((int)this.m_NUMBER[sCommandCHECK_NUM_NUM.name] >= (int)this.m_NUMBER[sCommandCHECK_NUM_NUM.valueName]);
					break;
				case "low":
					flag = ((int)this.m_NUMBER[sCommandCHECK_NUM_NUM.name] < (int)this.m_NUMBER[sCommandCHECK_NUM_NUM.valueName]);
					break;
				case "lowEqual":
					flag = ((int)this.m_NUMBER[sCommandCHECK_NUM_NUM.name] <= (int)this.m_NUMBER[sCommandCHECK_NUM_NUM.valueName]);
					break;
				}
			}

			if (flag)
			{
				this.JumpCommand(sCommandCHECK_NUM_NUM.eventLabel);
			}
			return CScriptParserStruct.eState.None;
		}
		return CScriptParserStruct.eState.None;
	}

	/// <summary>
	/// Sends a pass request to the server and returns PassCommandWait. ScriptUpdate waits for the
	/// reply and runs the first command it returns. The ng label is stored in the API.
	/// </summary>
	private CScriptParserStruct.eState Command_PASS(string _text, bool _empty)
	{
		CScriptParserStruct.sCommandPASS sCommandPASS = default(CScriptParserStruct.sCommandPASS);
		_text = this.CommandCut(_text);
		sCommandPASS.name = string.Empty;
		sCommandPASS.value = string.Empty;
		sCommandPASS.ng = string.Empty;
		ArrayList arrayList = this.TextSplit(_text);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string text = array[0];
			switch (text)
			{
			case "passkey":
				sCommandPASS.passkey = array[1];
				break;
			case "passtype":
				sCommandPASS.passtype = array[1];
				break;
			case "value":
				sCommandPASS.value = array[1];
				break;
			case "name":
				sCommandPASS.name = array[1];
				break;
			case "ng":
				sCommandPASS.ng = array[1];
				break;
			}
		}
		if (!_empty)
		{
			// The payload text comes from value, or else from name. Each ":"-separated part that
			// names a variable is replaced by that variable's value. For example, "score:10" with
			// score = 7 becomes "7:10".
			string text2 = string.Empty;
			if (sCommandPASS.value != string.Empty)
			{
				text2 = sCommandPASS.value;
			}
			else if (sCommandPASS.name != string.Empty)
			{
				text2 = sCommandPASS.name;
			}
			string[] array2 = text2.Split(new char[]
				{
					':'
				});
			text2 = string.Empty;
			for (int j = 0; j < array2.Length; j++)
			{
				if (j > 0)
				{
					text2 += ":";
				}
				string str = text2;
				string str2;
				if (this.m_NUMBER.ContainsKey(array2[j]))
				{
					int num2 = (int)this.m_NUMBER[array2[j]];
					str2 = num2.ToString();
				}
				else
				{
					str2 = array2[j];
				}
				text2 = str + str2;
			}
			this.m_API.SendScenarioPass(this.m_scenario_key, sCommandPASS.passkey, sCommandPASS.passtype, text2);
			this.m_API.SetJumpLabel(sCommandPASS.ng);
			return CScriptParserStruct.eState.PassCommandWait;
		}
		return CScriptParserStruct.eState.None;
	}

	/// <summary>
	/// Flags an album entry as unlocked. A type of "voice" selects voice, and any other given type
	/// selects still. This also runs during replay, so restoring a save sends the flags again.
	/// </summary>
	private CScriptParserStruct.eState Command_ALBUM_FLAG(string _text, bool _empty)
	{
		CScriptParserStruct.sCommandALBUM_FLAG sCommandALBUM_FLAG = default(CScriptParserStruct.sCommandALBUM_FLAG);
		_text = this.CommandCut(_text);
		ArrayList arrayList = this.TextSplit(_text);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			switch (key = array[0])
			{
			case "type":
				if (array[1] == "voice")
				{
					sCommandALBUM_FLAG.type = CScriptParserStruct.eAlbumType.Voice;
				}
				else
				{
					sCommandALBUM_FLAG.type = CScriptParserStruct.eAlbumType.Still;
				}
				break;
			case "characterkey":
				sCommandALBUM_FLAG.characterkey = array[1];
				break;
			case "albumkey":
				sCommandALBUM_FLAG.albumkey = array[1];
				break;
			}
		}
		this.Log("Albumkey = " + sCommandALBUM_FLAG.albumkey);
		if (sCommandALBUM_FLAG.type == CScriptParserStruct.eAlbumType.Still)
		{
			this.m_API.AddAlbumStillFlag(sCommandALBUM_FLAG.characterkey, sCommandALBUM_FLAG.albumkey);
		}
		if (sCommandALBUM_FLAG.type == CScriptParserStruct.eAlbumType.Voice)
		{
			this.m_API.AddAlbumVoiceFlag(sCommandALBUM_FLAG.characterkey, sCommandALBUM_FLAG.albumkey);
		}
		return CScriptParserStruct.eState.None;
	}

	/// <summary>
	/// Queues a mail by its key through the API. This also runs during replay.
	/// </summary>
	private CScriptParserStruct.eState Command_SEND_VMAIL(string _text, bool _empty)
	{
		CScriptParserStruct.sCommandSEND_VMAIL sCommandSEND_VMAIL = default(CScriptParserStruct.sCommandSEND_VMAIL);
		_text = this.CommandCut(_text);
		ArrayList arrayList = this.TextSplit(_text);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			string key;
			if ((key = array[0]) != null)
			{
				if (key == "mailkey")
				{
					sCommandSEND_VMAIL.mailkey = array[1];
				}
			}
		}
		this.m_API.AddSendVmail(sCommandSEND_VMAIL.mailkey);
		return CScriptParserStruct.eState.None;
	}

	private CScriptParserStruct.eState Command_END()
	{
		return CScriptParserStruct.eState.End;
	}

	/// <summary>
	/// Reads arguments of the form "animationKey,second,{effect,count,item}". The second field is
	/// skipped; "null" entries become null and quotes are removed. At least two commas and three
	/// braced fields are required, otherwise Substring or the array index throws. A count that is
	/// not a number becomes 0.
	/// </summary>
	private CScriptParserStruct.eState Command_playCompoundAnimation(string _text)
	{
		Debug.Log("playCompoundAnimation:" + _text);
		_text = this.CommandCut(_text);

		int num = _text.IndexOf(",");
		string animation_key = _text.Substring(0, num);
		_text = _text.Substring(num + 1);
		num = _text.IndexOf(",");
		string key = _text.Substring(0, num);
		_text = _text.Substring(num + 1);
		_text = _text.Replace("{", string.Empty);
		_text = _text.Replace("}", string.Empty);
		string[] array = _text.Split(new char[]
			{
				','
			});
		string effect = null;
		if (array[0] != "null")
		{
			effect = array[0];
			effect = effect.Replace("\"", string.Empty);
		}
		Debug.Log("list[1]" + array[1]);
		int count = 0;
		if (!int.TryParse(array[1], out count))
		{
			count = 0;
		}
		string item = null;
		if (array[2] != "null")
		{
			item = array[2];
			item = item.Replace("\"", string.Empty);
		}
		Debug.Log(animation_key);
		Debug.Log(effect);
		Debug.Log(item);
		Debug.Log(count);
		// The parsed values are passed to Setup as (key, count, effect, item). MOVIE passes (item,
		// effect) in the opposite order.
		this.m_Animation.Setup(animation_key, count, effect, item);
		this.m_Animation.SetDispTexture(true);
		this.m_animationList = new ArrayList();
		return CScriptParserStruct.eState.AnimationWait;
	}

	/// <summary>
	/// Plays a list of animations: the first starts now, and the rest are queued in
	/// m_animationList. The part before the first comma is read but not used after the "null"
	/// check. Each group has the form {item,count,effect,key}.
	/// </summary>
	private CScriptParserStruct.eState Command_playSerialAnimation(string _text)
	{
		_text = CommandCut(_text);
		// When the arguments contain "webScene", everything up to the first ")" and the comma
		// after it is dropped, and "null," is put in front. The result has the same shape as a
		// plain call.
		int num = _text.IndexOf("webScene");
		if(num >= 0)
		{
			_text = _text.Substring(_text.IndexOf(")") + 1);
			_text = _text.Substring(_text.IndexOf(",") + 1);
			_text = "null," + _text;
		}
		Debug.Log("playSerialAnimation:" + _text);
		num = _text.IndexOf(",");
		string text = _text.Substring(0, num);
		if (text == "null")
		{
			text = null;
		}
		this.m_animationList = new ArrayList();
		_text = _text.Substring(num + 1);
		// Splitting on "}" leaves one piece per group. The first character is dropped from each
		// piece, together with anything up to a "{". For example,
		// {"i",2,null,"a"},{"j",1,null,"b"} gives "i",2,null,"a" and then "j",1,null,"b". The
		// empty piece after the last "}" ends the loop.
		string[] array = _text.Split(new char[]
			{
				'}'
			});
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] == string.Empty)
			{
				break;
			}
			array[i] = array[i].Substring(1);
			array[i] = array[i].Substring(array[i].IndexOf("{") + 1);
			array[i] = array[i].Replace("{", string.Empty);
			Debug.Log(array[i]);
			string[] array2 = array[i].Split(new char[]
				{
					','
				});
			string item = null;
			if (array2[0] != "null")
			{
				item = array2[0];
				item = item.Replace("\"", string.Empty);
			}
			int count = 0;
			if (!int.TryParse(array2[1], out count))
			{
				count = 0;
			}
			string effect = null;
			if (array2[2] != "null")
			{
				effect = array2[2];
				effect = effect.Replace("\"", string.Empty);
			}
			string text2 = null;
			if (array2[3] != "null")
			{
				text2 = array2[3];
				text2 = text2.Replace("\"", string.Empty);
			}
			Debug.Log("animation:" + text2 + " count:" + count + " item:" + item + " effect:" + effect);
			if (i == 0)
			{
				this.m_Animation.Setup(text2, count, item, effect);
				this.m_Animation.SetDispTexture(true);
			}
			else
			{
				CScriptParserStruct.sCommandPlaySerialAnimation sCommandPlaySerialAnimation = default(CScriptParserStruct.sCommandPlaySerialAnimation);
				sCommandPlaySerialAnimation.animation_key = text2;
				sCommandPlaySerialAnimation.count = count;
				sCommandPlaySerialAnimation.effect = effect;
				sCommandPlaySerialAnimation.item = item;
				this.m_animationList.Add(sCommandPlaySerialAnimation);
			}
		}
		return CScriptParserStruct.eState.AnimationWait;
	}

	/// <summary>
	/// Sets m_ScriptUpdate back to true and continues without waiting.
	/// </summary>
	private CScriptParserStruct.eState Command_sceneChange(string _text)
	{
		Debug.Log("script sceneChange");
		this.m_ScriptUpdate = true;
		return CScriptParserStruct.eState.None;
	}

	/// <summary>
	/// Looks up a character by name on the front page and then the back page, and starts its
	/// speaking animation. An unknown name does nothing.
	/// </summary>
	public void CHARA_Speak(string _name)
	{
		Transform transform = this.m_FrontChara.Find(_name);
		if (transform == null)
		{
			transform = this.m_BackChara.Find(_name);
		}
		if (transform != null)
		{
			CCharaFace component = transform.GetComponent<CCharaFace>();
			component.Speak();
		}
	}
	/// <summary>
	/// Ends the speaking animation of a character found in the same way as in CHARA_Speak.
	/// </summary>
	public void CHARA_SpeakEnd(string _name)
	{
		Transform transform = this.m_FrontChara.Find(_name);
		if (transform == null)
		{
			transform = this.m_BackChara.Find(_name);
		}
		if (transform != null)
		{
			CCharaFace component = transform.GetComponent<CCharaFace>();
			component.SpeakEnd();
		}
	}

	/// <summary>
	/// Dispatches one command line. Everything up to and including the first ":" is removed, so
	/// "*:BG(name=a)" becomes "BG(name=a)". The word before "(" chooses the handler. Unknown names
	/// only reach Log, which does nothing, and return None.
	/// </summary>
	public CScriptParserStruct.eState Command(string _command, ref float _wait, bool _empty = false)
	{
		Debug.LogF("Command:" + _command);
		int num = _command.IndexOf(":");
		if (0 <= num)
		{
			_command = _command.Substring(num + 1);
		}
		string[] array = _command.Split(new char[]
			{
				'('
			});
		CScriptParserStruct.eState result = CScriptParserStruct.eState.None;
		
		Debug.Log("Command:" + _command + array[0]);
		switch (array[0])
		{
		case "BG":
			result = this.Command_BG(_command, ref _wait, _empty);
			// BG, LIVE2D, STILL, IMAGE and BGM each keep one saved slot. The first command fills
			// it and later ones replace it, so only the latest is restored.
			if (this.m_save.command_bg.Count == 0)
			{
				this.m_save.command_bg.Add(_command);
			}
			else
			{
				this.m_save.command_bg[0] = _command;
			}
			break;
		case "BG_DELETE":
			result = this.Command_BG_DELETE(_command, _empty);
			// The matching DELETE command empties the slot, whichever name it was given.
			if (this.m_save.command_bg.Count == 1)
			{
				this.m_save.command_bg.RemoveAt(0);
			}
			break;
		case "CHARA":
			result = this.Command_CHARA(_command, ref _wait, _empty);
			break;
		case "CHARA_DELETE":
			result = this.Command_CHARA_DELETE(_command, _empty);
			break;
		case "LIVE2D":
			result = this.Command_LIVE2D(_command, ref _wait, _empty);
			if (this.m_save.command_live2d.Count == 0)
			{
				this.m_save.command_live2d.Add(_command);
			}
			else
			{
				this.m_save.command_live2d[0] = _command;
			}
			break;
		case "LIVE2D_DELETE":
			result = this.Command_LIVE2D_DELETE(_command, _empty);
			if (this.m_save.command_live2d.Count == 1)
			{
				this.m_save.command_live2d.RemoveAt(0);
			}
			break;
		case "STILL":
			result = this.Command_STILL(_command, ref _wait, _empty);
			if (this.m_save.command_still.Count == 0)
			{
				this.m_save.command_still.Add(_command);
			}
			else
			{
				this.m_save.command_still[0] = _command;
			}
			break;
		case "STILL_DELETE":
			result = this.Command_STILL_DELETE(_command, _empty);
			if (this.m_save.command_still.Count == 1)
			{
				this.m_save.command_still.RemoveAt(0);
			}
			break;
		case "IMAGE":
			result = this.Command_IMAGE(_command, ref _wait, _empty);
			if (this.m_save.command_image.Count == 0)
			{
				this.m_save.command_image.Add(_command);
			}
			else
			{
				this.m_save.command_image[0] = _command;
			}
			break;
		case "IMAGE_DELETE":
			result = this.Command_IMAGE_DELETE(_command, _empty);
			if (this.m_save.command_image.Count == 1)
			{
				this.m_save.command_image.RemoveAt(0);
			}
			break;
		case "EFFECT":
			result = this.Command_EFFECT(_command, ref _wait, _empty);
			break;
		case "EFFECT_DELETE":
			result = this.Command_EFFECT_DELETE(_command, _empty);
			break;
		case "ALL_DELETE":
			// Only the image, Live2D and character save lists are reset; the saved background and
			// still remain.
			result = this.Command_ALL_DELETE(_empty);
			this.m_save.command_image = new ArrayList();
			this.m_save.command_live2d = new ArrayList();
			this.m_save.command_chara = new ArrayList();
			break;
		case "TRANSITION":
			result = this.Command_TRANSITION(_command, _empty);
			break;
		case "TRANSITION_RULE":
			result = this.Command_TRANSITION_RULE(_command, _empty);
			break;
		case "SE":
			result = this.Command_SE(_command, _empty);
			break;
		case "SE_STOP":
			result = this.Command_SE_STOP(_command, _empty);
			break;
		case "VOICE":
			result = this.Command_VOICE(_command, _empty);
			break;
		case "BGM":
			result = this.Command_BGM(_command, _empty);
			if (this.m_save.command_bgm.Count == 0)
			{
				this.m_save.command_bgm.Add(_command);
			}
			else
			{
				this.m_save.command_bgm[0] = _command;
			}
			break;
		case "BGM_STOP":
			result = this.Command_BGM_STOP(_command, _empty);
			if (this.m_save.command_bgm.Count == 1)
			{
				this.m_save.command_bgm.RemoveAt(0);
			}
			break;
		case "VIBRATION":
			result = this.Command_VIBRATION(_command, _empty);
			break;
		case "MOVIE":
			result = this.Command_MOVIE(_command, _empty);
			break;
		case "FADE_OUT":
			result = this.Command_FADE_OUT(_command, ref _wait, _empty);
			// A fade-out clears the saved fade-in, so a restore shows the faded-out state unless a
			// later FADE_IN is recorded.
			this.m_save.command_fadeout = _command;
			this.m_save.command_fadein = null;
			break;
		case "FADE_IN":
			result = this.Command_FADE_IN(_command, ref _wait, _empty);
			this.m_save.command_fadein = _command;
			break;
		case "WINDOW_VIEW":
			result = this.Command_WINDOW_VIEW(_command, ref _wait, _empty);
			this.m_save.command_window_view = _command;
			break;
		case "QUAKE":
			// The quake is recorded before the handler runs, so Command_QUAKE can clear it for
			// quakes that are not meant to be restored.
			this.m_save.command_quake = _command;
			result = this.Command_QUAKE(_command, ref _wait, _empty);
			break;
		case "QUAKE_STOP":
			result = this.Command_QUAKE_STOP(_command, _empty);
			this.m_save.command_quake = null;
			break;
		case "SELECT_ADD":
			result = this.Command_SELECT_ADD(_command, _empty);
			break;
		case "SELECT_START":
			result = this.Command_SELECT_START(_empty);
			break;
		case "GO_TO":
			result = this.Command_GO_TO(_command, _empty);
			break;
		case "NUMBER":
			result = this.Command_NUMBER(_command, _empty);
			// NUMBER, ALBUM_FLAG and SEND_VMAIL are appended every time they run. DataLoad replays
			// them in order to rebuild the variables and flags.
			this.m_save.command_number.Add(_command);
			break;
		case "CHECK_NUM_INT":
			result = this.Command_CHECK_NUM_INT(_command, _empty);
			break;
		case "CHECK_NUM_NUM":
			result = this.Command_CHECK_NUM_NUM(_command, _empty);
			break;
		case "PASS":
			result = this.Command_PASS(_command, _empty);
			break;
		case "ALBUM_FLAG":
			result = this.Command_ALBUM_FLAG(_command, _empty);
			m_save.command_album.Add(_command);
			break;
		case "SEND_VMAIL":
			result = this.Command_SEND_VMAIL(_command, _empty);
			m_save.command_vmail.Add(_command);
			break;
		case "END":
			result = this.Command_END();
			break;
		// webScene only sets a state. ScriptUpdate acts on it after a pass reply.
		case "webScene":
			result = CScriptParserStruct.eState.PassWebScene;
			break;
		case "playCompoundAnimation":
			result = this.Command_playCompoundAnimation(_command);
			break;
		case "playSerialAnimation":
			result = this.Command_playSerialAnimation(_command);
			break;
		case "sceneChange":
			result = this.Command_sceneChange(_command);
			break;
		default:
			this.Log("Command Error->" + array[0] + "->" + _command);
			break;
		}
		return result;
	}
	
	/// <summary>
	/// Parses a line such as "【Name】:a:b". The text between the brackets becomes m_DispName, with
	/// "&lt;firstname&gt;" and "&lt;familyname&gt;" replaced from the profile. The parts after the
	/// first ":" behind "】" become the speaker list, here ["a","b"]; without a ":", the speaker is
	/// set to null. A line without "】" makes Substring throw.
	/// </summary>
	private CScriptParserStruct.eState GetName(string _name)
	{
		string text = _name.Substring(1 + _name.IndexOf("】"[0]));
		int num = text.IndexOf(":");
		CMessageWindow component = this._mes_window.GetComponent<CMessageWindow>();
		if (0 <= num)
		{
			text = text.Substring(num + 1);
			Debug.Log("話者:" + text);
			string[] array = text.Split(new string[] { ":"}, StringSplitOptions.None);
			component.SetSpeaker(array);
		}
		else
		{
			component.SetSpeaker(null);
		}
		_name = _name.Substring(_name.IndexOf("【") + 1);
		_name = _name.Substring(0, _name.IndexOf("】"[0]));
		_name = _name.Replace("<firstname>", CProfile.GetFirstName());
		_name = _name.Replace("<familyname>", CProfile.GetFamilyName());
		this.m_DispName = _name;
		
		return CScriptParserStruct.eState.None;
	}

	/// <summary>
	/// Moves m_TextIndex to the first line equal to "$:" followed by the label. An empty or unknown
	/// label leaves the index unchanged. The label line itself is a "$" line that does nothing, so
	/// execution goes on just after it.
	/// </summary>
	private void JumpCommand(string _label)
	{
		if (_label == string.Empty)
		{
			return;
		}
		_label = "$:" + _label;
		this.Log("Jump:" + _label + ":" + _label.Length);
		for (int i = 0; i < this.m_Text.Length; i++)
		{
			string strA = this.m_Text[i];
			if (_label.CompareTo(strA) == 0)
			{
				this.m_TextIndex = i;
				break;
			}
		}
	}
	
	/// <summary>
	/// Passes the collected text to the message window and waits until the window reports the end
	/// or skip mode is on. It then clears the buffers and starts AutoMessage in auto mode. In skip
	/// mode it completes the text, releases m_messageWait a frame later and clears the window.
	/// Otherwise m_messageWait stays set until ScreenClick or AutoMessage clears it.
	/// </summary>
	private IEnumerator MessageUpdate()
	{
		CMessageWindow mes_win = this._mes_window.GetComponent<CMessageWindow>();
		mes_win.Set(this.m_DispText);
		while(!mes_win.GetEnd() && !this.messageSkip)
		{
			yield return 0;
		}
		this.m_DispText = string.Empty;
		this.m_DispName = string.Empty;
		if (this.messageAuto)
		{
			base.StartCoroutine("AutoMessage");
		}
		if (this.messageSkip)
		{
			mes_win.Skip();
			yield return 0;
			this.m_messageWait = false;
			mes_win.Clear();
		}
		this.m_mesupdate = null;
		yield break;
	}

	/// <summary>
	/// Handles one line and returns the resulting state. A blank line (empty, "\n" or "\r")
	/// displays the collected text and returns TextWait. Other lines are read as a name ("【"), a
	/// comment ("//"), a command ("*") or a label ("$"). Anything else is appended to the text with
	/// no separator, so "Hello" followed by "world" shows as "Helloworld".
	/// </summary>
	private CScriptParserStruct.eState GetCommand(ref float _wait, int _line, bool _empty)
	{
		string text;
		text = this.m_Text[_line];
		_wait = 0f;
		
		if (text == string.Empty || text == "\n" || text == "\r")
		{
			// During replay the text is only converted and then thrown away, so nothing is
			// displayed or added to the history.
			if (_empty)
			{
				this.m_DispText += "\n";
				this.m_DispText += "\n";
				this.m_DispText += "\n";
				this.m_DispText = CScriptText.PrepareSetMessage(CScriptText.ConvertFullText(this.m_DispText, null), false);
				this.m_DispText = string.Empty;
			}
			else
			{
				// The window is switched on only when the block contains more than newlines.
				if (this.m_DispText.Replace("\n", string.Empty) != string.Empty)
				{
					this._mesWindow.SetEnable(true, this.messageAuto, 0);
				}
				this.m_DispText += "\n";
				this.m_DispText += "\n";
				this.m_DispText += "\n";
				// The name and converted text are kept for ScriptUpdate, which adds them to the
				// save history once the player moves on. The on-screen history gets them now.
				this.m_History_Name = this.m_DispName;
				this.SetName(this.m_DispName);
				this.m_DispText = CScriptText.ConvertFullText(this.m_DispText, this.m_NUMBER);
				this.m_History_Text = this.m_DispText;
				this.m_messageWait = true;
				this.m_mesupdate = base.StartCoroutine("MessageUpdate");
				this.m_History.AddName(this.m_History_Name);
				this.m_History.AddText(this.m_History_Text);
			}
			return CScriptParserStruct.eState.TextWait;
		}
		if (text.Substring(0, 1) == "【")
		{
			return this.GetName(text);
		}
		if (text.StartsWith("//"))
		{
			return CScriptParserStruct.eState.None;
		}
		if (text.StartsWith("*"))
		{
			return this.Command(text, ref _wait, _empty);
		}
		if (text.StartsWith("$"))
		{
			return CScriptParserStruct.eState.None;
		}
		this.m_DispText += text;
		return CScriptParserStruct.eState.None;
	}

	/// <summary>
	/// Sets the label text and shows the name plate only for a non-empty name.
	/// </summary>
	private void SetName(string _name)
	{
		this._mes_name.text = _name;
		this._mesWindow.SetName(_name != string.Empty);
	}

	/// <summary>
	/// Waits one second, then, if a voice was started, waits until it has begun and finished
	/// playing. It then releases the message. m_voice_filename stays set until VoiceStop clears it.
	/// </summary>
	private IEnumerator AutoMessage()
	{
		yield return new WaitForSeconds(1f);
		CMessageWindow meswin = this._mes_window.GetComponent<CMessageWindow>();
		if (this.m_voice_filename != string.Empty)
		{
			while (this.m_voice_start != null)
			{
				yield return 0;
			}
			while (CSoundManager.IsPlayVOICE(this.m_voice_filename))
			{
				yield return 0;
			}
		}
		this.m_messageWait = false;
		meswin.Clear();
		yield break;
	}
	
	/// <summary>
	/// Turns on auto mode only when no choices are showing. If a message is already waiting,
	/// AutoMessage starts now; otherwise MessageUpdate starts it when the text finishes. The menu
	/// then slides away.
	/// </summary>
	public void MenuAuto()
	{
		CSoundManager.PlayCommonSE_OK();
		if (this.m_SelectWindowList.GetCount() == 0)
		{
			this.messageAuto = true;
			if (this.m_messageWait)
			{
				base.StartCoroutine("AutoMessage");
			}
		}
		this.MenuClose();
	}

	/// <summary>
	/// Slides the menu root up to _menuScrollSize through MenuOpenUpdate. The buttons are disabled
	/// first, so they cannot be pressed while it moves.
	/// </summary>
	private void MenuScrollOut()
	{
		this.MenuButtonOff();
		base.StartCoroutine("MenuOpenUpdate");
	}

	/// <summary>
	/// Slides the menu root down to 0 through MenuCloseUpdate. The choice buttons are disabled so
	/// that they cannot be pressed over the menu.
	/// </summary>
	private void MenuScrolIn()
	{
		this.MenuButtonOff();
		this.m_SelectWindowList.DisableCollider();
		base.StartCoroutine("MenuCloseUpdate");
	}

	/// <summary>
	/// Swaps to the history panel, snaps the menu into place and lays out the history. The screen
	/// collider is disabled so that clicks cannot advance the script while history is open;
	/// HistoryClose enables it again.
	/// </summary>
	public void MenuRireki()
	{
		CSoundManager.PlayCommonSE_OK();
		this.ChangePanelPosition(true);
		this.MenuOpenQuick();
		this.ScriptLogCreate();
		((Collider)base.GetComponent<BoxCollider>()).enabled = false;
	}
	
	/// <summary>
	/// Stores the keys needed to return and switches to the "ConfigAdv" scene with a 0.17 s fade.
	/// </summary>
	public void MenuOption()
	{
		CSoundManager.PlayCommonSE_OK();
		this.MenuScrollOut();
		GameObject gameObject = GameObject.Find("SceneManagerObject");
		if (gameObject != null)
		{
			CSceneManager component = gameObject.GetComponent<CSceneManager>();

			this.SetRemoveSceneData(component);
			component.NextSceneFadeAnime("ConfigAdv", 0.17f, false, false, string.Empty);
		}
	}
	/// <summary>
	/// Stores the keys needed to return and switches to the "HelpFaq" scene with a 0.17 s fade.
	/// </summary>
	public void MenuHelp()
	{
		CSoundManager.PlayCommonSE_OK();
		GameObject gameObject = GameObject.Find("SceneManagerObject");
		if (gameObject != null)
		{
			CSceneManager component = gameObject.GetComponent<CSceneManager>();

			this.SetRemoveSceneData(component);
			component.NextSceneFadeAnime("HelpFaq", 0.17f, false, false, string.Empty);
		}
		this.MenuScrollOut();
	}
	public void MenuStop()
	{
		CSoundManager.PlayCommonSE_OK();
		Log("MenuStop");
		ContinuePopup();
	}
	
	/// <summary>
	/// Shows the exit confirmation. The first button (exit) reaches ContinueBack as index 0, and
	/// the second (cancel) as index 1.
	/// </summary>
	private void ContinuePopup()
	{
		CPopup.eWINDOW_TYPE type = CPopup.eWINDOW_TYPE.NORMAL;
		CPopup.eTITLE_TYPE title = CPopup.eTITLE_TYPE.storyexit;
		CPopup.eBUTTON_TYPE b1 = CPopup.eBUTTON_TYPE.exit;
		CPopup.eBUTTON_TYPE b2 = CPopup.eBUTTON_TYPE.cancel;
		CPopup popup = new GameObject("Popup").AddComponent<CPopup>();
		string message = "ストーリーを中断し、 \nキャラクター詳細に戻ります。";
		popup.OnButtonPressed = this.ContinueBack;
		popup.CreatePopup(type, title, 615, message, b1, b2);
	}
	
	/// <summary>
	/// Exit saves progress under the character key, deletes the "BACKUP" slot and sets
	/// m_ScriptStop. ScriptUpdate then ends without reporting the script as finished. Cancel slides
	/// the menu away.
	/// </summary>
	public void ContinueBack(CPopup _popup, int _index)
	{
		switch(_index)
		{
		case 0:
			this.DataSave(this.m_save.character_key);
			DeleteSave(null);
			this.m_ScriptStop = true;
			break;
		case 1:
			this.MenuScrollOut();
			break;
		}
	}
	
	/// <summary>
	/// Turns on skip mode only when no choices are showing. If a message is already waiting,
	/// AutoMessage starts at once to move past it.
	/// </summary>
	public void MenuSkip()
	{
		CSoundManager.PlayCommonSE_OK();
		this.MenuScrollOut();
		if (this.m_SelectWindowList.GetCount() == 0)
		{
			this.messageSkip = true;
			if (this.m_messageWait)
			{
				base.StartCoroutine("AutoMessage");
			}
		}
	}

	/// <summary>
	/// Moves the menu up by speed × deltaTime × 60 each frame until it reaches _menuScrollSize. For
	/// example, a speed of 20 at a deltaTime of 1/60 moves 20 units per frame, so a 400-unit slide
	/// takes 20 frames. It then swaps the Close and Open buttons and enables the buttons and
	/// choices one frame after snapping into place.
	/// </summary>
	private IEnumerator MenuOpenUpdate()
	{
		this.MenuButtonOff();
		var vec = this._menuRoot.transform.localPosition;
		var obj = this._menuRootShift.Find("OnOff/Close").gameObject;
		obj.GetComponent<UISprite>().enabled = false;
		obj.GetComponent<UIButton>().enabled = false;
		
		obj = this._menuRootShift.Find("OnOff/Open").gameObject;
		obj.GetComponent<UISprite>().enabled = true;
		obj.GetComponent<UIButton>().enabled = true;

		float posy = 0f;
		for (;;) {
			posy += this._menuScrollSpeed * CScript.deltaTime * 60f;
			if (this._menuScrollSize <= posy)
				break;
			this._menuRoot.transform.localPosition = new Vector3(vec.x, posy, vec.z);
            yield return 0;
		}
		
		this._menuRoot.transform.localPosition = new Vector3(vec.x, 
			this._menuScrollSize, vec.z);
		yield return 0;
		this.MenuButtonOn();
		this.m_SelectWindowList.EnableCollider();
		yield break;
	}
	
	/// <summary>
	/// Gives the same end state as MenuOpenUpdate without the slide.
	/// </summary>
	private void MenuOpenQuick()
	{
		this.MenuButtonOff();
		var vec = this._menuRoot.transform.localPosition;

		var obj = this._menuRootShift.Find("OnOff/Close").gameObject;
		obj.GetComponent<UISprite>().enabled = false;
		obj.GetComponent<UIButton>().enabled = false;
		
		obj = this._menuRootShift.Find("OnOff/Open").gameObject;
		obj.GetComponent<UISprite>().enabled = true;
		obj.GetComponent<UIButton>().enabled = true;
		
		this._menuRoot.transform.localPosition = new Vector3(vec.x, this._menuScrollSize, vec.z);
		this.MenuButtonOn();
		this.m_SelectWindowList.EnableCollider();
	}

	/// <summary>
	/// Moves the menu down at the same frame-scaled speed until it reaches 0, then snaps it there
	/// and enables the buttons again. The choice buttons stay disabled.
	/// </summary>
	private IEnumerator MenuCloseUpdate()
	{
		this.MenuButtonOff();
		var vec = this._menuRoot.transform.localPosition;
		var obj = this._menuRootShift.Find("OnOff/Open").gameObject;
		obj.GetComponent<UISprite>().enabled = false;
		obj.GetComponent<UIButton>().enabled = false;

		obj = this._menuRootShift.Find("OnOff/Close").gameObject;
		obj.GetComponent<UISprite>().enabled = true;
		obj.GetComponent<UIButton>().enabled = true;
		float posy = (float)this._menuScrollSize;
		for(;;) {
			posy -= this._menuScrollSpeed * CScript.deltaTime * 60f;
			if (posy <= 0)
				break;
			this._menuRoot.transform.localPosition = new Vector3(vec.x, posy, vec.z);
            yield return 0;
		}
		
		this._menuRoot.transform.localPosition = new Vector3(vec.x, 0, vec.z);
		this.MenuButtonOn();
		
		yield break;
	}

	/// <summary>
	/// Disables every BoxCollider under "Button" so that no menu button reacts during a slide.
	/// </summary>
	private void MenuButtonOff()
    {
		GameObject buttonRoot = this._menuRoot.transform.Find("Button").gameObject;
		BoxCollider[] colliders = buttonRoot.transform.GetComponentsInChildren<BoxCollider>();
		foreach (BoxCollider boxCollider in colliders)
		{
			boxCollider.enabled = false;
		}
    }

	private void MenuButtonOn()
    {
		GameObject buttonRoot = this._menuRoot.transform.Find("Button").gameObject;
		BoxCollider[] colliders = buttonRoot.transform.GetComponentsInChildren<BoxCollider>();
		foreach (BoxCollider boxCollider in colliders)
		{
			boxCollider.enabled = true;
		}
    }

	public void MenuClose()
	{
		this.MenuScrollOut();
	}
	/// <summary>
	/// Cancels auto and skip modes before bringing the menu down, so the script does not advance
	/// behind the menu.
	/// </summary>
	public void MenuOpen()
	{
		this.messageAuto = false;
		this.messageSkip = false;
		this.MenuScrolIn();
	}

	public void HistoryClose()
	{
		this.ChangePanelPosition(false);
		((Collider)base.GetComponent<BoxCollider>()).enabled = true;
	}

	/// <summary>
	/// Stores the game, character, scenario and target keys in the scene manager with
	/// ForcedStackFlg set, so the scene that follows has the keys needed to come back. The keys
	/// come from m_save, which DataLoad or SetCharacterKey fills.
	/// </summary>
	public void SetRemoveSceneData(CSceneManager _scene_manager)
	{
		_scene_manager.ForcedStackFlg = true;
		_scene_manager.setSceneData("GAME_KEY", CGlobalConfig.GameKey);
		_scene_manager.setSceneData("CHARACTER_KEY", this.m_save.character_key);
		_scene_manager.setSceneData("SCENARIO_KEY", this.m_save.scenario_key);
		_scene_manager.setSceneData("TARGET_KEY", this.m_save.target_key);
	}

	/// <summary>
	/// Reacts only when the root panel is at x = 0, which means history is closed. With the menu at
	/// _menuScrollSize and no choices open, a click first cancels skip mode, then auto mode, then
	/// completes a message still being written, and finally advances past a finished message. With
	/// the menu at 0, a click slides it away. Clicks while the menu is between the two positions
	/// are ignored.
	/// </summary>
	private void ScreenClick()
	{
		Debug.Log("Screen Click");
        if (this._panel_Root.transform.localPosition.x == 0f)
		{
			if (this._menuRoot.transform.localPosition.y == (float)this._menuScrollSize)
			{
				if (this.m_SelectWindowList.GetCount() == 0)
				{
					if (this.messageSkip)
					{
						this.messageSkip = false;
					}
					else if (this.messageAuto)
					{
						this.messageAuto = false;
						base.StopCoroutine("AutoMessage");
					}
					else
					{
						CMessageWindow component = this._mes_window.GetComponent<CMessageWindow>();
						if (this.m_mesupdate != null)
						{
							component.Skip();
						}
						else
						{
							this.m_messageWait = false;
							component.Clear();
						}
					}
				}
			}
			else if (this._menuRoot.transform.localPosition.y == 0f)
			{
				this.MenuScrollOut();
			}
		}
	}

	/// <summary>
	/// Reports the chosen option to the server, adds it to the on-screen and saved history with the
	/// "&lt;select&gt;" prefix that DataLoad recognises, jumps to its label and destroys the
	/// buttons. Clearing m_messageWait lets ScriptUpdate continue from the label.
	/// </summary>
	private void SelectClick(int _index)
	{
		CSoundManager.PlayCommonSE_OK();
		this.m_messageWait = false;
		CScriptParserStruct.sCommandSELECT_ADD selectData = this.m_SelectWindowList.GetSelectData(_index);
		this.m_API.SendScenarioPassSelect(m_scenario_key, selectData.eventLabel, "1");
		this.m_History.AddSelect(selectData.text);
		this.m_save.history_name.Add("<select>" + selectData.text);
		this.m_save.history_text.Add(string.Empty);
		this.JumpCommand(selectData.eventLabel);
		this.m_SelectWindowList.Clear();
	}
	
	/// <summary>
	/// The button for choice i calls "SelectClick" followed by i through UIButtonMessage. Handlers
	/// exist here for indices 0 to 7.
	/// </summary>
	private void SelectClick0()
	{
		this.SelectClick(0);
	}
	private void SelectClick1()
	{
		this.SelectClick(1);
	}
	private void SelectClick2()
	{
		this.SelectClick(2);
	}
	private void SelectClick3()
	{
		this.SelectClick(3);
	}
	private void SelectClick4()
	{
		this.SelectClick(4);
	}
	private void SelectClick5()
	{
		this.SelectClick(5);
	}
	private void SelectClick6()
	{
		this.SelectClick(6);
	}
	private void SelectClick7()
	{
		this.SelectClick(7);
	}
	/// <summary>
	/// Has an empty body, so every Log call in this class does nothing.
	/// </summary>
	private void Log(object _s)
	{
	}

	/// <summary>
	/// Reparents t and keeps its local position, rotation and scale, which would otherwise change
	/// because setting parent keeps the world transform.
	/// </summary>
	public void SetParent(Transform t, Transform parent)
	{
		Vector3 localPosition = t.localPosition;
		Quaternion localRotation = t.localRotation;
		Vector3 localScale = t.localScale;
		t.parent = parent;
		t.localPosition = localPosition;
		t.localRotation = localRotation;
		t.localScale = localScale;
	}

	/// <summary>
	/// Keeps two lists that grow together: the choice data and the button objects. The same index
	/// refers to the same choice in both.
	/// </summary>
	public class CSelectWindow
	{
		private ArrayList m_selectList;

		private ArrayList m_spriteList;

		private Transform m_parent;

		private GameObject m_target;

		private int m_offsetsize;

		public CSelectWindow(Transform _parent, GameObject _target, int _offsetsize)
		{
			this.m_selectList = new ArrayList();
			this.m_spriteList = new ArrayList();
			this.m_parent = _parent;
			this.m_offsetsize = _offsetsize;
			this.m_target = _target;
		}

		public int GetCount()
		{
			return this.m_selectList.Count;
		}

		public GameObject GetSprite(int _index)
		{
			return (GameObject)this.m_spriteList[_index];
		}

		public CScriptParserStruct.sCommandSELECT_ADD GetSelectData(int _index)
		{
			return (CScriptParserStruct.sCommandSELECT_ADD)this.m_selectList[_index];
		}

		/// <summary>
		/// Places the button under the choice parent at the origin and names it by its index: "0",
		/// "1" and so on. Its click is routed to "SelectClick" plus that name on the target object.
		/// </summary>
		public void AddSprite(GameObject _obj)
		{
			_obj.transform.parent = this.m_parent;
			_obj.transform.localPosition = new Vector3(0f, 0f, 0f);
			_obj.transform.localScale = new Vector3(1f, 1f, 1f);
			_obj.name = this.m_spriteList.Count.ToString();
			UIButtonMessage component = _obj.GetComponent<UIButtonMessage>();
			component.target = this.m_target;
			component.functionName = "SelectClick" + _obj.name;
			this.m_spriteList.Add(_obj);
		}

		public void AddSelect(CScriptParserStruct.sCommandSELECT_ADD _select)
		{
			this.m_selectList.Add(_select);
		}
		/// <summary>
		/// Activates the buttons and centres them vertically. The first button sits at offset ×
		/// (count − 1) / 2, and each following one is offset lower. For example, an offset of 100
		/// with 3 choices gives y = 100, 0 and -100. Each label gets the converted choice text.
		/// </summary>
		public void Start()
		{
			int count = this.GetCount();
			float num = (float)this.m_offsetsize * ((float)count - 1f) / 2f;
			for (int i = 0; i < count; i++)
			{
				GameObject sprite = this.GetSprite(i);
				sprite.SetActive(true);
				sprite.transform.localPosition = new Vector3(0f, num, 0f);
				num -= (float)this.m_offsetsize;
				UILabelExt component = sprite.transform.GetChild(0).GetComponent<UILabelExt>();
				component.text = CScriptText.ConvertFullText(this.GetSelectData(i).text, null);
			}
		}

		/// <summary>
		/// Destroys the buttons and replaces both lists, so GetCount returns 0 and the screen
		/// clicks and menu buttons handle text again.
		/// </summary>
		public void Clear()
		{
			for (int i = 0; i < this.m_spriteList.Count; i++)
			{
				GameObject gameObject = (GameObject)this.m_spriteList[i];
				UnityEngine.Object.Destroy(gameObject);
			}
			this.m_selectList = new ArrayList();
			this.m_spriteList = new ArrayList();
		}

		private void SetCollider(bool _enable)
		{
			for (int i = 0; i < this.m_spriteList.Count; i++)
			{
				GameObject gameObject = (GameObject)this.m_spriteList[i];
				gameObject.GetComponent<BoxCollider>().enabled = _enable;
			}
		}

		public void DisableCollider()
		{
			this.SetCollider(false);
		}

		public void EnableCollider()
		{
			this.SetCollider(true);
		}
	}

	/// <summary>
	/// Moves a panel to x = 2000 to take it off-screen. ScreenClick relies on the root panel being
	/// at x = 0 exactly when history is closed.
	/// </summary>
	private void ChangePanelPosition(bool history)
	{
		if (!history)
		{
			this._panel_Root.SetPosition(new Vector3(0f, 0f, 0f));
			this._panel_History.SetPosition(new Vector3(2000f, 0f, 0f));
			this._panel_Window.SetPosition(new Vector3(0f, 0f, 0f));
		}
		else
		{
			this._panel_Root.SetPosition(new Vector3(2000f, 0f, 0f));
			this._panel_History.SetPosition(new Vector3(0f, 0f, 0f));
			this._panel_Window.SetPosition(new Vector3(2000f, 0f, 0f));
		}
	}
	
	/// <summary>
	/// Keeps the device awake while auto mode is on and updates the auto indicator on the message
	/// window.
	/// </summary>
	public bool messageAuto
	{
		get
		{
			return this.m_messageAuto;
		}
		set
		{
			if (value)
			{
				CScreen.SetNeverSleep();
			}
			else
			{
				CScreen.EndNeverSleep();
			}
			this.m_messageAuto = value;
			this._mesWindow.SetAuto(value);
		}
	}
	
	/// <summary>
	/// Keeps the device awake while skip mode is on.
	/// </summary>
	public bool messageSkip
	{
		get
		{
			return this.m_messageSkip;
		}
		set
		{
			if (value)
			{
				CScreen.SetNeverSleep();
			}
			else
			{
				CScreen.EndNeverSleep();
			}
			this.m_messageSkip = value;
		}
	}

	/// <summary>
	/// If a voice was started, waits until VoicePlay has begun playback, then stops it and deletes
	/// the loaded voices. Clearing the name keeps the next AutoMessage from waiting on it.
	/// </summary>
	private IEnumerator VoiceStop()
	{
		if (this.m_voice_filename != string.Empty)
		{
			while (this.m_voice_start != null)
			{
				yield return 0;
			}
			CSoundManager.StopVOICE(this.m_voice_filename);
			CSoundManager.DeleteVOICE();
			this.m_voice_filename = string.Empty;
		}
		yield break;
	}

	/// <summary>
	/// If an SE is being tracked, waits for it to load, cancels a pending SEPlay (such as a timed
	/// loop), stops the SE and stops tracking it.
	/// </summary>
	private IEnumerator SEStop()
	{
		if (this.m_se_name != string.Empty)
		{
			while (!CSoundManager.LoadCheckSE(this.m_se_name))
			{
				yield return 0;
			}
			if (this.m_se_start != null)
			{
				this.StopCoroutine(this.m_se_start);
				this.m_se_start = null;
			}
			CSoundManager.StopSE(this.m_se_name);
			this.m_se_name = string.Empty;
		}
		yield break;
	}

	/// <summary>
	/// Waits for each front character's animation to end and then each back character's. Because
	/// they animate together, the total wait is about as long as the slowest one.
	/// </summary>
	private IEnumerator CharaWait()
	{
		{
			int i = 0;
			while (i < this.m_FrontChara.childCount)
			{
				CCharaFace chara = this.m_FrontChara.GetChild(i).GetComponent<CCharaFace>();
				for (;;)
				{
					if (chara.IsAnimationEnd())
					{
						break;
					}
					yield return 0;
				}
				i++;
			}
		}
		{
			int i = 0;
			while (i < this.m_BackChara.childCount)
			{
				CCharaFace chara = this.m_BackChara.GetChild(i).GetComponent<CCharaFace>();
				for (;;)
				{
					if (chara.IsAnimationEnd())
					{
						break;
					}
					yield return 0;
				}
				i++;
			}
		}
		yield break;
	}

	/// <summary>
	/// Delays one frame so that the first lines have run before the scene fade-in starts.
	/// </summary>
	private IEnumerator ScriptUpdateFadeIn()
	{
		yield return 0;
		this.m_Fade.StartFadeInAnime(this._fade_wait);
		yield break;
	}

	/// <summary>
	/// Runs the script until END, the last line, or a user stop. The inner loop runs lines until
	/// one returns a state other than None, and the outer loop then waits for that state to
	/// complete. On a normal end it reports completion, runs the finish commands, deletes both save
	/// slots, fades out and releases sounds.
	/// </summary>
	private IEnumerator ScriptUpdate()
	{
		base.StartCoroutine(this.ScriptUpdateFadeIn());
		CScriptParserStruct.eState state = CScriptParserStruct.eState.None;
		Debug.Log("index" + this.m_TextIndex);
		
		for (;;)
		{
			if (this.m_ScriptStop)
			{
				break;
			}
			// A displayed message or open choices hold the loop here.
			if (this.m_messageWait)
			{
				yield return 0;
			}
			else
			{
				// After the player moves past a message, it is added to the saved history. Blank
				// and "//" lines are skipped so that the next step starts on a meaningful line.
				// Reaching the end during this skip ends the script.
				if (state == CScriptParserStruct.eState.TextWait)
				{
					this.m_save.history_name.Add(this.m_History_Name);
					this.m_save.history_text.Add(this.m_History_Text);

					for (;;)
					{
						String s = this.m_Text[this.m_TextIndex];
						if (s == string.Empty || s == "\n" || s == "\r")
						{
							this.m_TextIndex++;
							if (this.m_TextIndex == this.m_Text.Length)
							{
								break;
							}
						}
						else if (s.StartsWith("//"))
						{
							this.m_TextIndex++;
							if (this.m_TextIndex == this.m_Text.Length)
							{
								break;
							}
						}
						else
						{
							break;
						}
					}
					if (this.m_TextIndex == this.m_Text.Length)
					{
						break;
					}
				}
				// Before each new step, the voice and tracked SE from the previous step are
				// stopped. This is skipped right after a BGM wait, so that step's sounds keep
				// playing.
				if (state != CScriptParserStruct.eState.BGMWait)
				{
					yield return base.StartCoroutine(this.VoiceStop());
					yield return base.StartCoroutine(this.SEStop());
				}
				state = CScriptParserStruct.eState.None;
				if (this.m_TextIndex == this.m_Text.Length)
				{
					state = CScriptParserStruct.eState.End;
				}

				CLive2DManager_ADV.Instance.MouthStop();

				while (state == CScriptParserStruct.eState.None)
				{
					if (this.m_Text == null)
					{
						yield return 0;
						continue;
					}
					float wait = 0f;
					// m_save.index is set to the line just handled. For a blank line that showed a
					// message, a restore starts on that same blank line and shows the saved TEXT
					// again.
					state = this.GetCommand(ref wait, this.m_TextIndex, false);
					this.m_save.index = this.m_TextIndex;
					
					if (state == CScriptParserStruct.eState.TextWait)
					{
						this.m_save.disp_name = this.m_DispName;
						this.m_save.command_text = this.m_DispText;
						// Each displayed message writes the backup save, which DataLoad tries
						// first.
						this.DataSave(null);
					}
					if (wait > 0f)
					{
						// A positive wait pauses for that many seconds plus one frame before the
						// next line.
						yield return new WaitForSeconds(wait);
						yield return 0;
					}
					this.m_TextIndex++;
					if (this.m_TextIndex == this.m_Text.Length)
					{
						this.Log(this.m_Text.Length);
						state = CScriptParserStruct.eState.End;
						break;
					}
				}
				if (this.m_ScriptStop)
				{
					break;
				}
				// Holds until the BGM started by the BGM command is playing.
				if (state == CScriptParserStruct.eState.BGMWait)
				{
					while (!CSoundManager.IsPlayBGM(this.m_bgm_name))
					{
						yield return 0;
					}
				}
				
				// Holds until the server answers a check. A non-empty jump label from the API then
				// moves the script.
				if (state == CScriptParserStruct.eState.CHECK_NUM_Wait)
				{
					while (!this.m_API.isPassSend())
					{
						yield return 0;
					}
					if (this.m_API.GetJumpLabel() != string.Empty)
					{
						this.JumpCommand(this.m_API.GetJumpLabel());
					}
				}
				
				// Holds until the message window's animation has ended.
				if (state == CScriptParserStruct.eState.WindowWait)
				{
					while (!this._mesWindow.isAnimationEnd())
					{
						yield return 0;
					}
				}
				if (state == CScriptParserStruct.eState.CharaAnimationWait)
				{
					yield return base.StartCoroutine(this.CharaWait());
				}
				if (state == CScriptParserStruct.eState.FadeInWait)
				{
					while (!m_ScriptFade.IsFadeAnimeEnd())
					{
						yield return 0;
					}
				}
				if (state == CScriptParserStruct.eState.FadeOutWait)
				{
					while (!m_ScriptFade.IsFadeAnimeEnd())
					{
						yield return 0;
					}
				}
				// Holds until the pass reply arrives and runs only the first command the server
				// returns.
				if (state == CScriptParserStruct.eState.PassCommandWait)
				{
					while (!this.m_API.isPassSend())
					{
						yield return 0;
					}
					string[] commandlist = this.m_API.GetPassCommandList();
					if (commandlist != null)
					{
						float wait = 0f;
						state = this.Command(commandlist[0], ref wait, false);
					}
					// A webScene result saves the current text, the ng label and the position. The
					// coroutine then yields every frame without continuing.
					if (state == CScriptParserStruct.eState.PassWebScene)
					{
						this.m_save.command_text = this.m_DispText;
						this.m_save.command_ng = this.m_API.GetJumpLabel();
						this.m_save.index = this.m_TextIndex;
						
						this.DataSave(null);
						for(;;)
						{
							yield return 0;
						}
					}
					// Clears the label so that a later check does not reuse it.
					this.m_API.SetJumpLabel(string.Empty);
				}
				// Plays the current animation to its end, then each queued one in turn, with a
				// frame's gap after stopping the previous one, and stops the last one when the
				// queue is empty.
				if (state == CScriptParserStruct.eState.AnimationWait)
				{
					for (;;)
					{
						while (!this.m_Animation.IsEnd())
						{
							yield return 0;
						}
						this.m_Animation.SetDispTexture(false);
						if (this.m_animationList.Count == 0)
						{
							break;
						}
						this.m_Animation.Stop();
						yield return 0;
						CScriptParserStruct.sCommandPlaySerialAnimation anim = (CScriptParserStruct.sCommandPlaySerialAnimation)this.m_animationList[0];
						this.m_Animation.Setup(anim.animation_key, anim.count, anim.item, anim.effect);
						this.m_Animation.SetDispTexture(true);
						this.m_animationList.RemoveAt(0);
					}
					this.m_Animation.Stop();
				}
				if (state == CScriptParserStruct.eState.End)
				{
					this.Log("End");
					break;
				}
				yield return 0;
			}
		}
		//終了時の処理
		if (!this.m_ScriptStop)
		{
			// Reports completion for the target and waits for the reply. The returned commands
			// then run in order, and each animation they start is played out before the next
			// command.
			this.m_API.Finish(m_target_key);
			while (!this.m_API.isFinish())
			{
				yield return 0;
			}

			string[] commandlist = this.m_API.GetFinishCommandList();
			if (commandlist != null)
			{
				float wait = 0f;

				Debug.Log(commandlist.Length);
				for (int i = 0; i < commandlist.Length; i++)
				{
					state = this.Command(commandlist[i], ref wait, false);
					if (state == CScriptParserStruct.eState.AnimationWait)
					{
						Debug.Log("Animation Wait");
						for (;;)
						{
							while (!this.m_Animation.IsEnd())
							{
								yield return 0;
							}
							this.m_Animation.SetDispTexture(false);
							if (this.m_animationList.Count == 0)
							{
								break;
							}
							this.m_Animation.Stop();
							yield return 0;
							CScriptParserStruct.sCommandPlaySerialAnimation anim = (CScriptParserStruct.sCommandPlaySerialAnimation)this.m_animationList[0];
							this.m_Animation.Setup(anim.animation_key, anim.count, anim.item, anim.effect);
							this.m_Animation.SetDispTexture(true);
							this.m_animationList.RemoveAt(0);
						}
						this.m_Animation.Stop();
					} else {
						Debug.Log(state);
					}
				}
			} else {
				Debug.Log("commandlist null");
			}


			//セーブファイルの削除
			Debug.Log("DeleteSave");
			DeleteSave(null);
			DeleteSave(m_save.character_key);

		}
		// Fades out, waits at least _fade_wait seconds and until the fade reports its end, then
		// stops sounds and frees the voice, SE and BGM data. Setting m_ScriptUpdate to false is
		// the signal GetEnable reports.
		this.m_Fade.StartFadeOutAnime(this._fade_wait);
		yield return new WaitForSeconds(this._fade_wait);
		while (!this.m_Fade.IsFadeAnimeEnd())
		{
			yield return 0;
		}
		yield return 0;
		yield return 0;
		yield return base.StartCoroutine(this.VoiceStop());
		yield return base.StartCoroutine(this.SEStop());
		CTimeManager.Instance.CheckExitAdvTime();
		CSoundManager.DeleteVOICE();
		CSoundManager.DeleteSE();
		CSoundManager.DeleteBGM();
		this.m_ScriptUpdate = false;
		yield break;
	}
	
	/// <summary>
	/// Lays out the history view; nothing happens when no CHistory was found.
	/// </summary>
	private void ScriptLogCreate()
	{
		if (this.m_History == null)
		{
			this.Log("m_History == null");
			return;
		}
		this.m_History.FinalizeSize();
	}

	public bool GetEnable()
	{
		return this.m_ScriptUpdate;
	}

	/// <summary>
	/// Jumps straight to the end of the script. Every ALBUM_FLAG and SEND_VMAIL line runs without
	/// waiting, and in the prologue every PASS line runs as well. The substring removes the "*:"
	/// prefix, and the states returned are ignored. The script is then reported as finished and
	/// both save slots are deleted.
	/// </summary>
	private IEnumerator FinishFunc()
	{
		this.m_messageWait = false;

		for (int i = 0; i < this.m_Text.Length; i++)
		{
			float wait = 0;
			if (this.m_Text[i].StartsWith("*:ALBUM_FLAG") || this.m_Text[i].StartsWith("*:SEND_VMAIL"))
			{
				this.Command(this.m_Text[i].Substring(2), ref wait, false);
			}
		}

		if (CSceneAdventure.prologue)
		{
			for (int i = 0; i < this.m_Text.Length; i++)
			{
				float wait = 0;
				if (this.m_Text[i].StartsWith("*:PASS"))
				{
					this.Command(this.m_Text[i].Substring(2), ref wait, false);
				}
			}
		}
		//終了時の処理
		this.m_API.Finish(m_target_key);
		while (!this.m_API.isFinish())
		{
			yield return 0;
		}
		this.m_ScriptUpdate = false;
		DeleteSave(null);
		DeleteSave(m_save.character_key);
		yield break;
	}

	/// <summary>
	/// Stopping by name works because LoadScript starts ScriptUpdate by name.
	/// </summary>
	private void DebugFinish()
	{
		base.StopCoroutine("ScriptUpdate");
		base.StartCoroutine(this.FinishFunc());
	}

	/// <summary>
	/// Writes the save record to the given slot. Characters and Live2D models are saved from the
	/// live objects through GetCommand rather than from the recorded commands, so they reflect
	/// later changes. ScriptUpdate saves with null and ContinueBack with the character key;
	/// DataLoad reads null as the "BACKUP" slot.
	/// </summary>
	private void DataSave(string _path)
	{
		this.m_save.scenario_key = this.m_scenario_key;
		this.m_save.target_key = this.m_target_key;
		this.m_save.command_chara = new ArrayList();
		CCharaFace cCharaFace;
		for (int i = 0; i < this.m_FrontChara.childCount; i++)
		{
			cCharaFace = this.m_FrontChara.GetChild(i).GetComponent<CCharaFace>();
			this.m_save.command_chara.Add(cCharaFace.GetCommand());
		}
		for (int j = 0; j < this.m_BackChara.childCount; j++)
		{
			cCharaFace = this.m_BackChara.GetChild(j).GetComponent<CCharaFace>();
			this.m_save.command_chara.Add(cCharaFace.GetCommand());
		}
		this.m_save.command_live2d = new ArrayList();
		{
			CScriptLive2D cscriptLive2D;
			for (int k = 0; k < this.m_FrontLive2D_Save.childCount; k++)
			{
				cscriptLive2D = this.m_FrontLive2D_Save.GetChild(k).GetComponent<CScriptLive2D>();
				this.m_save.command_live2d.Add(cscriptLive2D.GetCommand());
			}
		}
		CAdventureSaveLoadManager.save(ref this.m_save, _path);
	}

	private void DeleteSave(string _path)
	{
		CAdventureSaveLoadManager.deleteSaveData(_path);
	}

	/// <summary>
	/// Restores a save. Scene commands are replayed in a fixed order: background, BGM, characters,
	/// Live2D, images, stills, variables, album flags, mails, quake, ng jump, text, window,
	/// fade-out, fade-in, then the history. Visual commands replay with _empty set, which skips
	/// their animation. NUMBER, ALBUM_FLAG, SEND_VMAIL and QUAKE replay fully. It returns false
	/// when the slot has no data.
	/// </summary>
	public bool DataLoad(string _path)
	{
		if (_path == null)
		{
			_path = "BACKUP";
		}
		Hashtable hashtable = CAdventureSaveLoadManager.load(_path, false);
		if (hashtable != null)
		{
			int num = (!hashtable.ContainsKey("INDEX")) ? 0 : ((int)hashtable["INDEX"]);
			this.m_TextIndex = num;
			float wait = 0f;
			this.m_DispName = string.Empty;
			if (this.Load(ref this.m_save.disp_name, hashtable, "DISP_NAME"))
			{
				this.m_DispName = this.m_save.disp_name;
			}
			// The Load overloads replace the m_save lists with the stored ones, so commands that
			// run later keep adding to the restored lists.
			if (this.Load(ref this.m_save.command_bg, hashtable, "COMMAND_BG"))
			{
				foreach (string command in this.m_save.command_bg)
				{
					this.Command_BG(command, ref wait, true);
				}
			}
			if (this.Load(ref this.m_save.command_bgm, hashtable, "COMMAND_BGM"))
			{
				foreach (string command in this.m_save.command_bgm)
				{
					this.Command_BGM(command, true);
				}
			}
			if (this.Load(ref this.m_save.command_chara, hashtable, "COMMAND_CHARA"))
			{
				foreach (string command in this.m_save.command_chara)
				{
					this.Command_CHARA(command, ref wait, true);
				}
			}
			if (this.Load(ref this.m_save.command_live2d, hashtable, "COMMAND_LIVE2D"))
			{
				foreach (string command in this.m_save.command_live2d)
				{
					this.Command_LIVE2D(command, ref wait, true);
				}
			}
			if (this.Load(ref this.m_save.command_image, hashtable, "COMMAND_IMAGE"))
			{
				foreach (string command in this.m_save.command_image)
				{
					this.Command_IMAGE(command, ref wait, true);
				}
			}
			if (this.Load(ref this.m_save.command_still, hashtable, "COMMAND_STILL"))
			{
				foreach (string command in this.m_save.command_still)
				{
					this.Command_STILL(command, ref wait, true);
				}
			}
			if (this.Load(ref this.m_save.command_number, hashtable, "COMMAND_NUMBER"))
			{
				foreach (string command in this.m_save.command_number)
				{
					this.Command_NUMBER(command, false);
				}
			}
			if (this.Load(ref this.m_save.command_album, hashtable, "COMMAND_ALBUM_FLAG"))
			{
				foreach (string command in this.m_save.command_album)
				{
					this.Command_ALBUM_FLAG(command, false);
				}
			}
			if (this.Load(ref this.m_save.command_vmail, hashtable, "COMMAND_SEND_VMAIL"))
			{
				foreach (string command in this.m_save.command_vmail)
				{
					this.Command_SEND_VMAIL(command, false);
				}
			}
			if (this.Load(ref this.m_save.command_quake, hashtable, "COMMAND_QUAKE"))
			{
				this.Command_QUAKE(this.m_save.command_quake, ref wait, false);
			}
			// A jump recorded when a web scene was opened resumes at its ng label. The label is
			// cleared at the end so that it is used only once.
			if (this.Load(ref this.m_save.command_ng, hashtable, "COMMAND_NG"))
			{
				this.JumpCommand(this.m_save.command_ng);
			}
			if (this.Load(ref this.m_save.command_text, hashtable, "TEXT"))
			{
				this.m_DispText = this.m_save.command_text;
			}
			// A missing or empty window command leaves the message window hidden.
			if (this.Load(ref this.m_save.command_window_view, hashtable, "COMMAND_WINDOW_VIEW"))
			{
				Debug.Log(this.m_save.command_window_view);
				if (this.m_save.command_window_view != string.Empty)
				{
					this.Command_WINDOW_VIEW(this.m_save.command_window_view, ref wait, true);
				}
				else
				{
					this._mesWindow.SetEnable(false, false, 1);
				}
			}
			else
			{
				this._mesWindow.SetEnable(false, false, 1);
			}
			if (this.Load(ref this.m_save.command_fadeout, hashtable, "COMMAND_FADE_OUT"))
			{
				this.Command_FADE_OUT(this.m_save.command_fadeout, ref wait, true);
			}
			if (this.Load(ref this.m_save.command_fadein, hashtable, "COMMAND_FADE_IN"))
			{
				this.Command_FADE_IN(this.m_save.command_fadein, ref wait, true);
			}
			// History is rebuilt only when both lists exist and have the same length. Escaped
			// "\\n" becomes a newline again, and names with the 8-character "<select>" prefix
			// become choice entries.
			this.m_save.history_text = new ArrayList();
			this.m_save.history_name = new ArrayList();
			if (this.Load(ref this.m_save.history_name, hashtable, "HISTORY_NAME") && this.Load(ref this.m_save.history_text, hashtable, "HISTORY_TEXT"))
			{
				Debug.Log("name_Count" + this.m_save.history_name.Count);
				Debug.Log("text_Count" + this.m_save.history_text.Count);
				if (this.m_save.history_name.Count == this.m_save.history_text.Count)
				{
					for (int i = 0; i < this.m_save.history_name.Count; i++)
					{
						string text = (string)this.m_save.history_name[i];
						string text2 = (string)this.m_save.history_text[i];
						text2 = text2.Replace("\\n", "\n");
						this.m_save.history_text[i] = text2;
						if (text.StartsWith("<select>"))
						{
							this.m_History.AddSelect(text.Substring(8));
						}
						else
						{
							this.m_History.AddName(text);
							this.m_History.AddText(text2);
						}
					}
				}
			}
			Debug.Log("bgm" + hashtable["COMMAND_BGM"]);

			// The keys come from the save itself, so a restore returns to the scenario and
			// character it was saved for.
			this.m_save.character_key = (string)hashtable["CHARACTER_KEY"];
			this.m_save.scenario_key = (string)hashtable["SCENARIO_KEY"];
			this.m_save.target_key = (string)hashtable["TARGET_KEY"];
			this.m_save.command_ng = string.Empty;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns false when the key is missing, or when the value is empty after turning "\\n" back
	/// into newlines; the output is null in both cases.
	/// </summary>
	private bool Load(ref string _str, Hashtable _ht, string _key)
	{
		_str = (string)((!_ht.ContainsKey(_key)) ? null : _ht[_key]);
		if (_str == null)
		{
			return false;
		}
		_str = _str.Replace("\\n", "\n");
		if (_str == string.Empty)
		{
			_str = null;
		}
		return _str != null;
	}

	/// <summary>
	/// Returns whether the key holds a value; the output is null otherwise.
	/// </summary>
	private bool Load(ref Hashtable _data, Hashtable _ht, string _key)
	{
		_data = (Hashtable)((!_ht.ContainsKey(_key)) ? null : _ht[_key]);
		return _data != null;
	}

	/// <summary>
	/// Never leaves the output null: a missing key yields a new empty list, so later Add calls
	/// work. The return value still shows whether the key was present.
	/// </summary>
	private bool Load(ref ArrayList _data, Hashtable _ht, string _key)
	{
		_data = (ArrayList)((!_ht.ContainsKey(_key)) ? null : _ht[_key]);
		bool result = _data != null;
		if (_data == null)
		{
			_data = new ArrayList();
		}
		return result;
	}
	
	/// <summary>
	/// Finds the first character of _base and of _material that occurs anywhere in _check_string
	/// (IndexOfAny matches single characters). It skips the string's length plus one, and compares
	/// the text from there to the next ',' or ')'. Either string null, or no match in either, gives
	/// false.
	/// </summary>
	private bool IsSameCommand(string _check_string, string _base, string _material)
	{
		if (_base == null || _material == null)
		{
			return false;
		}
		int num = _base.IndexOfAny(_check_string.ToCharArray());
		int num2 = _material.IndexOfAny(_check_string.ToCharArray());
		if (num >= 0 && num2 >= 0)
		{
			num += _check_string.Length + 1;
			num2 += _check_string.Length + 1;
			char[] anyOf = new char[]
				{
					',',
					')'
				};
			int num3 = _base.IndexOfAny(anyOf, num);
			int num4 = _material.IndexOfAny(anyOf, num2);
			num3 -= num;
			num4 -= num2;
			string a = _base.Substring(num, num3);
			string b = _material.Substring(num2, num4);
			if (a == b)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Merges argument lists: each key of _base takes the value of the same key in _material when
	/// present. Keys found only in _material are dropped, and the result has no command name or
	/// brackets. For example, base "CHARA(name=a,posX=0)" with material "CHARA(posX=100,face=b)"
	/// gives "name=a,posX=100". A null base returns the material unchanged.
	/// </summary>
	private string CommandSynthesis(string _base, string _material)
	{
		if (_base == null)
		{
			return _material;
		}
		string text = null;
		_base = this.CommandCut(_base);
		_material = this.CommandCut(_material);
		ArrayList arrayList = this.TextSplit(_base);
		ArrayList arrayList2 = this.TextSplit(_material);
		for (int i = 0; i < arrayList.Count; i++)
		{
			string[] array = ((string)arrayList[i]).Split(new char[]
				{
					'='
				});
			for (int j = 0; j < arrayList2.Count; j++)
			{
				string[] array2 = ((string)arrayList2[j]).Split(new char[]
					{
						'='
					});
				if (array[0] == array2[0])
				{
					array[1] = array2[1];
				}
			}
			text = text + array[0] + "=" + array[1];
			if (i != arrayList.Count - 1)
			{
				text += ",";
			}
		}
		return text;
	}

    public void ADVErrorPopup(string _text)
    {
    }
    
    public void OnPopupPress(CPopup popup, int index)
    {
    }

    /// <summary>
    /// Reads the sub-revision from the scenario's header.json and stores it in the save record when
    /// it is found; otherwise the record keeps its current value.
    /// </summary>
    public void SaveSubRevision()
    {
        string path = "scenario/" + CGlobalConfig.GameKey + "/" + m_scenario_key + "/header.json";
        int subrevision = 0;
        if (CAdventureSaveLoadManager.GetSubrevision(path,ref subrevision))
        {
            m_save.sub_revision = subrevision;
        }
    }
}
