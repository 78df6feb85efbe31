// Stand-in for the engine (UnityEngine): Input and Touch, fed by the player.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Touch
	{
		internal int m_FingerId;
		internal TouchPhase m_Phase;
		internal Vector2 m_Position;
		public int fingerId { get { return m_FingerId; } }
		public TouchPhase phase { get { return m_Phase; } }
		public Vector2 position { get { return m_Position; } }
	}

	public static class Input
	{
		internal static Vector3 mMouse, mAcceleration;
		internal static bool mHeld, mDown, mUp;
		internal static HashSet<string> mKeys = new HashSet<string>();
		internal static List<string> mKeysToRelease = new List<string>();
		internal static string mInputString = "";
		internal static List<Touch> mTouches = new List<Touch>();

		public static bool multiTouchEnabled { get; set; }

		internal static void Reset()
		{
			mMouse = Vector3.zero; mAcceleration = new Vector3(0, 0, -1);
			mHeld = mDown = mUp = false;
			mKeys.Clear(); mKeysToRelease.Clear(); mInputString = ""; mTouches.Clear();
			multiTouchEnabled = false;
		}

		/// <summary>The player moves the mouse and presses (true) or releases (false) the left button.</summary>
		internal static void SetMouse(float x, float y, bool held)
		{
			mMouse = new Vector3(x, y, 0);
			if (held && !mHeld) mDown = true;
			if (!held && mHeld) mUp = true;
			mHeld = held;
		}

		/// <summary>The player presses a key for one frame (KeyCode name or the engine's key name).</summary>
		internal static void PressKey(string name)
		{
			string key = KeyName(name);
			mKeys.Add(key);
			mKeysToRelease.Add(key);
			if (key.Length == 1) mInputString += key;
		}

		internal static void EndFrame()
		{
			mDown = mUp = false;
			mInputString = "";
			foreach (string k in mKeysToRelease) mKeys.Remove(k);
			mKeysToRelease.Clear();
		}

		internal static string KeyName(string name)
		{
			KeyCode code;
			if (Enum.TryParse(name, true, out code))
			{
				switch (code)
				{
					case KeyCode.UpArrow: return "up";
					case KeyCode.DownArrow: return "down";
					case KeyCode.LeftArrow: return "left";
					case KeyCode.RightArrow: return "right";
				}
				return code.ToString().ToLowerInvariant();
			}
			return name.ToLowerInvariant();
		}

		public static Vector3 mousePosition { get { return mMouse; } }
		/// <summary>
		/// Only the left button (0) exists here, so buttons 1 and 2 always read false; Unity also
		/// reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mUp; }
		public static int touchCount { get { return mTouches.Count; } }
		public static Touch GetTouch(int index) { return mTouches[index]; }
		public static bool GetKey(KeyCode key) { return mKeys.Contains(KeyName(key.ToString())); }
		/// <summary>
		/// An unknown key name just gives false here; Unity throws an ArgumentException for it.
		/// </summary>
		public static bool GetKey(string name) { return mKeys.Contains(name.ToLowerInvariant()); }
		public static Vector3 acceleration { get { return mAcceleration; } }
		public static string inputString { get { return mInputString; } }

		// Arrow keys or WASD.
		public static float GetAxis(string axisName)
		{
			// Unity smooths these axes over time and throws for an axis that is not set up; here
			// the value jumps straight to -1, 0 or 1, and an unknown name gives 0.
			if (axisName == "Horizontal") return (GetKey("right") || GetKey("d") ? 1 : 0) - (GetKey("left") || GetKey("a") ? 1 : 0);
			if (axisName == "Vertical") return (GetKey("up") || GetKey("w") ? 1 : 0) - (GetKey("down") || GetKey("s") ? 1 : 0);
			return 0;
		}
	}
}
