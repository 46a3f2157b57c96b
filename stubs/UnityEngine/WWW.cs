// Stand-in for Unity's WWW and WWWForm (UnityEngine): real HTTP GET, POST of a form, and file:// reads.
// The request completes before the constructor returns, as on an infinitely fast network, so runs are repeatable.
// While Application.internetReachability is NotReachable (the phone offline) a request fails with no answer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		private readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> kv in m_fields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(WWW.EscapeURL(kv.Key)).Append('=').Append(WWW.EscapeURL(kv.Value));
				}
				return Encoding.ASCII.GetBytes(sb.ToString());
			}
		}
	}

	public class WWW : IDisposable
	{
		/// <summary>Seconds an HTTP request may take before it fails.</summary>
		public static int TimeoutMs = 10000;

		private byte[] m_bytes = new byte[0];
		public string url { get; private set; }
		public string error { get; private set; }
		public bool isDone { get; private set; }
		public float progress { get { return isDone ? 1f : 0f; } }
		public float uploadProgress { get { return isDone ? 1f : 0f; } }
		public Dictionary<string, string> responseHeaders { get; private set; }

		public WWW(string url) : this(url, (byte[])null, (Dictionary<string, string>)null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, (Dictionary<string, string>)null) { }
		public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, ToDictionary(headers)) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			responseHeaders = new Dictionary<string, string>();
			try
			{
				if (url.StartsWith("file://")) ReadFile(url.Substring(7));
				else if (Application.internetReachability == NetworkReachability.NotReachable) error = "Could not resolve host";
				else if (url.StartsWith("http://") || url.StartsWith("https://")) Request(postData, headers);
				else error = "unsupported URL";
			}
			catch (Exception e) { error = e.Message; }
			isDone = true;
			if (error != null) Engine.Print("www", "error " + url + " : " + error);
		}

		private static Dictionary<string, string> ToDictionary(Hashtable h)
		{
			if (h == null) return null;
			Dictionary<string, string> d = new Dictionary<string, string>();
			foreach (DictionaryEntry e in h) d[e.Key.ToString()] = e.Value == null ? "" : e.Value.ToString();
			return d;
		}

		private void ReadFile(string path)
		{
			if (path.StartsWith("jar:")) { error = "Couldn't open file " + path; return; }
			if (!File.Exists(path)) { error = "Couldn't open file " + path; return; }
			m_bytes = File.ReadAllBytes(path);
		}

		private void Request(byte[] postData, Dictionary<string, string> headers)
		{
			HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
			req.Timeout = TimeoutMs;
			req.ReadWriteTimeout = TimeoutMs;
			req.Proxy = null;
			req.KeepAlive = false;
			if (headers != null)
				foreach (KeyValuePair<string, string> kv in headers)
				{
					if (kv.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) req.ContentType = kv.Value;
					else req.Headers[kv.Key] = kv.Value;
				}
			if (postData != null)
			{
				req.Method = "POST";
				if (req.ContentType == null) req.ContentType = "application/x-www-form-urlencoded";
				req.ContentLength = postData.Length;
				using (Stream s = req.GetRequestStream()) s.Write(postData, 0, postData.Length);
			}
			HttpWebResponse res;
			try { res = (HttpWebResponse)req.GetResponse(); }
			catch (WebException e)
			{
				res = e.Response as HttpWebResponse;
				if (res == null) { error = e.Message; return; }
				error = (int)res.StatusCode + " " + res.StatusDescription;
			}
			using (res)
			{
				foreach (string key in res.Headers.AllKeys) responseHeaders[key.ToUpperInvariant()] = res.Headers[key];
				using (Stream s = res.GetResponseStream())
				using (MemoryStream ms = new MemoryStream())
				{
					s.CopyTo(ms);
					m_bytes = ms.ToArray();
				}
			}
		}

		public byte[] bytes { get { return m_bytes; } }
		public string text { get { return Encoding.UTF8.GetString(m_bytes); } }
		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(url) };
				tex.LoadImage(m_bytes);
				return tex;
			}
		}
		public AudioClip GetAudioClip(bool threeD) { return AudioClip.FromBytes(Path.GetFileNameWithoutExtension(url.Split('?')[0]), m_bytes); }
		public AudioClip GetAudioClip(bool threeD, bool stream) { return GetAudioClip(threeD); }
		public AudioClip audioClip { get { return GetAudioClip(false); } }
		public void Dispose() { }

		private const string Unreserved = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789-_.*";

		/// <summary>Form encoding: unreserved characters stay, a space becomes '+', the rest %XX of UTF-8.</summary>
		public static string EscapeURL(string s)
		{
			if (s == null) return null;
			StringBuilder sb = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(s))
			{
				if (Unreserved.IndexOf((char)b) >= 0) sb.Append((char)b);
				else if (b == ' ') sb.Append('+');
				else sb.Append('%').Append(b.ToString("X2"));
			}
			return sb.ToString();
		}

		public static string UnEscapeURL(string s)
		{
			if (s == null) return null;
			List<byte> bytes = new List<byte>();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '+') bytes.Add((byte)' ');
				else if (c == '%' && i + 2 < s.Length && Uri.IsHexDigit(s[i + 1]) && Uri.IsHexDigit(s[i + 2]))
				{
					bytes.Add(Convert.ToByte(s.Substring(i + 1, 2), 16));
					i += 2;
				}
				else bytes.AddRange(Encoding.UTF8.GetBytes(c.ToString()));
			}
			return Encoding.UTF8.GetString(bytes.ToArray());
		}
	}
}
