// Stand-in for the game's Java plug-in com.obrito.androidplugin.StartActivity, whose callFinish ends the Android
// activity when the game quits. Nothing is ended here (Application.Quit already tells the host); it records the call
// and prints "[app] finish".
using UnityEngine;

namespace AndroidPlugins
{
	[JavaClass("com.obrito.androidplugin.StartActivity")]
	public sealed class StartActivity
	{
		public static bool Finished { get; private set; }

		public static void callFinish()
		{
			Finished = true;
			Engine.Print("app", "finish");
		}
	}
}
