// Stand-in for Unity's on-screen keyboard (UnityEngine.TouchScreenKeyboard): the host's `type TEXT` fills the open one.
namespace UnityEngine
{
	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	public class TouchScreenKeyboard
	{
		/// <summary>The keyboard on screen, if any.</summary>
		public static TouchScreenKeyboard Current { get; private set; }
		public string text;
		public bool active;
		public bool done;
		public bool wasCanceled;
		public TouchScreenKeyboardType type;

		public static TouchScreenKeyboard Open(string text) { return Open(text, TouchScreenKeyboardType.Default, true, false, false, false, ""); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) { return Open(text, keyboardType, true, false, false, false, ""); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			Engine.Print("keyboard", "open " + keyboardType + " \"" + text + "\"");
			Current = new TouchScreenKeyboard { text = text ?? "", active = true, type = keyboardType };
			return Current;
		}

		/// <summary>The user types the text and presses done.</summary>
		public static bool Type(string typed)
		{
			if (Current == null || !Current.active) return false;
			Current.text = typed;
			Current.done = true;
			Current.active = false;
			Engine.Print("keyboard", "done \"" + typed + "\"");
			return true;
		}
	}
}
