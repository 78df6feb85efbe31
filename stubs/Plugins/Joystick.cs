// Stand-in for the on-screen "Joystick" script of Unity's mobile standard assets (outside code), as
// ThumbstickFPSWalker reads it: `position`, -1..1 on each axis, is how far the finger (or the held
// mouse) has pushed the stick from the centre of its screen area; 0 when nothing holds it.
using UnityEngine;

public class Joystick : MonoBehaviour
{
	public Vector2 position;
	// screen area of the stick in pixels; empty = the lower left quarter of the screen
	public Rect touchZone;

	private int m_FingerId = -2;	// -2 = free, -1 = the mouse, otherwise a touch

	void Update()
	{
		Rect zone = touchZone.width > 0 ? touchZone : new Rect(0, 0, Screen.width / 2f, Screen.height / 2f);
		Vector2 point = Vector2.zero;
		bool held = false;
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			if (m_FingerId == touch.fingerId || (m_FingerId == -2 && touch.phase == TouchPhase.Began && zone.Contains(touch.position)))
			{
				m_FingerId = touch.fingerId;
				point = touch.position;
				held = true;
			}
		}
		if (Input.touchCount == 0 && Input.GetMouseButton(0) && (m_FingerId == -1 || (m_FingerId == -2 && zone.Contains(Input.mousePosition))))
		{
			m_FingerId = -1;
			point = Input.mousePosition;
			held = true;
		}
		if (!held)
		{
			m_FingerId = -2;
			position = Vector2.zero;
			return;
		}
		position = new Vector2(Mathf.Clamp((point.x - zone.x - zone.width / 2f) / (zone.width / 2f), -1f, 1f),
		                       Mathf.Clamp((point.y - zone.y - zone.height / 2f) / (zone.height / 2f), -1f, 1f));
	}
}
