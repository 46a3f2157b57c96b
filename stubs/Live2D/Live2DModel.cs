// Stand-in for Live2D Cubism 2 SDK for Unity, the core (namespace live2d): the library switch (Live2D) and the model
// (ALive2DModel, Live2DModelUnity). A model loads from its .moc bytes and keeps what the game gives it (textures,
// matrix, render mode) and the parameter values its motions and pose set; nothing is drawn, so draw() does nothing.
// A draw data's points are the numbers after its id in the .moc (the placeholder's "D_REF.PT_HEAD x0 y0 x1 y1 ...",
// canvas pixels). The canvas size is not read from the binary .moc: it is the public default below.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace live2d
{
	public static class Live2D
	{
		public static bool Initialized { get; private set; }

		public static void init() { Initialized = true; }
		public static void dispose() { Initialized = false; }
	}

	public abstract class ALive2DModel
	{
		private readonly Dictionary<string, float> m_params = new Dictionary<string, float>();
		private readonly Dictionary<string, float> m_partsOpacity = new Dictionary<string, float>();
		protected float m_canvasWidth;
		protected float m_canvasHeight;
		protected readonly List<float[]> m_points = new List<float[]>();

		/// <summary>Parameter values as the motions last set them ("PARAM_ANGLE_X", "VISIBLE:PARTS_01" ...).</summary>
		public IDictionary<string, float> Parameters { get { return m_params; } }
		/// <summary>Part opacities as the pose last set them.</summary>
		public IDictionary<string, float> PartsOpacity { get { return m_partsOpacity; } }
		/// <summary>How many times update() applied the parameters.</summary>
		public int UpdateCount { get; private set; }

		public float getCanvasWidth() { return m_canvasWidth; }
		public float getCanvasHeight() { return m_canvasHeight; }

		public abstract int getDrawDataIndex(string id);

		public float[] getTransformedPoints(int drawDataIndex) { return m_points[drawDataIndex]; }

		public void update() { UpdateCount++; }
		public void draw() { }

		internal void SetParam(string id, float value) { m_params[id] = value; }
		internal float GetParam(string id, float fallback) { float v; return m_params.TryGetValue(id, out v) ? v : fallback; }
		internal void SetPartOpacity(string id, float value) { m_partsOpacity[id] = value; }
	}

	public class Live2DModelUnity : ALive2DModel
	{
		/// <summary>Canvas size every model reports (the .moc binary is not parsed for it).</summary>
		public static float DefaultCanvasWidth = 1280f;
		public static float DefaultCanvasHeight = 1280f;

		private readonly byte[] m_moc;
		private readonly Dictionary<string, int> m_drawDataIds = new Dictionary<string, int>();
		private readonly Dictionary<int, Texture2D> m_textures = new Dictionary<int, Texture2D>();
		private int m_renderMode;

		public Matrix4x4 Matrix { get; private set; }
		public int MocLength { get { return m_moc.Length; } }
		public IDictionary<int, Texture2D> Textures { get { return m_textures; } }

		private Live2DModelUnity(byte[] moc)
		{
			m_moc = moc;
			m_canvasWidth = DefaultCanvasWidth;
			m_canvasHeight = DefaultCanvasHeight;
			Matrix = Matrix4x4.identity;
		}

		public static Live2DModelUnity loadModel(byte[] buf)
		{
			if (buf == null) throw new ArgumentNullException("buf");
			Live2DModelUnity model = new Live2DModelUnity((byte[])buf.Clone());
			Engine.Print("live2d", "model loaded");
			return model;
		}

		public void setTexture(int textureNo, Texture2D texture) { m_textures[textureNo] = texture; }
		public void deleteTextures() { m_textures.Clear(); }
		public void setMatrix(Matrix4x4 matrix) { Matrix = matrix; }
		public int getRenderMode() { return m_renderMode; }
		public void setRenderMode(int mode) { m_renderMode = mode; }

		// A draw data id is known when the .moc holds its name (ids are stored there as plain ASCII);
		// known ids are numbered in the order they are first asked for, with the numbers that follow them as their points.
		public override int getDrawDataIndex(string id)
		{
			if (string.IsNullOrEmpty(id)) return -1;
			int index;
			if (m_drawDataIds.TryGetValue(id, out index)) return index;
			int at = IndexOf(m_moc, Encoding.ASCII.GetBytes(id));
			if (at < 0) return -1;
			index = m_drawDataIds.Count;
			m_drawDataIds[id] = index;
			List<float> points = new List<float>();
			float v;
			foreach (string word in Encoding.ASCII.GetString(m_moc, at + id.Length, m_moc.Length - at - id.Length).Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (!float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) break;
				points.Add(v);
			}
			m_points.Add(points.ToArray());
			return index;
		}

		private static int IndexOf(byte[] data, byte[] pattern)
		{
			for (int i = 0; i + pattern.Length <= data.Length; i++)
			{
				int j = 0;
				while (j < pattern.Length && data[i + j] == pattern[j]) j++;
				if (j == pattern.Length) return i;
			}
			return -1;
		}
	}
}
