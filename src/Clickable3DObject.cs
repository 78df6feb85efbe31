/*
 * Turns a renderer into a button by ray-testing the mouse or touches against its bounds every
 * frame. It swaps materials and raises over, down, pressed and up notifications both by
 * SendMessage and through events. Awake caches the renderer, can build pressed and disabled
 * materials from the up material, and picks a camera by tag. Update does nothing while a
 * ScreenFade is running; otherwise it takes the multi-touch path on devices and the mouse path
 * elsewhere, and both paths share the same bounds, alpha and scale tests. Disabling and enabling
 * the component switch the disabled look and clear any press.
 */
using UnityEngine;

public class Clickable3DObject : MonoBehaviour
{
	public delegate void OnMouseOver_EventHandler(object sender);
	public event OnMouseOver_EventHandler OnMouseOver;

	public delegate void OnMouseDown_EventHandler(object sender, int fingerID);
	public event OnMouseDown_EventHandler OnMouseDown;

	public delegate void OnMousePressed_EventHandler(object sender, int fingerID);
	public event OnMousePressed_EventHandler OnMousePressed;

	public delegate void OnMouseUp_EventHandler(object sender, int fingerID);
	public event OnMouseUp_EventHandler OnMouseUp;

	/// <summary>
	/// True from a press until its release. Update and the enable handlers keep the material in
	/// step with this flag.
	/// </summary>
	[HideInInspector]
	public bool m_Pressed = false;

	//For buttons that animate.
	public Material m_PressedMaterial;
	/// <summary>
	/// The material the renderer had at Awake. It is restored on release and on enable.
	/// </summary>
	private Material m_UpMaterial;
	public Material m_DisabledMaterial;

	/// <summary>
	/// Takes effect only when the platform reports multi-touch and the game is not running in the
	/// editor; otherwise the mouse path runs.
	/// </summary>
	public bool m_MultiTouch = false;

	/// <summary>
	/// When false, a release counts only if the last pressed position is still over the object, so
	/// dragging off cancels the click.
	/// </summary>
	public bool m_UpOnBoundsExit = true;
	/// <summary>
	/// Rejects hits where the main texture's alpha at the hit point is zero. When this is on,
	/// m_OffsetScale is ignored.
	/// </summary>
	public bool m_TestAlpha = false;
	/// <summary>
	/// Scales the bounds about their center before a second ray test. Values below 1 shrink the
	/// clickable area; for example, a size of 2 with a scale of 0.8 becomes 1.6.
	/// </summary>
	public float m_OffsetScale = 1f;
	public bool m_CreatePressedMaterial = false;
	public bool m_CreateDisabledMaterial = false;
	public Color m_CreatedPressedColor = Color.gray;
	public Color m_CreatedDisabledColor = Color.gray;

	[HideInInspector]
	public TextMesh m_Text;
	private Color m_DefaultTextColor;

	public MusicController.EffectClip m_PressClip;

	/// <summary>
	/// The finger that owns the current touch press, or -1 when no finger does. While a finger owns
	/// the press, other fingers are ignored.
	/// </summary>
	private int m_LastFingerID = -1;

	/// <summary>
	/// Screen position used to decide whether a release still counts when m_UpOnBoundsExit is
	/// false.
	/// </summary>
	private Vector3 m_LastDownPosition = Vector3.zero;

	public AudioClip m_PressAudioClip;

	Transform m_Transform;

	Texture2D m_MainTexture;
	Renderer m_Renderer;
	public string m_CameraTag;

	Camera m_Camera;

	private void Awake()
	{
		m_Text = GetComponentInChildren<TextMesh>();

		m_Transform = transform;

		m_Renderer = renderer;
		m_UpMaterial = m_Renderer.sharedMaterial;
		if (m_CreatePressedMaterial && (m_PressedMaterial == null))
		{
			// Copies the up material and tints it with the configured color, so no hand-made
			// pressed material is needed.
			m_PressedMaterial = new Material(m_UpMaterial);
			m_PressedMaterial.shader = m_UpMaterial.shader;
			m_PressedMaterial.color = m_CreatedPressedColor;
		}

		if (m_CreateDisabledMaterial && (m_DisabledMaterial == null))
		{
			m_DisabledMaterial = new Material(m_UpMaterial);
			m_DisabledMaterial.shader = m_UpMaterial.shader;
			m_DisabledMaterial.color = m_CreatedDisabledColor;
		}

		if (m_Text != null)
		{
			m_DefaultTextColor = m_Text.color;
		}

		if (m_TestAlpha)
		{
			// Cached only for the alpha test. The cast expects the main texture to be a Texture2D.
			m_MainTexture = (Texture2D)m_Renderer.sharedMaterial.mainTexture;
		}
		SetCameraForTag(m_CameraTag);
	}

