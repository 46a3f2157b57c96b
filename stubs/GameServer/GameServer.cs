// Stand-in for the game's server (not the real one): an HTTP server on 127.0.0.1 at a free port. Under its base URL it
// answers the web API that CWebApi posts to ("regist", "methods/<name>": GameServerApi), hands out the resource files
// of its data folder ("res/<resource_key>/<file>", or "res/<resource_key>.zip" for a folder of several files, zipped
// when asked), blank placeholder images ("img/<name>.png") and a plain HTML page for every other path (the web pages:
// "<page name>?<query>"). Each request prints one line: "[api] POST <path>", "[download] <path>" or "[web] GET <path>".
// Players live in memory by pid; when given a state file the server also keeps them there, and its port beside it,
// so that a later start of the server still knows them at the same address, as the real one would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using UnityEngine;

public sealed class GameServer
{
	private readonly HttpListener m_listener = new HttpListener();
	private readonly Thread m_thread;
	private readonly GameServerApi m_api;

	/// <summary>The base URL, ending in '/'.</summary>
	public string Url { get; private set; }
	/// <summary>The folder of the server's files: catalog.txt, blank.png and resources/.</summary>
	public string DataFolder { get; private set; }
	public GameServerApi Api { get { return m_api; } }
	/// <summary>How far the server's clock (its server_date) is set from this machine's.</summary>
	public TimeSpan ClockOffset;

