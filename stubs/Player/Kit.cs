// The player's helpers for building scenes (what the engine's editor would have stored in a scene file).
using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>Marks the static method that builds the named scene.</summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class SceneAttribute : Attribute
{
	public readonly string Name;
	public SceneAttribute(string name) { Name = name; }
}

public static class Kit
{
	/// <summary>An active object in the scene being built (or in the prefab its parent belongs to);
	/// the position is local to the parent.</summary>
	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name, parent != null ? parent.transform : null, false);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>AddComponent; while a scene or prefab is being built, Awake/OnEnable wait so the
	/// caller can set the inspector fields first.</summary>
	public static T Add<T>(GameObject go) where T : Component
	{
		return (T)go.AddComponent(typeof(T));
	}

	/// <summary>A template outside the scene: no lifecycle, found by nothing; Instantiate clones it (active).</summary>
	public static GameObject Prefab(string name)
	{
		return new GameObject(name, null, true);
	}

	/// <summary>An object with a MeshRenderer and a TextMesh.</summary>
	public static TextMesh Text(string name, GameObject parent, string text, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = Obj(name, parent, x, y, z);
		Add<MeshRenderer>(go);
		TextMesh t = Add<TextMesh>(go);
		t.text = text;
		return t;
	}

	/// <summary>A clickable object: a MeshRenderer whose bounds are w x h and a box collider of that size.</summary>
	public static GameObject Quad(string name, GameObject parent, float x, float y, float z = 0, float w = 1, float h = 1)
	{
		GameObject go = Obj(name, parent, x, y, z);
		Add<MeshRenderer>(go).m_Size = new Vector3(w, h, 1);
		Add<BoxCollider>(go).m_Size = new Vector3(w, h, 1);
		return go;
	}

	/// <summary>A camera at (0, 0, z) looking along +z; size is the orthographic half height.</summary>
	public static Camera Cam(string name, string tag = "MainCamera", bool orthographic = true, float size = 10f, float z = -10f)
	{
		GameObject go = Obj(name, null, 0, 0, z);
		go.m_Tag = tag;
		Camera c = Add<Camera>(go);
		c.m_Orthographic = orthographic;
		c.m_OrthographicSize = size;
		return c;
	}

	/// <summary>What Resources.Load(path) returns.</summary>
	public static Material Mat(string name)
	{
		Material m = new Material();
		m.name = name;
		return m;
	}

	public static void Resource(string path, Object asset)
	{
		Resources.mAssets[path] = asset;
	}
}
