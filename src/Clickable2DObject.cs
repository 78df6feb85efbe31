/*
 * Tracks the mouse over legacy GUI elements hit through the first camera. It reports over,
 * pressed, held and released states both by SendMessage to the element that was hit and through
 * this object's events. m_Pressed records that a press happened, so a release is reported only
 * after a press, and moving off every element clears it without a release.
 */
using System;
using System.Linq;
using UnityEngine;

public class Clickable2DObject : MonoBehaviour
{
	public delegate void OnMouseOver_EventHandler(object sender);
	public event OnMouseOver_EventHandler OnMouseOver;

	public delegate void OnMouseDown_EventHandler(object sender);
	public event OnMouseDown_EventHandler OnMouseDown;

	public delegate void OnMousePressed_EventHandler(object sender);
	public event OnMousePressed_EventHandler OnMousePressed;


	public delegate void OnMouseUp_EventHandler(object sender);
	public event OnMouseUp_EventHandler OnMouseUp;

	bool m_Pressed = false;

	
	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
		GUIElement guiMouseOver = FindGUIElement(Camera.allCameras[0], Input.mousePosition);
		if (guiMouseOver)
		{
			guiMouseOver.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
			if (OnMouseOver != null)
				OnMouseOver(this);

			// The first frame of a click raises OnMousePressed, and later frames while the button
			// is held raise OnMouseDown.
			if (Input.GetMouseButtonDown(0))
			{
				m_Pressed = true;
				guiMouseOver.SendMessage("OnMousePressed", SendMessageOptions.DontRequireReceiver);
				if (OnMousePressed != null)
					OnMousePressed(this);
			}
			else if (Input.GetMouseButton(0))
			{
				m_Pressed = true;
				guiMouseOver.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
				if (OnMouseDown != null)
					OnMouseDown(this);
			}
			else if (m_Pressed)
			{
				m_Pressed = false;
				guiMouseOver.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
				if (OnMouseUp != null)
					OnMouseUp(this);
			}
		}
		else
		{
			m_Pressed = false;
		}
	}

	/// <summary>
	/// Returns null when the mouse is outside the camera's pixel rect or the camera has no
	/// GUILayer.
	/// </summary>
	GUIElement FindGUIElement(Camera camera, Vector3 mousePosition)
	{
		Rect screenRect = camera.pixelRect;
		if (!screenRect.Contains(mousePosition))
			return null;

		GUILayer guiLayer = (GUILayer)camera.GetComponent(typeof(GUILayer));
		if (!guiLayer)
			return null;

		return guiLayer.HitTest(mousePosition);
	}
}
