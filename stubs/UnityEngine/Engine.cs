// Stand-in for the engine (UnityEngine): the host-facing part (internal, used by the player).
// Keeps the live objects, runs the lifecycle and the frame loop, loads scenes through the player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal class PendingInvoke { internal MonoBehaviour m_Target; internal string m_Method; internal float m_Due; internal int m_Order; }

		internal static List<GameObject> Objects = new List<GameObject>();
		internal static List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> Coroutines = new List<Coroutine>();
		internal static List<PendingInvoke> Invokes = new List<PendingInvoke>();
		internal static List<Object> PendingDestroy = new List<Object>();
		internal static int InvokeOrder, Frame;
		internal static bool Building;
		internal static string PendingLevel, LoadedLevel = "";
		/// <summary>Set by the player: the builder of a named scene, or null when there is none.</summary>
		internal static Func<string, Action> FindScene = name => null;
		internal static Action<string> Output = Console.WriteLine;
		internal static string DataDir = ".";
		static HashSet<string> mReported = new HashSet<string>();

		/// <summary>Forgets every object, invoke, coroutine and input, and reloads the prefs of dataDir.</summary>
		internal static void Reset(string dataDir, Action<string> output)
		{
			// The last session's objects go as they do when the app quits (OnDisable, OnDestroy).
			foreach (GameObject go in Objects.ToArray())
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null) { try { DestroyNow(go); } catch (Exception e) { LogException(e); } }
			Objects.Clear(); Behaviours.Clear(); Coroutines.Clear(); Invokes.Clear(); PendingDestroy.Clear();
			InvokeOrder = Frame = 0; Building = false; PendingLevel = null; LoadedLevel = "";
			mReported.Clear();
			Output = output; DataDir = dataDir;
			// Time.time runs on from the last session, as time since the process started.
			Random.mRandom = new System.Random(1);
			Input.Reset(); GUI.Reset(); Physics.Reset(); Application.Reset(); Resources.mAssets.Clear();
			AudioSource.mPlayedAtPoint.Clear();
			LayerMask.mNames = new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water" };
			TouchScreenKeyboard.mCurrent = null; TouchScreenKeyboard.hideInput = false;
			QualitySettings.currentLevel = QualityLevel.Fantastic;
			PlayerPrefs.Load(dataDir);
		}

		internal static void Log(string line) { Output(line); }

		internal static void LogException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			string head = "exception: " + e.GetType().Name + ": " + e.Message;
			// An exception head that was already seen prints without its stack trace here, while
			// Unity logs the full trace every time.
			if (mReported.Add(head)) Output(head + "\n" + e.StackTrace);
			else Output(head);
		}

		// ---- methods by name (engine callbacks, Invoke, SendMessage) ----

		static Dictionary<(Type, string, int), MethodInfo> mMethods = new Dictionary<(Type, string, int), MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			var key = (type, name, args);
			MethodInfo found;
			if (mMethods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition) { found = m; break; }
			mMethods[key] = found;
			return found;
		}

		internal static object Call(MonoBehaviour target, MethodInfo m, params object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (Exception e) { LogException(e); return null; }
		}

		internal static void Callback(MonoBehaviour target, string name)
		{
			MethodInfo m = FindMethod(target.GetType(), name, 0);
			if (m == null) return;
			object r = Call(target, m);
			// Any callback that returns IEnumerator is started as a coroutine here, Awake and
			// Update included, while Unity does not run Awake or Update as coroutines.
			if (r is IEnumerator) target.StartCoroutine((IEnumerator)r);
		}

		// SendMessage: every script of the object (also disabled ones), private methods too, with or
		// without the one argument.
		internal static void Send(GameObject go, string name, object value, bool hasValue)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				MethodInfo m = hasValue ? FindMethod(mb.GetType(), name, 1) : null;
				if (m != null && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
					Call(mb, m, value);
				else if ((m = FindMethod(mb.GetType(), name, 0)) != null)
					Call(mb, m);
			}
		}

		// ---- lifecycle ----

		static void PostOrder(GameObject go, List<GameObject> list)
		{
			foreach (Transform t in go.m_Transform.m_Children.ToArray()) PostOrder(t.m_GameObject, list);
			list.Add(go);
		}

		/// <summary>After go (and its children) may have changed activity: Awake what is active for the first
		/// time (children first), then OnEnable/OnDisable as the flags now say. Deferred while building.</summary>
		internal static void Refresh(GameObject go)
		{
			if (Building || go.m_Destroyed || go.InTemplate) return;
			List<GameObject> list = new List<GameObject>();
			PostOrder(go, list);
			foreach (GameObject g in list)
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.m_Awoken && !mb.m_Destroyed && g.activeInHierarchy) { mb.m_Awoken = true; Callback(mb, "Awake"); }
				}
			foreach (GameObject g in list)
				foreach (Component c in g.m_Components.ToArray())
					if (c is MonoBehaviour) RefreshComponent((MonoBehaviour)c);
		}

		internal static void RefreshComponent(MonoBehaviour mb)
		{
			GameObject go = mb.m_GameObject;
			if (Building || mb.m_Destroyed || go.InTemplate) return;
			bool on = go.activeInHierarchy;
			if (on && !mb.m_Awoken) { mb.m_Awoken = true; Callback(mb, "Awake"); on = go.activeInHierarchy; }
			bool enable = on && mb.m_Enabled && !mb.m_Destroyed;
			if (enable && !mb.m_EnabledCalled) { mb.m_EnabledCalled = true; Callback(mb, "OnEnable"); }
			else if (!enable && mb.m_EnabledCalled)
			{
				mb.m_EnabledCalled = false;
				Callback(mb, "OnDisable");
			}
			// A deactivated object loses its coroutines (a disabled script keeps them).
			if (!go.activeInHierarchy) StopCoroutines(mb);
		}

		static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine c in Coroutines) if (c.m_Owner == mb) c.m_Done = true;
		}

		// ---- destruction ----

		internal static void Destroy(Object o)
		{
			if (!Object.IsNull(o) && !PendingDestroy.Contains(o)) PendingDestroy.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (Object.IsNull(o)) return;
			GameObject go = o as GameObject;
			Component comp = o as Component;
			if (go != null)
			{
				List<GameObject> list = new List<GameObject>();
				PostOrder(go, list);
				foreach (GameObject g in list)
					foreach (Component c in g.m_Components.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).m_EnabledCalled) { ((MonoBehaviour)c).m_EnabledCalled = false; Callback((MonoBehaviour)c, "OnDisable"); }
				foreach (GameObject g in list)
					foreach (Component c in g.m_Components.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).m_Awoken && !c.m_Destroyed) Callback((MonoBehaviour)c, "OnDestroy");
				foreach (GameObject g in list)
				{
					foreach (Component c in g.m_Components) { c.m_Destroyed = true; if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c); }
					g.m_Destroyed = true;
				}
				go.m_Transform.SetParentRaw(null);
			}
			else if (comp != null)
			{
				// A Transform is skipped without a word here, while Unity refuses to destroy one
				// and logs an error.
				if (comp is Transform) return;
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null && mb.m_EnabledCalled) { mb.m_EnabledCalled = false; Callback(mb, "OnDisable"); }
				if (mb != null && mb.m_Awoken) Callback(mb, "OnDestroy");
				if (mb != null) StopCoroutines(mb);
				comp.m_Destroyed = true;
				comp.m_GameObject.m_Components.Remove(comp);
			}
			else o.m_Destroyed = true;
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).m_GameObject : null);
			if (srcGo == null)
			{
				Object copy = original.CloneAsset();
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var cloned = new List<Component>();
			GameObject root = CloneTree(srcGo, null, map, cloned);
			root.m_Name = srcGo.m_Name + "(Clone)";
			root.m_Transform.m_LocalPosition = position ?? srcGo.m_Transform.position;
			root.m_Transform.m_LocalRotation = rotation ?? srcGo.m_Transform.rotation;
			root.m_Transform.m_LocalScale = srcGo.m_Transform.m_LocalScale;
			foreach (Component c in cloned) Remap(c, map);
			Refresh(root);
			return original is GameObject ? root : map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> cloned)
		{
			GameObject go = new GameObject(src.m_Name, parent, false);
			go.m_ActiveSelf = src.m_ActiveSelf; go.m_Tag = src.m_Tag; go.layer = src.layer;
			Transform t = go.m_Transform, st = src.m_Transform;
			t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
			map[src] = go; map[st] = t;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component copy = (Component)c.CloneAsset();
				copy.m_GameObject = go;
				copy.m_Destroyed = false;
				MonoBehaviour mb = copy as MonoBehaviour;
				if (mb != null) { mb.m_Awoken = mb.m_Started = mb.m_EnabledCalled = false; Behaviours.Add(mb); }
				copy.OnCloned();
				go.m_Components.Add(copy);
				map[c] = copy;
				cloned.Add(copy);
			}
			foreach (Transform child in st.m_Children) CloneTree(child.m_GameObject, t, map, cloned);
			return go;
		}

		// Field values are copied shallowly; references into the source hierarchy point into the clone;
		// arrays are copied; event subscribers are not carried over.
		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					if (v == null) continue;
					if (v is Delegate) f.SetValue(c, null);
					else if (v is Object) { Object to; if (map.TryGetValue((Object)v, out to)) f.SetValue(c, to); }
					else if (v is Array)
					{
						Array a = (Array)((Array)v).Clone();
						if (a.Rank == 1 && !a.GetType().GetElementType().IsValueType)
							for (int i = 0; i < a.Length; i++)
							{
								Object e = a.GetValue(i) as Object, to;
								if (e != null && map.TryGetValue(e, out to)) a.SetValue(to, i);
							}
						f.SetValue(c, a);
					}
					else if (v is IList && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
					{
						IList l = (IList)Activator.CreateInstance(v.GetType());
						foreach (object e in (IList)v) { Object to; l.Add(e is Object && map.TryGetValue((Object)e, out to) ? to : e); }
						f.SetValue(c, l);
					}
				}
		}

		// As the inspector leaves them: serialized fields that are null get an empty string, an empty
		// array or list, or a new instance of their serializable class.
		internal static void SerializedDefaults(object o, int depth)
		{
			// Only public fields are filled here, while Unity also serializes, and so fills,
			// private fields marked SerializeField.
			for (Type t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || f.GetValue(o) != null) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(o, "");
					else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
					else if (depth < 4 && ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
						&& (ft == typeof(GUIStyle) || ft.IsSerializable) && ft.GetConstructor(Type.EmptyTypes) != null)
					{
						object v = Activator.CreateInstance(ft);
						SerializedDefaults(v, depth + 1);
						f.SetValue(o, v);
					}
				}
		}

		// ---- scenes ----

		/// <summary>Destroys the scene's objects (not the kept ones), builds the named scene with lifecycle deferred,
		/// then runs Awake/OnEnable for it. An unknown name leaves the current scene alone.</summary>
		internal static void LoadLevelNow(string name)
		{
			Action build = FindScene(name);
			if (build == null) { Output("scene " + name + " is not built"); return; }
			foreach (GameObject go in Objects.ToArray())
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_Kept) DestroyNow(go);
			Purge();
			Output("load: " + name);
			LoadedLevel = name;
			Building = true;
			try { build(); }
			catch (Exception e) { LogException(e); }
			finally { Building = false; }
			foreach (GameObject go in Objects.ToArray())
				if (go.m_Transform.m_Parent == null) Refresh(go);
		}

		static void Purge()
		{
			Objects.RemoveAll(g => g.m_Destroyed);
			Behaviours.RemoveAll(b => b.m_Destroyed);
			Invokes.RemoveAll(i => i.m_Target.m_Destroyed);
			Coroutines.RemoveAll(c => c.m_Done);
		}

		// ---- the frame ----

		static bool Live(MonoBehaviour mb) { return !mb.m_Destroyed && mb.m_EnabledCalled; }

		internal static void Step()
		{
			Frame++;
			Time.m_Time += Time.deltaTime;
			WWW.WaitPending();
			MonoBehaviour[] all = Behaviours.ToArray();
			foreach (MonoBehaviour mb in all)
				if (Live(mb) && !mb.m_Started) { mb.m_Started = true; Callback(mb, "Start"); }
			// FixedUpdate runs once in every frame here, while Unity calls it zero or more times
			// per frame to keep a fixed timestep.
			foreach (MonoBehaviour mb in all) if (Live(mb) && mb.m_Started) Callback(mb, "FixedUpdate");
			Physics.Triggers();
			foreach (MonoBehaviour mb in all) if (Live(mb) && mb.m_Started) Callback(mb, "Update");

			List<PendingInvoke> due = Invokes.FindAll(i => i.m_Due <= Time.time + 1e-4f);
			due.Sort((a, b) => a.m_Due != b.m_Due ? a.m_Due.CompareTo(b.m_Due) : a.m_Order.CompareTo(b.m_Order));
			foreach (PendingInvoke i in due)
			{
				if (!Invokes.Remove(i) || i.m_Target.m_Destroyed) continue;
				MethodInfo m = FindMethod(i.m_Target.GetType(), i.m_Method, 0);
				if (m != null) Call(i.m_Target, m);
			}

			// Newest first, so a coroutine waiting on a nested one goes on in the frame that one ends.
			Coroutine[] routines = Coroutines.ToArray();
			for (int i = routines.Length - 1; i >= 0; i--)
				if (!routines[i].m_Done && routines[i].Ready) routines[i].Step();

			foreach (MonoBehaviour mb in all) if (Live(mb) && mb.m_Started) Callback(mb, "LateUpdate");
			GUI.BeginFrame();
			// OnGUI runs once per frame here, while Unity calls it once for each GUI event, at
			// least for layout and for repaint.
			foreach (MonoBehaviour mb in all) if (Live(mb) && mb.m_Started) Callback(mb, "OnGUI");
			GUI.EndFrame();

			foreach (Object o in PendingDestroy.ToArray()) DestroyNow(o);
			PendingDestroy.Clear();
			Purge();
			Input.EndFrame();
			if (PendingLevel != null)
			{
				string level = PendingLevel;
				PendingLevel = null;
				LoadLevelNow(level);
			}
		}
	}
}
