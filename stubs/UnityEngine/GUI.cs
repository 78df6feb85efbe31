// Stand-in for the engine (UnityEngine): the immediate-mode GUI records what is drawn each frame, and
// GUI.Button answers the player's click on its caption; GUI elements (GUITexture) for GUILayer.HitTest.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		internal static List<string> mDrawing = new List<string>(), mDrawn = new List<string>();
		internal static string mClick;   // caption of the button the player clicks in the next frame

		internal static void Reset() { mDrawing.Clear(); mDrawn.Clear(); mClick = null; }
		internal static void BeginFrame() { mDrawing = new List<string>(); }
		internal static void EndFrame() { mDrawn = mDrawing; mClick = null; }

		public static void Box(Rect position, GUIContent content, GUIStyle style) { Box(position, content != null ? content.m_Text : "", style); }
		public static void Box(Rect position, string text, GUIStyle style) { if (!string.IsNullOrEmpty(text)) mDrawing.Add(text); }
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			mDrawing.Add(text);
			return mClick != null && mClick == text;
		}
	}

	public sealed class GUIContent
	{
		internal string m_Text;
		public GUIContent(string text) { m_Text = text; }
	}

	public sealed class GUIStyleState
	{
		public Color textColor { get; set; } = new Color(0, 0, 0, 1);
	}

	public sealed class GUIStyle
	{
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		// A fixed-width font of 8 by 16 pixels.
		public Vector2 CalcSize(GUIContent content)
		{
			string text = content != null && content.m_Text != null ? content.m_Text : "";
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach (string line in lines) if (line.Length > longest) longest = line.Length;
			return new Vector2(longest * 8, lines.Length * 16);
		}
	}

	public class GUIElement : Behaviour { }

	public sealed class GUITexture : GUIElement
	{
		public Rect pixelInset { get; set; }
		// On screen at the object's position (in screen fractions) plus the inset.
		internal Rect ScreenRect
		{
			get
			{
				Vector3 p = transform.position;
				Rect r = pixelInset;
				return new Rect(p.x * Screen.width + r.x, p.y * Screen.height + r.y, r.width, r.height);
			}
		}
	}

	public sealed class GUIText : GUIElement { }

	public sealed class GUILayer : Behaviour
	{
		public GUIElement HitTest(Vector3 screenPosition)
		{
			foreach (GUITexture t in Object.FindObjectsOfType(typeof(GUITexture)))
				if (t.enabled && t.ScreenRect.Contains(screenPosition)) return t;
			return null;
		}
	}
}