	private GameServer(string dataFolder, string stateFile)
	{
		DataFolder = dataFolder;
		m_api = new GameServerApi(this, stateFile);
		// Its address stays from start to start when it can (the phone keeps download URLs), as a real server's does.
		string portFile = stateFile == null ? null : stateFile + ".port";
		int saved;
		if (portFile == null || !File.Exists(portFile) || !int.TryParse(File.ReadAllText(portFile), out saved)) saved = 0;
		for (int attempt = 0; ; attempt++)
		{
			int port = attempt == 0 && saved > 0 ? saved : FreePort();
			Url = "http://127.0.0.1:" + port + "/";
			m_listener.Prefixes.Clear();
			m_listener.Prefixes.Add(Url);
			try { m_listener.Start(); break; }
			catch (Exception e) { if (attempt > 5 || !(e is HttpListenerException || e is SocketException)) throw; }
		}
		if (portFile != null)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(portFile));
			File.WriteAllText(portFile, new Uri(Url).Port.ToString(CultureInfo.InvariantCulture));
		}
		m_thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
		m_thread.Start();
	}

	/// <summary>Starts a server on its data folder; stateFile (may be null) keeps the players between starts.</summary>
	public static GameServer Start(string dataFolder, string stateFile)
	{
		return new GameServer(dataFolder, stateFile);
	}

	public void Stop()
	{
		m_listener.Stop();
	}

	private static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	private void Serve()
	{
		while (m_listener.IsListening)
		{
			HttpListenerContext context;
			try { context = m_listener.GetContext(); }
			catch (Exception) { return; }
			try { Handle(context); }
			catch (Exception e)
			{
				Engine.Print("server", "error " + context.Request.Url.AbsolutePath + " : " + e.Message);
				try { Reply(context, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); } catch (Exception) { }
			}
		}
	}

	private void Handle(HttpListenerContext context)
	{
		HttpListenerRequest request = context.Request;
		string path = Uri.UnescapeDataString(request.Url.AbsolutePath.TrimStart('/'));
		if (request.HttpMethod == "POST")
		{
			Engine.Print("api", "POST " + path);
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
			string answer = m_api.Call(path, HttpUtility.ParseQueryString(body, Encoding.UTF8));
			if (answer == null) Reply(context, 404, "text/plain", Encoding.UTF8.GetBytes("no API " + path));
			else Reply(context, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(answer));
			return;
		}
		if (path.StartsWith("res/") || path.StartsWith("img/"))
		{
			Engine.Print("download", path);
			byte[] file = path.StartsWith("img/") ? (path.EndsWith(".png") ? ReadData("blank.png") : null) : ResourceFile(path.Substring(4));
			if (file == null) Reply(context, 404, "text/plain", Encoding.UTF8.GetBytes("no file " + path));
			else Reply(context, 200, "application/octet-stream", file);
			return;
		}
		Engine.Print("web", "GET /" + path);
		string name = HttpUtility.HtmlEncode(path.Length == 0 ? "top" : path);
		string page = "<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>" + name + "</title></head><body><h1>" + name +
			"</h1><p>" + HttpUtility.HtmlEncode(request.Url.Query) + "</p></body></html>\n";
		Reply(context, 200, "text/html; charset=utf-8", Encoding.UTF8.GetBytes(page));
	}

	private static void Reply(HttpListenerContext context, int status, string type, byte[] body)
	{
		context.Response.StatusCode = status;
		context.Response.ContentType = type;
		context.Response.ContentLength64 = body.Length;
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}

	// ---- data ----

	public byte[] ReadData(string file)
	{
		string full = Path.Combine(DataFolder, file);
		return File.Exists(full) ? File.ReadAllBytes(full) : null;
	}

	public string ReadText(string file)
	{
		byte[] bytes = ReadData(file);
		return bytes == null ? null : Encoding.UTF8.GetString(bytes);
	}

	/// <summary>A resource the server hands out: one folder of data/resources, named by its key.</summary>
	public sealed class Resource
	{
		public string Key;
		public string Type;
		public int SubRevision;
		public int Size;
		/// <summary>The path under the base URL: the file itself, or a zip of the folder's files.</summary>
		public string Path;
	}

	/// <summary>Every resource, by key. The type is the key's first segment; the revision is the minute (since 2020)
	/// of the folder's newest file, so that changing a file makes an update.</summary>
	public List<Resource> Resources()
	{
		List<Resource> list = new List<Resource>();
		string root = System.IO.Path.Combine(DataFolder, "resources");
		if (!Directory.Exists(root)) return list;
		string[] dirs = Directory.GetDirectories(root);
		Array.Sort(dirs, StringComparer.Ordinal);
		foreach (string dir in dirs)
		{
			string[] files = Directory.GetFiles(dir);
			if (files.Length == 0) continue;
			string key = System.IO.Path.GetFileName(dir);
			DateTime newest = DateTime.MinValue;
			long size = 0;
			foreach (string f in files)
			{
				FileInfo info = new FileInfo(f);
				if (info.LastWriteTimeUtc > newest) newest = info.LastWriteTimeUtc;
				size += info.Length;
			}
			list.Add(new Resource
			{
				Key = key,
				Type = key.Split('.')[0],
				SubRevision = Math.Max(1, (int)(newest - new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMinutes),
				Size = (int)Math.Max(1, size),
				Path = "res/" + (files.Length == 1 ? key + "/" + System.IO.Path.GetFileName(files[0]) : key + ".zip"),
			});
		}
		return list;
	}

	private byte[] ResourceFile(string path)
	{
		string root = System.IO.Path.Combine(DataFolder, "resources");
		if (path.Contains("..")) return null;
		if (path.EndsWith(".zip") && path.IndexOf('/') < 0)
		{
			string dir = System.IO.Path.Combine(root, path.Substring(0, path.Length - 4));
			if (!Directory.Exists(dir)) return null;
			using (MemoryStream ms = new MemoryStream())
			{
				using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
				{
					string[] files = Directory.GetFiles(dir);
					Array.Sort(files, StringComparer.Ordinal);
					foreach (string f in files)
						using (Stream entry = zip.CreateEntry(System.IO.Path.GetFileName(f)).Open())
						{
							byte[] bytes = File.ReadAllBytes(f);
							entry.Write(bytes, 0, bytes.Length);
						}
				}
				return ms.ToArray();
			}
		}
		string file = System.IO.Path.Combine(root, path);
		return File.Exists(file) ? File.ReadAllBytes(file) : null;
	}

	// ---- JSON (what the client's CJsonmap reads: objects, arrays, strings, ints, bools, null) ----

	public static string Json(object value)
	{
		StringBuilder sb = new StringBuilder();
		WriteJson(sb, value);
		return sb.ToString();
	}

	private static void WriteJson(StringBuilder sb, object value)
	{
		if (value == null) sb.Append("null");
		else if (value is bool) sb.Append((bool)value ? "true" : "false");
		else if (value is int || value is long) sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
		else if (value is string)
		{
			sb.Append('"');
			foreach (char c in (string)value)
			{
				if (c == '"' || c == '\\') sb.Append('\\').Append(c);
				else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
				else sb.Append(c);
			}
			sb.Append('"');
		}
		else if (value is IDictionary)
		{
			sb.Append('{');
			bool first = true;
			foreach (DictionaryEntry e in (IDictionary)value)
			{
				if (!first) sb.Append(',');
				first = false;
				WriteJson(sb, e.Key.ToString());
				sb.Append(':');
				WriteJson(sb, e.Value);
			}
			sb.Append('}');
		}
		else if (value is IEnumerable)
		{
			sb.Append('[');
			bool first = true;
			foreach (object o in (IEnumerable)value)
			{
				if (!first) sb.Append(',');
				first = false;
				WriteJson(sb, o);
			}
			sb.Append(']');
		}
		else WriteJson(sb, value.ToString());
	}

	/// <summary>A string field of a flat JSON text of the server's data (its own files only).</summary>
	public static string JsonField(string json, string name)
	{
		if (json == null) return null;
		System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(json, "\"" + name + "\"\\s*:\\s*\"([^\"]*)\"");
		return m.Success ? m.Groups[1].Value : null;
	}
}
