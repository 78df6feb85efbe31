// Stand-in for the engine (UnityEngine): Component and Behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		internal virtual void OnAdded() { }
		internal virtual void OnCloned() { }

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.m_Transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		/// <summary>
		/// Any string is taken as a tag here, unlike Unity, which throws when the tag is not
		/// defined in the project.
		/// </summary>
		public string tag { get { return m_GameObject.m_Tag; } set { m_GameObject.m_Tag = value; } }
		public bool active { get { return m_GameObject.active; } set { m_GameObject.active = value; } }

		public T GetComponent<T>() where T : Component { return (T)m_GameObject.GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T[] GetComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component c in m_GameObject.m_Components) if (c is T && !c.m_Destroyed) found.Add((T)c);
			return found.ToArray();
		}

		// Depth first over the active objects of this one's hierarchy, itself first.
		public Component GetComponentInChildren(Type type)
		{
			if (!m_GameObject.activeInHierarchy) return null;
			Component c = m_GameObject.GetComponent(type);
			if (c != null) return c;
			foreach (Transform t in transform.m_Children)
			{
				c = t.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> found = new List<T>();
			CollectInChildren(transform, found, includeInactive);
			return found.ToArray();
		}

		static void CollectInChildren<T>(Transform t, List<T> found, bool includeInactive) where T : Component
		{
			if (!includeInactive && !t.m_GameObject.activeInHierarchy) return;
			foreach (Component c in t.m_GameObject.m_Components) if (c is T && !c.m_Destroyed) found.Add((T)c);
			foreach (Transform child in t.m_Children) CollectInChildren(child, found, includeInactive);
		}

		public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			for (Transform t = transform; t != null; t = t.m_Parent)
				if (t.m_GameObject.activeInHierarchy) Engine.Send(t.m_GameObject, methodName, value, true);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour) Engine.RefreshComponent((MonoBehaviour)this);
			}
		}
	}
}
