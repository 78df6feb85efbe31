// Stand-in for the engine (UnityEngine): Camera with orthographic and perspective projection.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		/// <summary>
		/// A new camera starts orthographic here, unlike Unity, where a new camera starts in
		/// perspective.
		/// </summary>
		internal bool m_Orthographic = true;
		internal float m_OrthographicSize = 5f, m_FieldOfView = 60f, m_NearClip = 0.3f;
		internal Rect m_PixelRect = new Rect(0, 0, Screen.width, Screen.height);
		public int cullingMask { get; set; } = -1;

		public Rect pixelRect { get { return m_PixelRect; } set { m_PixelRect = value; } }

		/// <summary>Enabled cameras of active objects.</summary>
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> found = new List<Camera>();
				foreach (Camera c in Object.FindObjectsOfType(typeof(Camera))) if (c.m_Enabled) found.Add(c);
				return found.ToArray();
			}
		}

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras) if (c.m_GameObject.m_Tag == "MainCamera") return c;
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }

		float Aspect { get { return m_PixelRect.width / m_PixelRect.height; } }
		float TanHalf { get { return (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad); } }

		// z of the result is the distance along the view direction.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 v = Quaternion.Rotate(Quaternion.Inverse(t.rotation), position - t.position);
			float halfH = m_Orthographic ? m_OrthographicSize : v.z * TanHalf;
			float nx = v.x / (halfH * Aspect), ny = v.y / halfH;
			return new Vector3(m_PixelRect.x + (nx + 1) * 0.5f * m_PixelRect.width, m_PixelRect.y + (ny + 1) * 0.5f * m_PixelRect.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float nx = (position.x - m_PixelRect.x) / m_PixelRect.width * 2 - 1;
			float ny = (position.y - m_PixelRect.y) / m_PixelRect.height * 2 - 1;
			float halfH = m_Orthographic ? m_OrthographicSize : position.z * TanHalf;
			Vector3 v = new Vector3(nx * halfH * Aspect, ny * halfH, position.z);
			return transform.position + Quaternion.Rotate(transform.rotation, v);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			if (m_Orthographic)
				return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClip)), transform.forward);
			Vector3 origin = transform.position;
			return new Ray(origin, ScreenToWorldPoint(new Vector3(position.x, position.y, 1f)) - origin);
		}
	}
}
