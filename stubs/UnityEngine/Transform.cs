// Stand-in for the engine (UnityEngine): Transform, the position/rotation/scale hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps each transform's local position, rotation and scale, and works out world values by
	/// walking up the parent chain on every read; unlike Unity, lossyScale here is internal and
	/// just multiplies the local scales axis by axis, ignoring any parent rotation, so rotated,
	/// unevenly scaled parents give other values than the engine.
	/// </summary>
	public class Transform : Component
	{
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();

		internal Transform() { }

		internal Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }

		internal void SetParentRaw(Transform p)
		{
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (p != null) p.m_Children.Add(this);
		}

		// Setting the parent keeps the world position, rotation (and scale, roughly), as the engine does.
		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				if (value == m_Parent) return;
				Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
				SetParentRaw(value);
				position = pos; rotation = rot;
				Vector3 ps = value != null ? value.lossyScale : Vector3.one;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				Engine.Refresh(m_GameObject);
			}
		}

		static float Div(float a, float b) { return Math.Abs(b) < 1e-8f ? a : a / b; }

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		internal Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = m_LocalPosition + Quaternion.Rotate(m_LocalRotation, Vector3.Scale(m_LocalScale, p));
			return m_Parent == null ? local : m_Parent.TransformPoint(local);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Rotate(Quaternion.Inverse(m_LocalRotation), p - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return Quaternion.Rotate(rotation, Vector3.forward); } }

		public Vector3 TransformDirection(Vector3 direction) { return Quaternion.Rotate(rotation, direction); }

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position = position + (relativeTo == Space.World ? translation : TransformDirection(translation));
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + Quaternion.Rotate(q, position - point);
			rotation = q * rotation;
		}

		// The old engine call: the angle is in radians, about an axis in local space.
		public void RotateAroundLocal(Vector3 axis, float angle)
		{
			m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis);
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.Identity();
				for (Transform t = this; t != null; t = t.m_Parent)
				{
					Vector3 s = t.m_LocalScale;
					Matrix4x4 inv = Matrix4x4.Mul(Matrix4x4.Mul(Matrix4x4.Scale(new Vector3(Div(1, s.x), Div(1, s.y), Div(1, s.z))),
						Matrix4x4.Rotate(Quaternion.Inverse(t.m_LocalRotation))), Matrix4x4.Translate(-t.m_LocalPosition));
					m = Matrix4x4.Mul(m, inv);
				}
				return m;
			}
		}
	}
}
