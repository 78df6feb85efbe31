// Stand-in for the engine (UnityEngine): Rect, Bounds, Ray, RaycastHit, Matrix4x4.
using System;

namespace UnityEngine
{
	public struct Rect
	{
		public float x { get; set; }
		public float y { get; set; }
		public float width { get; set; }
		public float height { get; set; }
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public float top { get { return y; } }
		public float bottom { get { return y + height; } }
		public float right { get { return x + width; } }
		public bool Contains(Vector3 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
	}

	public struct Bounds
	{
		public Vector3 center { get; set; }
		public Vector3 extents { get; set; }
		internal Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }
		public void SetMinMax(Vector3 min, Vector3 max) { extents = (max - min) * 0.5f; center = min + extents; }
		public bool Contains(Vector3 p)
		{
			Vector3 lo = min, hi = max;
			return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
		}
		internal bool Intersects(Bounds o)
		{
			Vector3 a0 = min, a1 = max, b0 = o.min, b1 = o.max;
			return a0.x <= b1.x && a1.x >= b0.x && a0.y <= b1.y && a1.y >= b0.y && a0.z <= b1.z && a1.z >= b0.z;
		}
		public bool IntersectRay(Ray ray) { float d; return IntersectRay(ray, out d); }
		// Slab test; distance is where the ray enters (0 when it starts inside).
		internal bool IntersectRay(Ray ray, out float distance)
		{
			float tmin = 0, tmax = float.MaxValue;
			Vector3 lo = min, hi = max;
			distance = 0;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i];
				if (Math.Abs(d) < 1e-8f) { if (o < lo[i] || o > hi[i]) return false; continue; }
				float t1 = (lo[i] - o) / d, t2 = (hi[i] - o) / d;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			distance = tmin;
			return true;
		}
	}

	public struct Ray
	{
		public Vector3 origin { get; set; }
		internal Vector3 direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;
		public float distance { get; set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		internal Vector2 m_TextureCoord;
		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public Vector2 textureCoord { get { return m_TextureCoord; } }
	}

	/// <summary>
	/// A default Matrix4x4 here has no array, so MultiplyPoint on it throws a
	/// NullReferenceException; Unity's default is the zero matrix.
	/// </summary>
	public struct Matrix4x4
	{
		internal float[] m; // row-major 4x4

		internal static Matrix4x4 Identity() { var r = new Matrix4x4 { m = new float[16] }; r.m[0] = r.m[5] = r.m[10] = r.m[15] = 1; return r; }

		internal static Matrix4x4 Translate(Vector3 t) { var r = Identity(); r.m[3] = t.x; r.m[7] = t.y; r.m[11] = t.z; return r; }

		internal static Matrix4x4 Scale(Vector3 s) { var r = Identity(); r.m[0] = s.x; r.m[5] = s.y; r.m[10] = s.z; return r; }

		internal static Matrix4x4 Rotate(Quaternion q)
		{
			var r = Identity();
			for (int c = 0; c < 3; c++)
			{
				Vector3 col = Quaternion.Rotate(q, new Vector3(c == 0 ? 1 : 0, c == 1 ? 1 : 0, c == 2 ? 1 : 0));
				r.m[c] = col.x; r.m[4 + c] = col.y; r.m[8 + c] = col.z;
			}
			return r;
		}

		internal static Matrix4x4 Mul(Matrix4x4 a, Matrix4x4 b)
		{
			var r = new Matrix4x4 { m = new float[16] };
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
				{
					float s = 0;
					for (int k = 0; k < 4; k++) s += a.m[i * 4 + k] * b.m[k * 4 + j];
					r.m[i * 4 + j] = s;
				}
			return r;
		}

		public Vector3 MultiplyPoint(Vector3 p)
		{
			float x = m[0] * p.x + m[1] * p.y + m[2] * p.z + m[3];
			float y = m[4] * p.x + m[5] * p.y + m[6] * p.z + m[7];
			float z = m[8] * p.x + m[9] * p.y + m[10] * p.z + m[11];
			float w = m[12] * p.x + m[13] * p.y + m[14] * p.z + m[15];
			return new Vector3(x / w, y / w, z / w);
		}
	}
}
