/*
 * Publishes the camera's view as world-space corners and a clipped rectangle in static fields, so
 * other code can test positions against the screen without holding a camera. Initialize runs in
 * both Awake and Start. The static bounds tests depend on it having run, because until then their
 * fields are null.
 */
using System;
using System.Linq;
using UnityEngine;
using static SharedCode;

[RequireComponent(typeof(Camera))]
public class CameraHelper : MonoBehaviour
{
	public static SharedCode.Rectangle3D mScreenBounds3D = null;
	public static Vector3[] mCorners3D = null;
	public static CameraHelper mSelf;
	public Vector2 m_Clipping = new Vector2();

	public enum Corner
	{
		TopLeft,
		BottomLeft,
		TopRight,
		BottomRight,
	};

	private void Awake()
	{
		mSelf = this;
		Initialize();
	}

	void Start()
	{
		Initialize();
	}

	public void Initialize()
	{
		mCorners3D = new Vector3[4];
		mCorners3D[(int)Corner.TopLeft] = camera.ScreenToWorldPoint(new Vector3(0, Screen.height, 0));
		mCorners3D[(int)Corner.BottomLeft] = camera.ScreenToWorldPoint(new Vector3(0, 0, 0));
		mCorners3D[(int)Corner.TopRight] = camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
		mCorners3D[(int)Corner.BottomRight] = camera.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0));

		// Builds the rectangle from the top-left corner to the bottom-right corner, pulled inward
		// by m_Clipping on each side. For example, corners at x -10 and 10 with a clipping x of 1
		// give a range of -9 to 9.
		mScreenBounds3D = new SharedCode.Rectangle3D(mCorners3D[(int)CameraHelper.Corner.TopLeft].x + m_Clipping.x,
												   mCorners3D[(int)CameraHelper.Corner.TopLeft].y - m_Clipping.y,
												   mCorners3D[(int)CameraHelper.Corner.BottomRight].x - m_Clipping.x,
												   mCorners3D[(int)CameraHelper.Corner.BottomRight].y + m_Clipping.y);
	}

	/// <summary>
	/// Converts a 3D environment bounding box into screen space bounds.
	/// </summary>
	public Bounds ConvertWorldToScreenBounds(Bounds worldBounds)
	{
		Bounds bounds = new Bounds();
		// Only the min and max corners are projected, and SetMinMax stores them as given.
		Vector3 minBounds = camera.WorldToScreenPoint(worldBounds.min);
		Vector3 maxBounds = camera.WorldToScreenPoint(worldBounds.max);
		bounds.SetMinMax(minBounds, maxBounds);
		return bounds;
	}

	/// <summary>
	/// Both bounds tests use the rectangle from the most recent Initialize call, so it changes only
	/// when Initialize runs again.
	/// </summary>
	public static bool IsInScreenBounds(Vector3 position3D)
	{
		return mScreenBounds3D.Contains(position3D);
	}

	public static bool NotInScreenBounds(Vector3 position3D)
	{
		return mScreenBounds3D.NotContains(position3D);
	}

	private void Update()
	{
	}
}
