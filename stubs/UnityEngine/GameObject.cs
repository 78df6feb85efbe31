// Stand-in for the engine (UnityEngine): GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A tag that no object carries gives null here, and so does a tag that is not defined; Unity
	/// throws for a tag not defined in the project.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_Template;   // a prefab: outside the scene, never awake, found by nothing
		internal bool m_Kept;       // DontDestroyOnLoad
		internal string m_Tag = "Untagged";
		public int layer { get; set; }

		internal GameObject(string name, Transform parent, bool template)
		{
			m_Name = name;
			m_Template = template;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (parent != null) m_Transform.SetParentRaw(parent);
			if (!InTemplate) Engine.Objects.Add(this);
		}


		internal bool InTemplate { get { return m_Transform.root.gameObject.m_Template; } }

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf || m_Destroyed) return false;
				Transform p = m_Transform.m_Parent;
				return p == null ? !m_Template : p.m_GameObject.activeInHierarchy;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			Engine.Refresh(this);
		}

		public void SetActiveRecursively(bool value)
		{
			SetSelfRecursively(this, value);
			Engine.Refresh(this);
		}

		static void SetSelfRecursively(GameObject go, bool value)
		{
			go.m_ActiveSelf = value;
			foreach (Transform t in go.m_Transform.m_Children.ToArray()) SetSelfRecursively(t.m_GameObject, value);
		}

		internal Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type) == null) AddComponent(r.m_Type);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			if (c is MonoBehaviour) Engine.SerializedDefaults(c, 0);
			m_Components.Add(c);
			c.OnAdded();
			if (c is MonoBehaviour && !InTemplate) Engine.Behaviours.Add((MonoBehaviour)c);
			if (c is MonoBehaviour) Engine.RefreshComponent((MonoBehaviour)c);
			return c;
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T GetComponentInChildren<T>() where T : Component { return (T)m_Transform.GetComponentInChildren(typeof(T)); }
		public T[] GetComponentsInChildren<T>() where T : Component { return m_Transform.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return m_Transform.GetComponentsInChildren<T>(includeInactive); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.Objects)
				if (!go.m_Destroyed && go.m_Tag == tag && go.activeInHierarchy) return go;
			return null;
		}

		// Not to inactive objects.
		public void SendMessage(string methodName, SendMessageOptions options) { if (activeInHierarchy) Engine.Send(this, methodName, null, false); }

		/// <summary>
		/// The options argument is ignored here and in SendMessage above; with RequireReceiver,
		/// Unity logs an error when no method receives the message, while this stub stays silent.
		/// </summary>
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			Engine.Send(this, methodName, value, true);
			foreach (Transform t in m_Transform.m_Children.ToArray()) t.m_GameObject.BroadcastMessage(methodName, value, options);
		}
	}
}
