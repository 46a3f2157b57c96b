// Stand-in for the game's Java plug-in com.android.waitanime.waitanime: the native "communicating" spinner, full
// size (begin) or small in a screen corner (beginmini). Nothing is drawn; it keeps whether it shows and where, and
// prints "[wait] begin" (with "mini <location>" for the small one) and "[wait] end".
using UnityEngine;

namespace AndroidPlugins
{
	[JavaClass("com.android.waitanime.waitanime")]
	public sealed class WaitAnime
	{
		private static int s_showing;

		/// <summary>Whether any spinner shows.</summary>
		public static bool AnyShowing { get { return s_showing > 0; } }

		public bool Showing { get; private set; }
		public bool Mini { get; private set; }
		/// <summary>Corner of the small spinner (the game's eWAITANIME_LOCATION: 0 left top ... 4 centre); -1 for the full one.</summary>
		public int Location { get; private set; }
		/// <summary>Side margin in pixels.</summary>
		public int Margin { get; private set; }

		public void begin(int margin)
		{
			Show(false, -1, margin);
			Engine.Print("wait", "begin");
		}

		public void beginmini(int location, int margin)
		{
			Show(true, location, margin);
			Engine.Print("wait", "begin mini " + location);
		}

		public void end()
		{
			if (!Showing) return;
			Showing = false;
			s_showing--;
			Engine.Print("wait", "end");
		}

		private void Show(bool mini, int location, int margin)
		{
			if (!Showing) s_showing++;
			Showing = true;
			Mini = mini;
			Location = location;
			Margin = margin;
		}
	}
}
