// Stand-in for the game's Java plug-in com.android.fadeplugin.FadeObject: a coloured native layer over the screen
// whose alpha (0..255) fades. fadeIn opens the screen (alpha to 0) and then calls back the "open end" method, fadeOut
// closes it (alpha to 255) and calls back the "close end" method, sent by name to the callback object as the Java
// side's UnitySendMessage would. A fade runs for its milliseconds of game time, checked once a frame after the
// scripts (Engine.Ticked); with a frame rate set, the alpha moves in steps of that rate. A new fade replaces a running
// one. Prints "[fade] in <ms>" / "[fade] out <ms>" as a fade starts.
using UnityEngine;

namespace AndroidPlugins
{
	[JavaClass("com.android.fadeplugin.FadeObject")]
	public sealed class FadeObject
	{
		private float m_alpha;
		private float m_from, m_to;
		private float m_start, m_seconds;
		private string m_endMethod;

		public float[] Color { get; private set; }
		public int Width { get; private set; }
		public int Height { get; private set; }
		public int FrameRate { get; private set; }
		public int MarginLeft { get; private set; }
		public int MarginTop { get; private set; }
		public int MarginRight { get; private set; }
		public int MarginBottom { get; private set; }
		public string CallbackObject { get; private set; }
		public string OpenEndMethod { get; private set; }
		public string CloseEndMethod { get; private set; }
		public bool Fading { get; private set; }

		public FadeObject()
		{
			Color = new float[] { 0f, 0f, 0f };
		}

		// startAlpha is the layer's opacity as a fraction (the game passes 1: the screen starts covered).
		public void init(float startAlpha, float[] color, int width, int height)
		{
			m_alpha = Mathf.Clamp01(startAlpha) * 255f;
			SetColor(color);
			Width = width;
			Height = height;
		}

		public void setCallBack(string objectName, string openEndMethod, string closeEndMethod)
		{
			CallbackObject = objectName;
			OpenEndMethod = openEndMethod;
			CloseEndMethod = closeEndMethod;
		}

		public void SetFadeFrameRate(int frameRate) { FrameRate = frameRate; }

		public void SetMargins(int left, int top, int right, int bottom)
		{
			MarginLeft = left; MarginTop = top; MarginRight = right; MarginBottom = bottom;
		}

		public void SetColor(float[] color)
		{
			if (color != null) Color = (float[])color.Clone();
		}

		public float GetAlpha() { return m_alpha; }

		public void fadeIn(int ms)
		{
			Engine.Print("fade", "in " + ms);
			Begin(0f, ms, OpenEndMethod);
		}

		public void fadeOut(int ms)
		{
			Engine.Print("fade", "out " + ms);
			Begin(255f, ms, CloseEndMethod);
		}

		private void Begin(float to, int ms, string endMethod)
		{
			m_from = m_alpha;
			m_to = to;
			m_start = Time.time;
			m_seconds = Mathf.Max(0, ms) / 1000f;
			m_endMethod = endMethod;
			Fading = true;
			Engine.Ticked -= Tick;
			Engine.Ticked += Tick;
		}

		private void Tick()
		{
			float elapsed = Time.time - m_start;
			float rate;
			if (FrameRate > 0)
			{
				int steps = Mathf.Max(1, Mathf.RoundToInt(m_seconds * FrameRate));
				rate = Mathf.Min(1f, (float)System.Math.Floor(elapsed * FrameRate + 1e-4f) / steps);
			}
			else rate = m_seconds <= 0f ? 1f : Mathf.Min(1f, elapsed / m_seconds);
			m_alpha = m_from + (m_to - m_from) * rate;
			if (rate < 1f) return;

			m_alpha = m_to;
			Fading = false;
			Engine.Ticked -= Tick;
			if (string.IsNullOrEmpty(CallbackObject) || string.IsNullOrEmpty(m_endMethod)) return;
			GameObject target = GameObject.Find(CallbackObject);
			if (target != null) target.SendMessage(m_endMethod, "");
		}
	}
}
