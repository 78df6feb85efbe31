// Stand-in for the engine (UnityEngine): Time, Application, Debug, Gizmos, Screen, SystemInfo,
// QualitySettings, Resources, AsyncOperation, LayerMask.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal static float m_Time;
		// The player runs fixed frames of 1/30 s.
		public static float deltaTime { get { return 1f / 30f; } }
		public static float time { get { return m_Time; } }
	}

	public static class Application
	{
		internal static List<string> mOpenedURLs = new List<string>();
		internal static bool mQuit;
		// An unaltered build is genuine; only a test's own call says otherwise.
		internal static bool mGenuine = true;
		internal static void Reset() { mOpenedURLs.Clear(); mQuit = false; mGenuine = true; }

		public static bool isEditor { get { return false; } }
		public static bool genuine { get { return mGenuine; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		// The named scene is built at the end of the frame.
		public static void LoadLevel(string name) { Engine.PendingLevel = name; }
		public static void OpenURL(string url) { mOpenedURLs.Add(url); Engine.Log("open url: " + url); }
		public static void Quit() { mQuit = true; Engine.Log("quit"); }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Engine.Log("log: " + message); }
		public static void LogError(object message) { Engine.Log("log: " + message); }
		public static void LogWarning(object message) { Engine.Log("log: " + message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}

	public static class Screen
	{
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Player"; } }
		// Each data folder is a device: its id is made once and kept in the folder.
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = System.IO.Path.Combine(Engine.DataDir, "deviceid.txt");
				if (!System.IO.File.Exists(file)) System.IO.File.WriteAllText(file, System.Guid.NewGuid().ToString("N"));
				return System.IO.File.ReadAllText(file);
			}
		}
		public static string operatingSystem { get { return "Android OS 4.0.4"; } }
		public static bool supportsAccelerometer { get { return true; } }
	}

	public static class QualitySettings
	{
		public static QualityLevel currentLevel { get; set; } = QualityLevel.Fantastic;
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> mAssets = new Dictionary<string, Object>();
		public static Object Load(string path) { Object o; return mAssets.TryGetValue(path, out o) ? o : null; }
		public static void UnloadAsset(Object asset) { }
		// What is loaded: the objects of the scenes and the player's resources.
		public static Object[] FindObjectsOfTypeAll(System.Type type)
		{
			List<Object> found = new List<Object>(Object.FindObjectsOfType(type));
			foreach (Object o in mAssets.Values) if (type.IsInstanceOfType(o) && !found.Contains(o)) found.Add(o);
			System.Array a = System.Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
			return (Object[])a;
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public class AsyncOperation
	{
		internal AsyncOperation() { }
	}

	public struct LayerMask
	{
		// The engine's built-in layers; a scene may name more.
		internal static string[] mNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water" };
		internal static void SetName(int layer, string name)
		{
			if (mNames.Length <= layer) System.Array.Resize(ref mNames, 32);
			mNames[layer] = name;
		}
		public static string LayerToName(int layer) { return layer >= 0 && layer < mNames.Length && mNames[layer] != null ? mNames[layer] : ""; }
		public static int NameToLayer(string name) { return string.IsNullOrEmpty(name) ? -1 : System.Array.IndexOf(mNames, name); }
	}
}
