// Stand-in for the Live2D Cubism 2 framework classes (namespace live2d.framework): L2DPose and L2DPhysics, read from
// their JSON files. The pose shows one part per group (the one its "VISIBLE:<part>" parameter turns on, else the one
// shown before, at first the first) and gives linked parts the same opacity. The physics file is read for its hair
// settings; the swing itself only moves drawn hair, and nothing is drawn, so updateParam only counts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using live2d;

namespace live2d.framework
{
	public class L2DPose
	{
		private sealed class Part
		{
			public string Id;
			public readonly List<string> Links = new List<string>();
		}

		private readonly List<List<Part>> m_groups = new List<List<Part>>();
		private readonly List<int> m_shown = new List<int>();

		public int GroupCount { get { return m_groups.Count; } }

		public static L2DPose load(char[] buf)
		{
			L2DPose pose = new L2DPose();
			Dictionary<string, object> root = MiniJson.Parse(new string(buf)) as Dictionary<string, object>;
			foreach (object g in MiniJson.List(root, "parts_visible"))
			{
				List<Part> group = new List<Part>();
				foreach (object p in MiniJson.List(g as Dictionary<string, object>, "group"))
				{
					Dictionary<string, object> pd = p as Dictionary<string, object>;
					string id = MiniJson.Str(pd, "id");
					if (id == null) continue;
					Part part = new Part { Id = id };
					foreach (object link in MiniJson.List(pd, "link")) if (link is string) part.Links.Add((string)link);
					group.Add(part);
				}
				if (group.Count == 0) continue;
				pose.m_groups.Add(group);
				pose.m_shown.Add(0);
			}
			return pose;
		}

		public void updateParam(ALive2DModel model)
		{
			if (model == null) return;
			for (int g = 0; g < m_groups.Count; g++)
			{
				List<Part> group = m_groups[g];
				for (int i = 0; i < group.Count; i++)
					if (model.GetParam("VISIBLE:" + group[i].Id, 0f) >= 0.5f) { m_shown[g] = i; break; }
				for (int i = 0; i < group.Count; i++)
				{
					float opacity = i == m_shown[g] ? 1f : 0f;
					model.SetPartOpacity(group[i].Id, opacity);
					foreach (string link in group[i].Links) model.SetPartOpacity(link, opacity);
				}
			}
		}
	}

	public class L2DPhysics
	{
		private readonly List<string> m_targets = new List<string>();

		public int HairCount { get; private set; }
		/// <summary>Parameters the hair settings would move.</summary>
		public IList<string> Targets { get { return m_targets; } }
		public int UpdateCount { get; private set; }

		public static L2DPhysics load(char[] buf)
		{
			L2DPhysics physics = new L2DPhysics();
			Dictionary<string, object> root = MiniJson.Parse(new string(buf)) as Dictionary<string, object>;
			foreach (object h in MiniJson.List(root, "physics_hair"))
			{
				physics.HairCount++;
				foreach (object t in MiniJson.List(h as Dictionary<string, object>, "targets"))
				{
					string id = MiniJson.Str(t as Dictionary<string, object>, "id");
					if (id != null && !physics.m_targets.Contains(id)) physics.m_targets.Add(id);
				}
			}
			return physics;
		}

		public void updateParam(ALive2DModel model)
		{
			if (model != null) UpdateCount++;
		}
	}

	// Reads the JSON of pose and physics files: objects, arrays, strings, numbers, true/false/null.
	internal static class MiniJson
	{
		public static object Parse(string text)
		{
			int i = 0;
			try { return Value(text, ref i); }
			catch (IndexOutOfRangeException) { throw new FormatException("unexpected end of JSON"); }
		}

		public static IEnumerable<object> List(Dictionary<string, object> obj, string key)
		{
			object v;
			if (obj != null && obj.TryGetValue(key, out v) && v is List<object>) return (List<object>)v;
			return new object[0];
		}

		public static string Str(Dictionary<string, object> obj, string key)
		{
			object v;
			return obj != null && obj.TryGetValue(key, out v) ? v as string : null;
		}

		private static void Skip(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

		private static object Value(string s, ref int i)
		{
			Skip(s, ref i);
			char c = s[i];
			if (c == '{')
			{
				Dictionary<string, object> obj = new Dictionary<string, object>();
				i++; Skip(s, ref i);
				if (s[i] == '}') { i++; return obj; }
				while (true)
				{
					Skip(s, ref i);
					string key = String(s, ref i);
					Skip(s, ref i);
					if (s[i++] != ':') throw new FormatException("':' expected at " + (i - 1));
					obj[key] = Value(s, ref i);
					Skip(s, ref i);
					char d = s[i++];
					if (d == '}') return obj;
					if (d != ',') throw new FormatException("',' or '}' expected at " + (i - 1));
				}
			}
			if (c == '[')
			{
				List<object> list = new List<object>();
				i++; Skip(s, ref i);
				if (s[i] == ']') { i++; return list; }
				while (true)
				{
					list.Add(Value(s, ref i));
					Skip(s, ref i);
					char d = s[i++];
					if (d == ']') return list;
					if (d != ',') throw new FormatException("',' or ']' expected at " + (i - 1));
				}
			}
			if (c == '"') return String(s, ref i);
			if (string.CompareOrdinal(s, i, "true", 0, 4) == 0) { i += 4; return true; }
			if (string.CompareOrdinal(s, i, "false", 0, 5) == 0) { i += 5; return false; }
			if (string.CompareOrdinal(s, i, "null", 0, 4) == 0) { i += 4; return null; }
			int start = i;
			while (i < s.Length && "+-.eE0123456789".IndexOf(s[i]) >= 0) i++;
			double num;
			if (i == start || !double.TryParse(s.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture, out num))
				throw new FormatException("value expected at " + start);
			return num;
		}

		private static string String(string s, ref int i)
		{
			if (s[i] != '"') throw new FormatException("string expected at " + i);
			i++;
			StringBuilder sb = new StringBuilder();
			while (s[i] != '"')
			{
				char c = s[i++];
				if (c != '\\') { sb.Append(c); continue; }
				char e = s[i++];
				switch (e)
				{
					case 'n': sb.Append('\n'); break;
					case 't': sb.Append('\t'); break;
					case 'r': sb.Append('\r'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u': sb.Append((char)Convert.ToInt32(s.Substring(i, 4), 16)); i += 4; break;
					default: sb.Append(e); break;
				}
			}
			i++;
			return sb.ToString();
		}
	}
}
