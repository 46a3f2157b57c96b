// Stand-in for Live2D Cubism 2 SDK for Unity, the motions (namespace live2d): AMotion, Live2DMotion (the text .mtn
// format: "$fps=30" and "PARAM_X=v1,v2,..." lines, the longest value list being the length in frames),
// MotionQueueManager (runs motions by game time, sets the model's parameters from the curves, ends non-looping motions
// after their length) and EyeBlinkMotion (named by the game, never used). Prints "[live2d] motion start <n> frames" and
// "[live2d] motion end".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace live2d
{
	public abstract class AMotion
	{
		/// <summary>Length of one pass in frames.</summary>
		public abstract int Frames { get; }
		/// <summary>Length of one pass in seconds.</summary>
		public abstract float Seconds { get; }
		public abstract bool Loop { get; }
		/// <summary>Sets the model's parameters as they are <paramref name="time"/> seconds into the motion.</summary>
		internal abstract void Apply(ALive2DModel model, float time);
	}

	public class Live2DMotion : AMotion
	{
		public const float DefaultFps = 30f;

		private readonly Dictionary<string, float[]> m_curves = new Dictionary<string, float[]>();
		private float m_fps = DefaultFps;
		private int m_frames;
		private bool m_loop;

		public float Fps { get { return m_fps; } }
		public override int Frames { get { return m_frames; } }
		public override float Seconds { get { return m_frames / m_fps; } }
		public override bool Loop { get { return m_loop; } }
		public IDictionary<string, float[]> Curves { get { return m_curves; } }

		public static Live2DMotion loadMotion(byte[] buf)
		{
			if (buf == null) throw new ArgumentNullException("buf");
			Live2DMotion motion = new Live2DMotion();
			string text = Encoding.UTF8.GetString(buf);
			foreach (string raw in text.Split('\n'))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line[0] == '#') continue;
				int eq = line.IndexOf('=');
				if (eq <= 0) continue;
				string key = line.Substring(0, eq).Trim();
				string value = line.Substring(eq + 1).Trim();
				if (key[0] == '$')
				{
					float fps;
					if (key == "$fps" && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out fps) && fps > 0) motion.m_fps = fps;
					continue;
				}
				List<float> values = new List<float>();
				foreach (string part in value.Split(','))
				{
					float f;
					if (float.TryParse(part.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out f)) values.Add(f);
				}
				if (values.Count == 0) continue;
				motion.m_curves[key] = values.ToArray();
				motion.m_frames = Math.Max(motion.m_frames, values.Count);
			}
			return motion;
		}

		public void setLoop(bool loop) { m_loop = loop; }

		internal override void Apply(ALive2DModel model, float time)
		{
			if (m_frames == 0) return;
			int frame = (int)(time * m_fps);
			frame = m_loop ? frame % m_frames : Math.Min(frame, m_frames - 1);
			foreach (KeyValuePair<string, float[]> curve in m_curves)
			{
				if (curve.Key.StartsWith("LAYOUT:", StringComparison.Ordinal)) continue;
				float[] v = curve.Value;
				model.SetParam(curve.Key, v[Math.Min(frame, v.Length - 1)]);
			}
		}
	}

	public class MotionQueueManager
	{
		private sealed class Entry
		{
			public int Id;
			public AMotion Motion;
			public float Start;
			public bool AutoDelete;
		}

		private static int s_nextId = 1;
		private readonly List<Entry> m_entries = new List<Entry>();

		/// <summary>Number of motions running (looping ones, and others until their length has run).</summary>
		public int Running { get { return m_entries.Count; } }

		// A new motion takes the place of those running.
		public int startMotion(AMotion motion, bool isAutoDelete)
		{
			if (motion == null) return -1;
			m_entries.Clear();
			Entry e = new Entry { Id = s_nextId++, Motion = motion, Start = Time.time, AutoDelete = isAutoDelete };
			m_entries.Add(e);
			Engine.Print("live2d", "motion start " + motion.Frames + " frames" + (motion.Loop ? " loop" : ""));
			return e.Id;
		}

		// Motions run by game time from their start; this applies each at the current time and ends those whose
		// length has run. Returns whether a parameter was set.
		public bool updateParam(ALive2DModel model)
		{
			bool updated = false;
			foreach (Entry e in m_entries.ToArray())
			{
				float t = Time.time - e.Start;
				if (model != null) { e.Motion.Apply(model, t); updated = true; }
				if (!e.Motion.Loop && t >= e.Motion.Seconds)
				{
					m_entries.Remove(e);
					Engine.Print("live2d", "motion end");
				}
			}
			return updated;
		}

		public bool isFinished() { return m_entries.Count == 0; }

		public void stopAllMotions() { m_entries.Clear(); }
	}

	/// <summary>The game holds a field of this type but never makes one.</summary>
	public class EyeBlinkMotion
	{
	}
}
