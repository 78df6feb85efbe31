using UnityEngine;

public static partial class SharedCode
{
	/// <summary>
	/// Rectangle on the XY play plane in world units (top above bottom), e.g. the visible screen area.
	/// </summary>
	public class Rectangle3D
	{
		public float m_Left;
		public float m_Top;
		public float m_Right;
		public float m_Bottom;
		public Bounds m_Bounds;

		public Rectangle3D(float left, float top, float right, float bottom)
		{
			m_Left = left;
			m_Top = top;
			m_Right = right;
			m_Bottom = bottom;

			m_Bounds = new Bounds();
			m_Bounds.SetMinMax(new Vector3(Mathf.Min(left, right), Mathf.Min(top, bottom), 0),
			                   new Vector3(Mathf.Max(left, right), Mathf.Max(top, bottom), 0));
		}

		/// <summary>
		/// True for a point inside or on the edge, z ignored.
		/// </summary>
		public bool Contains(Vector3 position)
		{
			return position.x >= m_Bounds.min.x && position.x <= m_Bounds.max.x
				&& position.y >= m_Bounds.min.y && position.y <= m_Bounds.max.y;
		}

		public bool NotContains(Vector3 position)
		{
			return !Contains(position);
		}

		/// <summary>
		/// True while the rectangle has no area.
		/// </summary>
		public bool Empty
		{
			get { return m_Left == m_Right || m_Top == m_Bottom; }
		}
	}
}
