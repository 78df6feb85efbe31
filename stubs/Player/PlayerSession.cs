// The player's session: builds scenes, runs frames and turns the player's commands into input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public sealed class PlayerSession
{
	static Dictionary<string, MethodInfo> mScenes;
	readonly TextWriter mOutput;
	internal bool mQuit;

	/// <summary>Starts afresh (every object, invoke, input and the time forgotten; PlayerPrefs read from
	/// dataDir) and loads the first scene.</summary>
	public PlayerSession(string dataDir, TextWriter output, string firstScene = "Logo")
	{
		mOutput = output;
		// the device's locale: money shows as the game formats it there ("C0" gives $1,000)
		CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-US");
		Engine.Reset(dataDir, line => mOutput.WriteLine(line));
		Engine.FindScene = FindScene;
		Engine.LoadLevelNow(firstScene);
	}

	public string SceneName { get { return Engine.LoadedLevel; } }

	internal bool Quit { get { return mQuit || Application.mQuit; } }

	static Action FindScene(string name)
	{
		if (mScenes == null)
		{
			mScenes = new Dictionary<string, MethodInfo>();
			foreach (Type t in typeof(PlayerSession).Assembly.GetTypes())
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					SceneAttribute a = m.GetCustomAttribute<SceneAttribute>();
					if (a != null) mScenes[a.Name] = m;
				}
		}
		MethodInfo build;
		if (!mScenes.TryGetValue(name, out build)) return null;
		return () => build.Invoke(null, null);
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	void Frames(int n) { for (int i = 0; i < n && !Quit; i++) Engine.Step(); }

	public void Do(string command)
	{
		string line = command.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return;
		int space = line.IndexOf(' ');
		string verb = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		string[] args = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (verb)
			{
				case "wait": Frames(Math.Max(1, (int)Math.Round(Number(rest) / Time.deltaTime))); break;
				case "click": Click(rest); break;
				case "mouse": Input.SetMouse(Number(args[0]), Number(args[1]), args[2] == "down"); Frames(1); break;
				case "key": Input.PressKey(rest); Frames(1); break;
				case "tilt": Input.mAcceleration = new Vector3(Number(args[0]), Number(args[1]), Number(args[2])); break;
				case "type": TouchScreenKeyboard.Type(rest); Frames(1); break;
				case "show": mOutput.Write(Show()); break;
				case "quit": mQuit = true; break;
				default: mOutput.WriteLine("unknown command: " + line); break;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
		{
			mOutput.WriteLine("bad command: " + line);
		}
	}

	/// <summary>The scene's name, then the texts of the active, visible TextMeshes and the GUI drawn in
	/// the last frame, one a line.</summary>
	public string Show()
	{
		StringBuilder b = new StringBuilder();
		b.Append("scene: ").Append(SceneName).Append('\n');
		foreach (TextMesh t in Object.FindObjectsOfType(typeof(TextMesh)))
		{
			Renderer r = t.renderer;
			if ((r == null || r.enabled) && !string.IsNullOrEmpty(t.text)) b.Append(t.text).Append('\n');
		}
		foreach (string s in GUI.mDrawn) b.Append(s).Append('\n');
		return b.ToString();
	}

	// Press and release the mouse over the active object of that name (through the camera its
	// clickable script names, else the main camera), or click the GUI button with that caption.
	void Click(string name)
	{
		GameObject target = null;
		foreach (GameObject go in Engine.Objects)
			if (!go.m_Destroyed && go.name == name && go.activeInHierarchy && (target == null || (go.renderer != null && go.renderer.enabled)))
			{
				target = go;
				if (go.renderer != null && go.renderer.enabled) break;
			}
		if (target == null)
		{
			if (!GUI.mDrawn.Contains(name)) { mOutput.WriteLine("nothing to click: " + name); return; }
			GUI.mClick = name;
			Frames(1);
			return;
		}
		Camera cam = null;
		foreach (Component c in target.m_Components)
		{
			FieldInfo f = c.GetType().GetField("m_CameraTag");
			string tag = f != null ? f.GetValue(c) as string : null;
			GameObject tagged = string.IsNullOrEmpty(tag) ? null : GameObject.FindGameObjectWithTag(tag);
			if (tagged != null) cam = tagged.GetComponent<Camera>();
			if (cam != null) break;
		}
		if (cam == null) cam = Camera.main;
		if (cam == null && Camera.allCameras.Length > 0) cam = Camera.allCameras[0];
		if (cam == null) { mOutput.WriteLine("no camera to click " + name); return; }
		Renderer renderer = target.renderer;
		Vector3 p = cam.WorldToScreenPoint(renderer != null ? renderer.bounds.center : target.transform.position);
		Input.SetMouse(p.x, p.y, true);
		Frames(2);
		Input.SetMouse(p.x, p.y, false);
		Frames(1);
	}
}
