// Stand-in for the game's modified gree unity-webview plug-in (WebViewObject): a native web view laid over the game.
// Nothing is fetched or shown. Every call is recorded (URL, headers, margins, visibility, position, JavaScript) and a
// load prints "[webview] load <url>" and completes on the next frame. The host plays the page through Page (a
// "unity:" link: the callback gets the text after "unity:", URL-escaped as the browser sends it) and Link (a plain
// "http:" link goes to the callback, which the game reloads with its headers; other links load in the view itself).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	private static readonly List<WebViewObject> s_live = new List<WebViewObject>();
	private static int s_loadSerial;

	private Action<string> m_callback;
	private string m_url;
	private int m_loadFrame = -1;
	private int m_loadSerial;
	private bool m_visible;
	private float m_left, m_top, m_right, m_bottom;
	private float m_x, m_y;
	private readonly Dictionary<string, string> m_headerValues = new Dictionary<string, string>();
	private readonly Dictionary<string, string> m_loadHeaders = new Dictionary<string, string>();
	private readonly List<string> m_loads = new List<string>();
	private readonly List<string> m_js = new List<string>();

	/// <summary>Every web view not yet destroyed, oldest first.</summary>
	public static IList<WebViewObject> Live { get { return s_live.AsReadOnly(); } }

	public bool Initialized { get { return m_callback != null; } }
	/// <summary>The URL last loaded.</summary>
	public string Url { get { return m_url; } }
	/// <summary>Every URL loaded, in order.</summary>
	public IList<string> LoadedUrls { get { return m_loads.AsReadOnly(); } }
	/// <summary>The header table given with the last LoadURL_Header (empty after a plain LoadURL).</summary>
	public IDictionary<string, string> LoadHeaders { get { return new Dictionary<string, string>(m_loadHeaders); } }
	/// <summary>Values set by SetHeaderValue.</summary>
	public IDictionary<string, string> HeaderValues { get { return new Dictionary<string, string>(m_headerValues); } }
	public IList<string> EvaluatedJS { get { return m_js.AsReadOnly(); } }
	public bool Visible { get { return m_visible; } }
	public float MarginLeft { get { return m_left; } }
	public float MarginTop { get { return m_top; } }
	public float MarginRight { get { return m_right; } }
	public float MarginBottom { get { return m_bottom; } }
	public float PositionX { get { return m_x; } }
	public float PositionY { get { return m_y; } }

	private void Awake()
	{
		if (!s_live.Contains(this)) s_live.Add(this);
	}

	private void OnDestroy()
	{
		s_live.Remove(this);
	}

	public void Init(Action<string> cb)
	{
		m_callback = cb;
	}

	public void LoadURL(string url)
	{
		m_loadHeaders.Clear();
		Load(url);
	}

	public void LoadURL_Header(string url, Hashtable headers)
	{
		m_loadHeaders.Clear();
		if (headers != null)
			foreach (DictionaryEntry kv in headers)
				m_loadHeaders[kv.Key.ToString()] = kv.Value == null ? "" : kv.Value.ToString();
		Load(url);
	}

	private void Load(string url)
	{
		m_url = url;
		m_loads.Add(url);
		m_loadFrame = Engine.FrameCount;
		m_loadSerial = ++s_loadSerial;
		Engine.Print("webview", "load " + url);
	}

	public void SetHeaderValue(string key, string value)
	{
		if (key != null) m_headerValues[key] = value;
	}

	public void EvaluateJS(string js)
	{
		m_js.Add(js);
	}

	// A load completes on the frame after the one that started it.
	public bool GetLoadComplete()
	{
		return m_loadFrame >= 0 && Engine.FrameCount > m_loadFrame;
	}

	public void SetMargins(float left, float top, float right, float bottom)
	{
		m_left = left; m_top = top; m_right = right; m_bottom = bottom;
	}

	public void SetVisibility(bool visible)
	{
		if (m_visible == visible) return;
		m_visible = visible;
		Engine.Print("webview", visible ? "show" : "hide");
	}

	public void SetPosition(float x, float y)
	{
		m_x = x; m_y = y;
	}

	// ---- host hooks ----

	/// <summary>The page shown: the most recently loaded live, visible web view whose load has completed.</summary>
	public static WebViewObject Shown
	{
		get
		{
			WebViewObject shown = null;
			foreach (WebViewObject v in s_live)
			{
				if (v == null || !v.m_visible || !v.GetLoadComplete() || !v.gameObject.activeInHierarchy) continue;
				if (shown == null || v.m_loadSerial > shown.m_loadSerial) shown = v;
			}
			return shown;
		}
	}

	/// <summary>
	/// The page shown follows a "unity:" link carrying <paramref name="command"/> (with or without the prefix): the
	/// callback gets the text after "unity:" as the browser escapes it. False when no page is shown.
	/// </summary>
	public static bool Page(string command)
	{
		WebViewObject view = Shown;
		if (view == null || command == null) return false;
		Engine.Print("webview", "page " + command);
		view.Send(StripScheme(command));
		return true;
	}

	/// <summary>
	/// The page shown follows a link: a "unity:" link is a command as in Page; a plain "http:" link is handed to the
	/// callback, which the game loads again with its headers; any other link loads in the view. False when no page.
	/// </summary>
	public static bool Link(string url)
	{
		WebViewObject view = Shown;
		if (view == null || url == null) return false;
		Engine.Print("webview", "link " + url);
		if (url.StartsWith("unity:", StringComparison.Ordinal)) view.Send(StripScheme(url));
		else if (url.StartsWith("http:", StringComparison.Ordinal)) view.Send(url);
		else view.LoadURL(url);
		return true;
	}

	private void Send(string message)
	{
		if (m_callback != null) m_callback(message);
	}

	private static string StripScheme(string command)
	{
		string text = command.StartsWith("unity:", StringComparison.Ordinal) ? command.Substring(6) : command;
		return Escape(text);
	}

	// The browser percent-escapes spaces, control characters and non-ASCII (as UTF-8) in the link it reports.
	private static string Escape(string text)
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c > ' ' && c < 0x7f) { sb.Append(c); continue; }
			int n = char.IsHighSurrogate(c) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]) ? 2 : 1;
			foreach (byte b in Encoding.UTF8.GetBytes(text.Substring(i, n))) sb.Append('%').Append(b.ToString("X2"));
			i += n - 1;
		}
		return sb.ToString();
	}
}
