// Stand-in for MobileMovieTexture (namespace MMT), the Ogg Theora player that renders a movie into a material.
// Nothing is decoded: Play prints "[movie] play <Path>" and the movie then runs for DefaultSeconds of game time, advancing
// in this component's Update (so only while its object is active) and only while not paused; at its end it prints
// "[movie] end <Path>" and raises onFinished. Stop ends it without onFinished.
using UnityEngine;

namespace MMT
{
	public class MobileMovieTexture : MonoBehaviour
	{
		public delegate void OnFinished(MobileMovieTexture sender);

		/// <summary>Game seconds every movie plays, since nothing is decoded to know its length.</summary>
		public static float DefaultSeconds = 2f;

		public event OnFinished onFinished;

		private string m_path;
		private Material m_material;
		private bool m_pause;

		public string Path { get { return m_path; } set { m_path = value; } }
		public bool pause { get { return m_pause; } set { m_pause = value; } }
		public Material MovieMaterial
		{
			get { return m_material ?? (m_material = new Material("MobileMovieTexture")); }
			set { m_material = value; }
		}

		public bool IsPlaying { get; private set; }
		/// <summary>Length of the movie being played, in game seconds.</summary>
		public float Length { get; private set; }
		/// <summary>Game seconds played so far.</summary>
		public float PlayPosition { get; private set; }

		public void Play()
		{
			Length = DefaultSeconds;
			PlayPosition = 0f;
			IsPlaying = true;
			Engine.Print("movie", "play " + m_path);
		}

		public void Stop()
		{
			if (!IsPlaying) return;
			IsPlaying = false;
			Engine.Print("movie", "stop " + m_path);
		}

		private void Update()
		{
			if (!IsPlaying || m_pause) return;
			PlayPosition += Time.deltaTime;
			if (PlayPosition < Length) return;
			PlayPosition = Length;
			IsPlaying = false;
			Engine.Print("movie", "end " + m_path);
			if (onFinished != null) onFinished(this);
		}
	}
}
