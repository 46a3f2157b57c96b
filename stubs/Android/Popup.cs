// Stand-in for the game's Java plug-in com.android.popup.Popup: a native dialog (title image, text, an image or a web
// page, up to two buttons) drawn over the game. Nothing is drawn: the CSV the game builds (frame images, title,
// button A, button B, then the text, the image paths or the URL) is read and printed as
// "[popup] <title> / <text> [<button>|<button>]". The host presses a button with Press (the Java side's
// UnitySendMessage(receiver, "OnButtonDown", "<index>")) or taps a link in a web popup with TapUrl ("OnUrlTap").
// The dialog stays open until the game calls closePopup or destroy, which CPopup does on every button press.
using System.Collections.Generic;
using UnityEngine;

namespace AndroidPlugins
{
	[JavaClass("com.android.popup.Popup")]
	public sealed class Popup
	{
		public enum Kinds { Text, Error, Image, Web }

		private const string TitlePrefix = "title_popup_";
		private const string ButtonPrefix = "btn_popup_";
		private static readonly List<Popup> s_open = new List<Popup>();

		/// <summary>Open popups, oldest first.</summary>
		public static IList<Popup> Open { get { return s_open.AsReadOnly(); } }
		public static Popup Newest { get { return s_open.Count == 0 ? null : s_open[s_open.Count - 1]; } }

		public string ReceiverName { get; private set; }
		public float ScreenScale { get; private set; }
		public int AnimeFrames { get; private set; }
		public Kinds Kind { get; private set; }
		public int Height { get; private set; }
		/// <summary>The title type ("confirm" for title_popup_confirm).</summary>
		public string Title { get; private set; }
		public string Text { get; private set; }
		public string Url { get; private set; }
		/// <summary>The query string of headers sent with the web page.</summary>
		public string HeaderQuery { get; private set; }
		public string ImageBasePath { get; private set; }
		public string ImagePath { get; private set; }
		public int ImageWidth { get; private set; }
		public int ImageHeight { get; private set; }
		/// <summary>Button labels by index: 0 is button A, 1 is button B; "" where there is none.</summary>
		public string[] Buttons { get; private set; }
		/// <summary>The frame images: header, footer, centre, text header, text footer, text centre.</summary>
		public string[] Frames { get; private set; }
		public bool IsOpen { get; private set; }
		public int Reloads { get; private set; }

		public Popup()
		{
			Buttons = new[] { "", "" };
			Frames = new string[0];
		}

		public void init(string receiverName, float screenScale, int animeFrames)
		{
			ReceiverName = receiverName;
			ScreenScale = screenScale;
			AnimeFrames = animeFrames;
		}

		public void createPopup(string csv, int height) { Create(Kinds.Text, csv, height); }

		public void createErrorPopup(string csv, int height) { Create(Kinds.Error, csv, height); }

		public void createImagePopup(string csv, int height, int imageWidth, int imageHeight, int animeFrames, int param6, float param7)
		{
			ImageWidth = imageWidth;
			ImageHeight = imageHeight;
			AnimeFrames = animeFrames;
			Create(Kinds.Image, csv, height);
		}

		public void createWebPopup_Header(string csv, int height, string headerQuery)
		{
			HeaderQuery = headerQuery;
			Create(Kinds.Web, csv, height);
		}

		public void closePopup() { Close(); }

		public void destroy() { Close(); }

		public void reloadWebURL()
		{
			if (!IsOpen || Kind != Kinds.Web) return;
			Reloads++;
			Engine.Print("popup", "reload " + Url);
		}

		// csv: header,footer,centre,text header,text footer,text centre,title,button A,button B, then the text (which may
		// itself hold commas), or the image base path and image path, or the URL.
		private void Create(Kinds kind, string csv, int height)
		{
			string[] f = (csv ?? "").Split(new[] { ',' }, kind == Kinds.Image ? 11 : 10);
			string field7 = f.Length > 6 ? f[6] : "";
			Kind = kind;
			Height = height;
			Frames = f.Length >= 6 ? new[] { f[0], f[1], f[2], f[3], f[4], f[5] } : new string[0];
			Title = field7.StartsWith(TitlePrefix) ? field7.Substring(TitlePrefix.Length) : field7;
			Buttons = new[] { Label(f, 7), Label(f, 8) };
			Text = kind == Kinds.Text || kind == Kinds.Error ? Field(f, 9) : "";
			Url = kind == Kinds.Web ? Field(f, 9) : null;
			ImageBasePath = kind == Kinds.Image ? Field(f, 9) : null;
			ImagePath = kind == Kinds.Image ? Field(f, 10) : null;
			if (!IsOpen) s_open.Add(this);
			else { s_open.Remove(this); s_open.Add(this); }
			IsOpen = true;

			string body = kind == Kinds.Web ? "web " + Url : kind == Kinds.Image ? "image " + ImagePath : Text.Replace("\r", "").Replace("\n", "\\n");
			List<string> labels = new List<string>();
			foreach (string b in Buttons) if (b.Length > 0) labels.Add(b);
			Engine.Print("popup", Title + " / " + body + " [" + string.Join("|", labels.ToArray()) + "]");
		}

		private static string Field(string[] f, int i) { return f.Length > i ? f[i] : ""; }

		private static string Label(string[] f, int i)
		{
			string s = Field(f, i);
			return s.StartsWith(ButtonPrefix) ? s.Substring(ButtonPrefix.Length) : s;
		}

		private void Close()
		{
			if (!IsOpen) return;
			IsOpen = false;
			s_open.Remove(this);
			Engine.Print("popup", "close " + Title);
		}

		private void SendToReceiver(string method, string arg)
		{
			GameObject receiver = GameObject.Find(ReceiverName);
			if (receiver != null) receiver.SendMessage(method, arg);
			else Engine.Print("popup", "no receiver " + ReceiverName);
		}

		// ---- host hooks ----

		/// <summary>
		/// Presses button <paramref name="index"/> (0 = A, 1 = B) of the newest open popup: sends OnButtonDown("index") to
		/// its receiver. False when no popup is open or it has no such button.
		/// </summary>
		public static bool Press(int index)
		{
			Popup p = Newest;
			if (p == null || index < 0 || index >= p.Buttons.Length || p.Buttons[index].Length == 0) return false;
			Engine.Print("popup", "press " + index + " " + p.Buttons[index]);
			p.SendToReceiver("OnButtonDown", index.ToString());
			return true;
		}

		/// <summary>A link in the newest open popup, a web popup, is tapped: sends OnUrlTap(url). False when there is none.</summary>
		public static bool TapUrl(string url)
		{
			Popup p = Newest;
			if (p == null || p.Kind != Kinds.Web || url == null) return false;
			Engine.Print("popup", "url " + url);
			p.SendToReceiver("OnUrlTap", url);
			return true;
		}

		/// <summary>Forgets every open popup (a fresh phone, for tests).</summary>
		public static void Reset()
		{
			foreach (Popup p in s_open) p.IsOpen = false;
			s_open.Clear();
		}
	}
}
