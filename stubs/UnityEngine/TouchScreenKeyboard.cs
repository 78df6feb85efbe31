// Stand-in for the engine (UnityEngine): the on-screen keyboard; the player's `type TEXT` fills it in.
namespace UnityEngine
{
	public sealed class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard mCurrent;
		public static bool hideInput { get; set; }
		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; internal set; }

		TouchScreenKeyboard(string text) { this.text = text; active = true; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type)
		{
			mCurrent = new TouchScreenKeyboard(text ?? "");
			return mCurrent;
		}

		/// <summary>The player types TEXT and closes the keyboard.</summary>
		internal static void Type(string text)
		{
			if (mCurrent == null) return;
			mCurrent.text = text;
			mCurrent.done = true;
			mCurrent.active = false;
			mCurrent = null;
		}
	}
}