	void AudioClip_PlayPress()
	{
		if (m_PressAudioClip != null && SharedCode.GameOptions.mSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_PressAudioClip, m_Transform.position, SharedCode.GameOptions.SoundVolume);
		}
	}

	/// <summary>
	/// Falls back to the first camera when no object carries the tag.
	/// </summary>
	public void SetCameraForTag(string camerTag)
	{
		m_CameraTag = camerTag;

		GameObject goCamera = GameObject.FindGameObjectWithTag(m_CameraTag);
		if (goCamera == null)
		{
			m_Camera = Camera.allCameras[0];
		}
		else
		{
			m_Camera = goCamera.GetComponent<Camera>();
		}
	}

	void Update()
	{
		if (this.enabled && m_Renderer != null)
		{
			//don't do anything during the fade since it's animating.
			if (ScreenFade.mSelf == null || ScreenFade.mSelf.CurrentState == ScreenFade.FadeState.None)
			{
				if (m_MultiTouch && Input.multiTouchEnabled && !Application.isEditor)
				{
					bool touchFound = false;
					for (int i = 0; i < Input.touchCount; ++i)
					{
						Touch inputTouch = Input.GetTouch(i);

						// A touch is considered when no finger owns the press yet or when this
						// touch is the owner. The single bar evaluates both sides, which gives the
						// same result here.
						if ((m_LastFingerID == -1) | (m_LastFingerID == inputTouch.fingerId))
						{
							if (IsTouchInBounds(ref inputTouch))
							{
								m_LastDownPosition = inputTouch.position;

								// Pressed fires on the first frame a touch is inside. Down and the
								// press sounds fire only in a touch's Began phase, so a finger
								// that slides in from outside gets pressed without down.
								if (!m_Pressed)
								{
									m_Pressed = true;
									SetMaterial(m_Pressed);

									gameObject.SendMessage("OnMousePressed", SendMessageOptions.DontRequireReceiver);
									if (OnMousePressed != null)
										OnMousePressed(this, inputTouch.fingerId);
								}

								if (inputTouch.phase == TouchPhase.Began)
								{
									gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
									if (OnMouseDown != null)
										OnMouseDown(this, inputTouch.fingerId);
									MusicController.PlayEffect(m_PressClip, 0.25f);
									AudioClip_PlayPress();
								}
								touchFound = true;
								m_LastFingerID = inputTouch.fingerId;
								break;
							}
							else if (m_LastFingerID == inputTouch.fingerId)
							{
								m_LastDownPosition = inputTouch.position;
							}
						}
					}
					// No owning touch is over the object this frame, so any press is finished and
					// the finger is released.
					if (!touchFound)
					{
						if (m_Pressed)
						{
							// With m_UpOnBoundsExit false, the up event is raised only if the last
							// known finger position is still over the object.
							bool raiseMouseUp = m_UpOnBoundsExit || IsScreenPositionInBounds(m_LastDownPosition);
							if (raiseMouseUp)
							{
								gameObject.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
							}
							SetMaterial(m_Pressed);
							if (OnMouseUp != null && raiseMouseUp)
								OnMouseUp(this, m_LastFingerID);
						}
						m_Pressed = false;
						SetMaterial(m_Pressed);
						m_LastFingerID = -1;
					}
				}
				else
				{
					if (IsMouseInBounds())
					{
						gameObject.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
						if (OnMouseOver != null)
							OnMouseOver(this);

						// While the button is held, this raises OnMouseDown on every frame. In the
						// touch path, by contrast, OnMousePressed marks the start of a press.
						if (Input.GetMouseButton(0) && (!IsCovered()))
						{
							m_LastDownPosition = Input.mousePosition;

							m_Pressed = true;
							SetMaterial(m_Pressed);

							gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
							if (OnMouseDown != null)
								OnMouseDown(this, 0);
						}

						// The click frame raises OnMousePressed and plays the press sounds.
						// Because this runs after the held branch, that frame raises both events.
						if (Input.GetMouseButtonDown(0) && (!IsCovered()))
						{
							m_LastDownPosition = Input.mousePosition;

							m_Pressed = true;
							SetMaterial(m_Pressed);

							gameObject.SendMessage("OnMousePressed", SendMessageOptions.DontRequireReceiver);
							if (OnMousePressed != null)
								OnMousePressed(this, 0);
							MusicController.PlayEffect(m_PressClip, 0.25f);
							AudioClip_PlayPress();
						}

						// A release is seen only while the mouse is over the object. The up event
						// waits for the frame the button is no longer held.
						if (m_Pressed && (!Input.GetMouseButton(0)))
						{
							bool raiseMouseUp = m_UpOnBoundsExit || IsScreenPositionInBounds(m_LastDownPosition);
							if (raiseMouseUp)
							{
								gameObject.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
							}
							m_Pressed = false;
							SetMaterial(m_Pressed);
							if (OnMouseUp != null && raiseMouseUp)
								OnMouseUp(this, 0);
						}
					}
					else
					{
						// Moving off while pressed cancels silently, and no up event is raised.
						if (m_Pressed)
						{
							m_Pressed = false;
							SetMaterial(m_Pressed);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Blocks a press when the game is paused and the active QuantitySlider is nearer the camera
	/// than this button, unless the slider's IsChildOfTransform check passes for this button.
	/// </summary>
	public bool IsCovered()
	{
		if(PauseButton.mGamePaused && 
			QuantitySlider.mSelf.gameObject.active &&
			(!QuantitySlider.mSelf.IsChildOfTransform(m_Transform)) && 
			(Vector3.Distance(QuantitySlider.mSelf.transform.position, m_Camera.transform.position) < Vector3.Distance(m_Transform.position, m_Camera.transform.position)))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Does nothing without a pressed material, so a button with no pressed look keeps whatever
	/// material it has.
	/// </summary>
	public void SetMaterial(bool pressed)
	{
		if (m_PressedMaterial != null)
		{
			if (pressed)
			{
				m_Renderer.sharedMaterial = m_PressedMaterial;
			}
			else
			{
				m_Renderer.sharedMaterial = m_UpMaterial;
			}
		}
	}

	/// <summary>
	/// Samples the main texture's alpha at the texture coordinate of the first physics hit along
	/// the ray. Zero alpha, or no hit at all, counts as a miss.
	/// </summary>
	private bool IsValidPixel(Ray ray)
	{
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit))
		{
			return m_MainTexture.GetPixelBilinear(hit.textureCoord.x, hit.textureCoord.y).a > 0;
		}
		return false;
	}

	public bool IsMouseInBounds()
	{
		return IsScreenPositionInBounds(Input.mousePosition);
	}
	public bool IsScreenPositionInBounds(Vector3 screenPosition)
	{
		Ray ray = m_Camera.ScreenPointToRay(screenPosition);

		Bounds objBounds = m_Renderer.bounds;
		bool result = objBounds.IntersectRay(ray);

		if (m_TestAlpha && result)
		{
			return IsValidPixel(ray);
		}

		if (m_OffsetScale != 1.0f && result)
		{
			Vector3 objBoundSize = objBounds.size;
			objBoundSize = new Vector3(objBoundSize.x * m_OffsetScale, objBoundSize.y * m_OffsetScale, objBoundSize.z * m_OffsetScale);
			objBounds.size = objBoundSize;

			result = objBounds.IntersectRay(ray);
		}
		return result;
	}

	/// <summary>
	/// Runs the same test as IsScreenPositionInBounds, using the touch position with a z of zero.
	/// </summary>
	public bool IsTouchInBounds(ref Touch touch)
	{
		Ray ray = m_Camera.ScreenPointToRay(new Vector3(touch.position.x, touch.position.y));

		Bounds objBounds = m_Renderer.bounds;
		bool result = objBounds.IntersectRay(ray);

		if (m_TestAlpha && result)
		{
			return IsValidPixel(ray);
		}

		if (m_OffsetScale != 1.0f && result)
		{
			Vector3 objBoundSize = objBounds.size;
			objBoundSize = new Vector3(objBoundSize.x * m_OffsetScale, objBoundSize.y * m_OffsetScale, objBoundSize.z * m_OffsetScale);
			objBounds.size = objBoundSize;

			result = objBounds.IntersectRay(ray);
		}

		return result;
	}

	/// <summary>
	/// Shows the disabled material and tints the text to that material's color. It also drops any
	/// press and owning finger, so the button is unpressed when re-enabled.
	/// </summary>
	void OnDisable()
	{
		if (m_DisabledMaterial != null)
		{
			m_Renderer.sharedMaterial = m_DisabledMaterial;
			if (m_Text != null)
			{
				m_Text.color = m_DisabledMaterial.color;
			}
		}
		m_Pressed = false;
		m_LastFingerID = -1;
	}

	/// <summary>
	/// Restores the up material and the text color only when a disabled material is set, because
	/// only then were they changed.
	/// </summary>
	void OnEnable()
	{
		if (m_DisabledMaterial != null)
		{
			m_Renderer.sharedMaterial = m_UpMaterial;
			if (m_Text != null)
			{
				m_Text.color = m_DefaultTextColor;
			}
		}
		m_Pressed = false;
		m_LastFingerID = -1;
	}
}
