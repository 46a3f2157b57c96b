// Stand-in for Unity's assets and rendering objects (UnityEngine): Resources, TextAsset, AudioClip, AudioSource,
// textures, materials, camera, renderer, colliders, GL and GUI. Files under the game's Resources folder load for real;
// nothing is drawn: textures keep their size, audio sources keep their play state and print what they play and the
// volume changes heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly string[] s_textExt = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm" };
		private static readonly string[] s_audioExt = { ".wav", ".mp3", ".ogg" };
		private static readonly string[] s_imageExt = { ".png", ".jpg", ".jpeg" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			if (string.IsNullOrEmpty(path)) return null;
			string file = FindFile(path);
			if (file == null)
				return typeof(GameObject).IsAssignableFrom(type) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type) ? Engine.LoadPrefab(path) : null;
			string ext = Path.GetExtension(file).ToLowerInvariant();
			string name = Path.GetFileNameWithoutExtension(file);
			if (Array.IndexOf(s_audioExt, ext) >= 0 && (type == typeof(Object) || type == typeof(AudioClip)))
				return AudioClip.FromBytes(name, File.ReadAllBytes(file));
			if (Array.IndexOf(s_imageExt, ext) >= 0 && (type == typeof(Object) || typeof(Texture).IsAssignableFrom(type)))
			{
				Texture2D tex = new Texture2D(2, 2) { name = name };
				tex.LoadImage(File.ReadAllBytes(file));
				return tex;
			}
			if (ext == ".mat" && (type == typeof(Object) || type == typeof(Material)))
				return new Material(File.ReadAllText(file).Trim()) { name = name };
			if (type == typeof(Object) || type == typeof(TextAsset))
				return new TextAsset(File.ReadAllBytes(file)) { name = name };
			return null;
		}

		// Unity's Resources paths carry no extension and ignore case; the game's sometimes carry one.
		private static string FindFile(string path)
		{
			string root = Engine.ResourcesPath;
			if (!Directory.Exists(root)) return null;
			string[] parts = path.Replace('\\', '/').Split('/');
			string dir = root;
			for (int i = 0; i < parts.Length - 1; i++)
			{
				string next = null;
				foreach (string d in Directory.GetDirectories(dir))
					if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) { next = d; break; }
				if (next == null) return null;
				dir = next;
			}
			string last = parts[parts.Length - 1];
			string best = null;
			foreach (string f in Directory.GetFiles(dir))
			{
				string fn = Path.GetFileName(f);
				if (string.Equals(fn, last, StringComparison.OrdinalIgnoreCase)) return f;
				if (best == null && string.Equals(Path.GetFileNameWithoutExtension(fn), last, StringComparison.OrdinalIgnoreCase)) best = f;
			}
			return best;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public class TextAsset : Object
	{
		private readonly byte[] m_bytes;
		public TextAsset() { m_bytes = new byte[0]; }
		public TextAsset(byte[] bytes) { m_bytes = bytes; }
		public byte[] bytes { get { return m_bytes; } }
		public string text
		{
			get
			{
				int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
			}
		}
	}

	public class AssetBundle : Object { }
	public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle; }

	public class AudioClip : Object
	{
		public float length { get; private set; }
		/// <summary>False when nothing was read (a failed WWW): such a clip plays nothing.</summary>
		public bool isReadyToPlay { get; private set; }
		public int frequency { get; private set; }

		// The length comes from a WAV header; other formats are taken as one second (nothing is decoded).
		internal static AudioClip FromBytes(string name, byte[] data)
		{
			AudioClip clip = new AudioClip { name = name, length = 1f, frequency = 44100, isReadyToPlay = data != null && data.Length > 0 };
			if (data != null && data.Length >= 44 && Encoding.ASCII.GetString(data, 0, 4) == "RIFF" && Encoding.ASCII.GetString(data, 8, 4) == "WAVE")
			{
				int byteRate = BitConverter.ToInt32(data, 28);
				clip.frequency = BitConverter.ToInt32(data, 24);
				if (byteRate > 0) clip.length = (data.Length - 44) / (float)byteRate;
			}
			return clip;
		}
	}

	public class AudioSource : Behaviour
	{
		private AudioClip m_clip;
		/// <summary>Another clip stops what is playing, as in Unity.</summary>
		public AudioClip clip { get { return m_clip; } set { if (value != m_clip) Stop(); m_clip = value; } }
		private float m_volume = 1f;
		public bool loop;
		public float pitch = 1f;
		public bool mute;
		public bool playOnAwake;
		private bool m_playing, m_paused;
		private float m_time;

		/// <summary>A change heard (while playing) prints "[audio] volume <clip> <v>".</summary>
		public float volume
		{
			get { return m_volume; }
			set
			{
				float v = Mathf.Clamp01(value);
				if (isPlaying && v.ToString("F2") != m_volume.ToString("F2")) Engine.Print("audio", string.Format("volume {0} {1:F2}", clip.name, v));
				m_volume = v;
			}
		}
		public float time { get { return m_time; } set { m_time = value; } }
		public bool isPlaying { get { Advance(); return m_playing && !m_paused; } }

		private int m_lastFrame;
		// Play time follows game time; a clip that does not loop stops at its end.
		private void Advance()
		{
			if (m_lastFrame == Engine.FrameCount) return;
			int frames = Engine.FrameCount - m_lastFrame;
			m_lastFrame = Engine.FrameCount;
			if (!m_playing || m_paused || clip == null) return;
			m_time += frames * Time.deltaTime;
			if (m_time < clip.length) return;
			if (loop) m_time = clip.length > 0 ? m_time % clip.length : 0;
			else { m_playing = false; m_time = 0; }
		}

		public void Play()
		{
			Advance();
			if (clip == null || !clip.isReadyToPlay) return;
			if (!m_paused) m_time = 0;
			m_playing = true;
			m_paused = false;
			Engine.Print("audio", "play " + clip.name + string.Format(" volume {0:F2}", m_volume) + (loop ? " loop" : ""));
		}
		public void Pause() { Advance(); if (m_playing) { m_paused = true; Engine.Print("audio", "pause " + (clip == null ? "" : clip.name)); } }
		public void Stop()
		{
			Advance();
			if (m_playing) Engine.Print("audio", "stop " + (clip == null ? "" : clip.name));
			m_playing = false; m_paused = false; m_time = 0;
		}
	}

	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		public TextureFormat format;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; this.format = format; }

		// Reads the size from a PNG or JPEG header; the pixels are not kept (nothing is drawn).
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = BigEndian(data, 16); height = BigEndian(data, 20);
				return true;
			}
			if (data[0] == 0xFF && data[1] == 0xD8)
			{
				for (int i = 2; i + 9 < data.Length;)
				{
					if (data[i] != 0xFF) { i++; continue; }
					byte marker = data[i + 1];
					int len = (data[i + 2] << 8) | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xC3)
					{
						height = (data[i + 5] << 8) | data[i + 6];
						width = (data[i + 7] << 8) | data[i + 8];
						return true;
					}
					i += 2 + len;
				}
			}
			return false;
		}
		private static int BigEndian(byte[] d, int o) { return (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3]; }
		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public bool Create() { return true; }
		public void Release() { }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = Vector2.one;
		public Shader shader;
		public Material(string contents) { shader = new Shader { name = contents }; }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { color = source.color; mainTexture = source.mainTexture; shader = source.shader; }
		private Material() { }
		public bool SetPass(int pass) { return true; }
		public void SetTexture(string property, Texture tex) { if (property == "_MainTex") mainTexture = tex; }
		public void SetColor(string property, Color c) { if (property == "_Color") color = c; }
		public void SetFloat(string property, float value) { }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		private Material m_material;
		public Material material { get { return m_material ?? (m_material = new Material("Default")); } set { m_material = value; } }
		public Material sharedMaterial { get { return material; } set { material = value; } }
	}
	public class MeshRenderer : Renderer { }

	public class Collider : Component
	{
		public bool enabled = true;
	}
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size;
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture;
		public float orthographicSize = 1f;
		public bool orthographic = true;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor = Color.black;
		private float m_aspect = -1f;
		public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
		public int pixelWidth { get { return (int)(Screen.width * rect.width); } }
		public int pixelHeight { get { return (int)(Screen.height * rect.height); } }
		public float aspect { get { return m_aspect > 0 ? m_aspect : pixelWidth / (float)Math.Max(1, pixelHeight); } set { m_aspect = value; } }
		// Orthographic: the screen's height spans 2 * orthographicSize world units around the camera.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = 2f * orthographicSize / Math.Max(1, pixelHeight);
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - pixelWidth / 2f) * unit, c.y + (p.y - pixelHeight / 2f) * unit, p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float unit = 2f * orthographicSize / Math.Max(1, pixelHeight);
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / unit + pixelWidth / 2f, (p.y - c.y) / unit + pixelHeight / 2f, p.z);
		}
	}

	public static class GL
	{
		public const int LINES = 1;
		public const int TRIANGLES = 4;
		public const int QUADS = 7;
		private static int s_depth;
		public static int VertexCount { get; private set; }
		public static void PushMatrix() { s_depth++; }
		public static void PopMatrix() { s_depth--; }
		public static void MultMatrix(Matrix4x4 m) { }
		public static void LoadOrtho() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex(Vector3 v) { VertexCount++; }
		public static void Color(Color c) { }
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static string LastLabel { get; private set; }
		public static void Label(Rect position, string text) { LastLabel = text; }
		public static void Label(Rect position, string text, GUIStyle style) { LastLabel = text; }
		/// <summary>The label of the button the host presses next (debug screens draw GUI buttons).</summary>
		public static string PressedButton;
		public static bool Button(Rect position, string text)
		{
			if (PressedButton == null || PressedButton != text) return false;
			PressedButton = null;
			Engine.Print("gui", "button " + text);
			return true;
		}
	}
}
