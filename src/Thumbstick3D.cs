using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class Thumbstick3D : MonoBehaviour {

	/// <summary>
	/// Only the most recently awoken instance is reachable here, and destroying any instance clears
	/// it.
	/// </summary>
	public static Thumbstick3D mSelf = null;

	#region Enums,Structs,-
	/// The directions which this joystick can be directed. 
	public enum DirectionAxis
	{
		/// accepts both the X and Y axis directions, providing the values between -1 to 1
		Both,
		/// accepts only the Y axis direction (values between -1 to 1)
		Y,
		/// accepts only the X axis direction (values between -1 to 1)
		X
	}
	
	/// Available WASD keyboard inputs (if the joystick is in strafe mode)
	public enum KeyboardInputSet
	{
		WASD,
		Arrows
	}
	#endregion

	#region Public Variables
	/// <summary>
	/// The direction towards which this joystick will be orientated
	/// </summary>
	public DirectionAxis m_DirectionAxis;

	/// <summary>
	/// The keyboard inputs for strafe mode (if it's enabled)
	/// </summary>
	public KeyboardInputSet m_KeyboardInputSet;
	#endregion

	#region Protected Variables
	// position trackers
	private MeshRenderer m_MeshRenderer;
	private Bounds m_Bounds;
	private Vector3 m_ScreenCenter;
	private Transform m_LocalTransform;

	// movement sprites
	public Transform m_ThumbstickCenter;
	private Vector3 m_ThumbstickCenterPosition;

	// calculations
	private float m_RadiusInScreenSpace;

	// audio
	public AudioClip m_FootStep;
	private float m_LastFootStep;

	public string m_CameraTag;
	private Camera m_Camera;
	#endregion

	#region Public Properties
	/// A Vector2 treated as a boolean value which determines if either, one or none of the axis are allowed to set the velocity.
	public Vector2 m_MoveSpeed = new Vector3 (1.0f, 1.0f);
	public Vector2 m_LookSpeed = new Vector3 (1.0f, 1.0f);
	
	/// The user's current finger ID touching this GUI (or -1 if there is no active touch input for this joystick.)
	[HideInInspector]
	public int m_fingerId = -1;

	/// The radius percentage which the limit
	public float m_RadiusPercentage = 1.0f;

	// radius dead zone
	public float m_RadiusDeadZone = 0.15f;
	public bool m_TrimDeadZoneIntensity = true;
	
	// waling speed
	public float m_FootStepFrequency = 0.35f;
	/// The direction to where this joystick is leaning.
	///
	/// While this value shows the current joystick's lean direction, the magnitude of the vector (between value of 0 to 1) will also determine the lean intensity.
	[HideInInspector]
	public Vector2 m_CurrentDirection;
	#endregion

	#region Unity Methods	
	// clear the static reference when destroyed
	void OnDestroy()
	{
		mSelf = null;
	}

	void Awake()
	{
		mSelf = this;

		// get a HUD camera for our 2D HUD system
		GameObject hudCameraObj = GameObject.FindGameObjectWithTag (m_CameraTag);
		// Without an object carrying m_CameraTag the main camera is used for all screen-space
		// maths.
		if(hudCameraObj == null)
			m_Camera = Camera.mainCamera;
		else
			m_Camera = hudCameraObj.GetComponent<Camera>();
		
		m_MeshRenderer = GetComponent<MeshRenderer>();
		// Bounds are read once in Awake, so moving or scaling the stick afterwards leaves the
		// radius and centre stale.
		m_Bounds = m_MeshRenderer.bounds;

		m_LocalTransform = transform;
	}

	void InitPositions()
	{
		m_ScreenCenter = m_Camera.WorldToScreenPoint(m_LocalTransform.position);
		m_ScreenCenter.z = 0f;

		m_ThumbstickCenterPosition = m_ThumbstickCenter.localPosition;

		// Radius is the horizontal screen distance from the centre to the bounds corner, scaled by
		// m_RadiusPercentage; e.g. 80 pixels at 1.0 becomes 40 at 0.5.
		m_RadiusInScreenSpace = Mathf.Abs((m_Camera.WorldToScreenPoint(m_Bounds.max) - m_ScreenCenter).x * m_RadiusPercentage);
	}

	void Start()
	{
		InitPositions();
	}

	#region Audio
		void PlayAudio_FootStep()
		{
		}
	#endregion

	void Update()
	{
		Vector3 velocity = Vector3.zero;
		bool m_WasTouchedThisFrame = false;
		float intensity = 0f;
		
		#region Touch Input Handling
			// Touch is read only on a device; in the editor the mouse and keyboard branch runs
			// instead.
			if(Input.multiTouchEnabled  && Application.isEditor == false)
			{
				for(int i=0;i<Input.touchCount;i++)
				{
					Touch thisTouch = Input.GetTouch(i);
					TouchPhase thisPhase = thisTouch.phase;
	
					// if we haven't assigned a finger ID, then we need to do so
					if( 
						(m_fingerId == -1 && (thisPhase == TouchPhase.Began || thisPhase == TouchPhase.Stationary || thisPhase == TouchPhase.Moved)) || 
						(m_fingerId == thisTouch.fingerId && (thisPhase == TouchPhase.Stationary || thisPhase == TouchPhase.Moved))
					  )
					{					
						Vector2 touchPosition = thisTouch.position; // get finger touch position
						Vector3 spaceVector = new Vector3(touchPosition.x, touchPosition.y, 0);
						
						// for multi touch this is really a bit useless, as we will hardly notice another finger sliding over the joystick
						// still there might be stuff like claw games we might want to control two thumbsticks with one finger. 
						// so this is just in case...
						if(m_fingerId > -1)
						{
							m_WasTouchedThisFrame = true;
							velocity = GetVelocity(spaceVector, out intensity);
							break;
						}
						else
						{
							// if there IS a touch inside the joystick...
							if(IsMouseInBounds(spaceVector))
							{
								// store the finger ID which moved over this joystick
								m_fingerId = thisTouch.fingerId;
								m_WasTouchedThisFrame = true;
								velocity = GetVelocity( spaceVector, out intensity);
								break;
							}
						} // point intersect else
					} // if finger ID
				} // for Touches
			} // Multitouch
		#endregion

		else
		{
			#region Mouse Input Handling
			
			// The mouse claims the stick as finger 0 and then keeps it while the button is held,
			// even when dragged outside the radius.
			if (Input.GetMouseButton(0))
			{
				// if we want to send control over to a finger ID
				if(m_fingerId > -1)
				{
					m_WasTouchedThisFrame = true;
					velocity = GetVelocity(Input.mousePosition, out intensity);
				}
				else
				{
						if(IsMouseInBounds(Input.mousePosition))
						{
						// set control to the mouse
						m_fingerId = 0;
						
						m_WasTouchedThisFrame = true;
						velocity = GetVelocity(Input.mousePosition, out intensity);
					}
				}
			}
			#endregion
				
			#region Keyboard Input Handling
				// Keyboard input applies only when no pointer drove the stick this frame, and
				// gives full intensity in a fixed direction.
				if(!m_WasTouchedThisFrame)
				{
					// get keyboard input
					switch(m_KeyboardInputSet)
					{
					case KeyboardInputSet.Arrows:
						{
							// get default Arrow buttons input
							if(Input.GetKey(KeyCode.UpArrow)){ velocity.y = 1.0f; }
							else if(Input.GetKey(KeyCode.DownArrow)){ velocity.y = -1.0f; }
							
							if(Input.GetKey(KeyCode.LeftArrow)){ velocity.x = -1.0f; }
							else if(Input.GetKey(KeyCode.RightArrow)){ velocity.x = 1.0f; }
							break;	
						}
					// there we go.
					case KeyboardInputSet.WASD:
						{
							if(Input.GetKey(KeyCode.W)){ velocity.y = 1.0f; }
							else if(Input.GetKey(KeyCode.S)){ velocity.y = -1.0f; }
							
							if(Input.GetKey(KeyCode.A)){ velocity.x = -1.0f; }
							else if(Input.GetKey(KeyCode.D)){ velocity.x = 1.0f; }
							break;
						}
					}
					// well we can't stop the user to press more than one key at time, can we? :P
	
					// no matter with key is being held, as long as the velocity value isn't 0
					if(velocity != Vector3.zero)
					{
						intensity = 1.0f;
						m_WasTouchedThisFrame = true;
					}
				}
			#endregion
		}

        

		#region Calcs
		// and use this velocity
		ApplyButtons(velocity, intensity);
		
		// if there was no mouse or touch input was detected in this frame, reset the joystick's handle position
		if(!m_WasTouchedThisFrame)
		{
			m_ThumbstickCenter.localPosition = m_ThumbstickCenterPosition;
			m_fingerId = -1;
		}
		#endregion
	}

	/// Calculates the velocity.
	///
	/// <returns>
	/// The velocity.
	/// </returns>
	/// <param name='screenPosition'>
	/// Screen position.
	/// </param>
	Vector3 GetVelocity(Vector3 screenPosition, out float intensity)
	{		
		intensity = 0f;

		if(m_TrimDeadZoneIntensity)
		{
			// calculate the intensity minus the dead zone
			intensity = (Vector3.Distance(m_ScreenCenter, screenPosition) - m_RadiusDeadZone) / (m_RadiusInScreenSpace - m_RadiusDeadZone);
		}
		else{
			// calculate the intensity, inclusive of the dead zone
			intensity = Vector3.Distance(m_ScreenCenter, screenPosition) / m_RadiusInScreenSpace;
		}


		// trim the intensity, the direction determines the intensity here
		return (screenPosition - m_ScreenCenter).normalized * Mathf.Clamp01(intensity);
	}
	
	/// <summary>
	/// Moves the joystick based on velocity
	/// </summary>
	void ApplyButtons(Vector3 velocity, float intensity)
	{
		// restrict to the allowed axis
		switch(m_DirectionAxis)
		{
		case DirectionAxis.X:
			velocity.y = 0f;
			break;
		case DirectionAxis.Y:
			velocity.x = 0f;
			break;
		}
		
		Vector2 velocity2D = new Vector2(velocity.x, velocity.y);

			if(velocity.y != 0f)
			{
				// Step interval shrinks as intensity grows; e.g. at 0.35 seconds, intensity 1
				// gives about 0.26 seconds and intensity 0 about 0.61.
				if(m_LastFootStep + (1.75f-intensity)*m_FootStepFrequency < Time.time)
				{
					PlayAudio_FootStep();
					m_LastFootStep = Time.time;
				}
			}
			
		// Move the Joystick handle
		m_ThumbstickCenter.localPosition = m_ThumbstickCenterPosition + new Vector3(velocity2D.x, -velocity2D.y, 0);

		m_CurrentDirection = velocity2D;
	}
	#endregion

	#region Custom Methods
	/// <summary>
	/// Determines if a position was within the range of the joystick
	/// </summary>
	/// <returns>
	/// <c>true</c>, if the position was in bounds, otherwise <c>false</c>.
	/// </returns>
	/// <param name='screenPosition'>the position to check for.</param>
	public bool IsMouseInBounds(Vector3 screenPosition)
	{
		return Vector3.Distance(m_ScreenCenter, screenPosition) <= m_RadiusInScreenSpace;
	}


	private void OnDisable() {
	}
	#endregion
}
