/*
 * Draws and drives a raycast laser through a LineRenderer. While firing, each Update casts from
 * the object's position, with z set to zero, along the live forward, cached forward or manual
 * direction. It ends the line at the hit point or at maximum range and damages a struck sprite no
 * more than once per hit gap. A beam can fire for a set duration, fire until stopped, or wait out
 * a fuse after InvokeFire. Awake gives every instance an increasing identity and adds it to a
 * static list, which OnDestroy leaves. Scene time drives durations, fuses and hit gaps, while
 * Time.time drives pulsing and texture scrolling.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(LineRenderer))]
public class LaserBeam : MonoBehaviour 
{
	public enum DirectionType
	{
		Forward,
		Manual
	}

	public DirectionType m_DirectionType;
	/// <summary>
	/// Shared counter that hands each new beam the next identity, starting at 1.
	/// </summary>
	private static int mNextIdentity = 1;

    /// <summary>
    /// Holds every beam between its Awake and OnDestroy.
    /// </summary>
    public static List<LaserBeam> mLaserBeams = new List<LaserBeam>();

	[HideInInspector]
	public int m_Identity = 0;
	public AudioClip m_HitSound;
	public ParticleEmitter m_FireEmitterPrefab;
	private ParticleEmitter m_FireEmitter;
	public Vector3 m_FireEmitterOffset;
	public int m_Damage = 25;
    public ParticleSpawnManager.Emitters m_HitEmitter;
	public float m_ScrollSpeed = .5f;	// speed the material will scroll
	public float m_PulseSpeed = 1.5f;	// rate the beam will pulse in and out
	public float m_NoiseSize = 1f;		// size of noise texture applied to beam
	public float m_MaxBeamWidth = 0.5f;	// maximum beam width
	public float m_MinBeamWidth = .2f;	// minimum beam width
	public float m_MaxBeamDistance = 100;// maximum beam length
	public bool m_Debug = false;		// test fire on start
	private float m_InitialVolume;
	private float aniTime;
	private float aniDir = 1;			// used to scroll noise texture
	public float m_HitDepth;			// how far behind the hit object to project end of beam
	private float m_TimeFired;			// time mark when beam was fired
	private float m_FireDuration;		// duration to emit beam
	public float m_HitGap = 0.1f;       // time delay to check for hit. 
	private float m_LastHit;			// time of last hit used for checking hit gap
	public float m_FireEmitterMagnitude = 1f;// The factor applied to emitter max population and size sent to beam to simulate hotter beam
    public bool m_UseCachedForward = false;     // Uses advanced caching of forward direction for performance
	public string[] m_HitLayers;            // layers to check for hits not including hit layer mask
	/// <summary>
	/// Built from m_HitLayers by ComputeHitLayerMask; with no layers it stays 0, and the raycast in
	/// Update then hits nothing.
	/// </summary>
	private int m_HitLayerMask = 0;			// stores computed hit layers reference
	private bool m_Firing = false;			// flag if we are actively firing the beam or not
	private bool m_Invoking = false;		// flag if we are invoking the laser
	private float m_InvokeFuse = 0;			// length of time in seconds to invoke the laser before firing
	private float m_InvokeStarted = 0;		// time in seconds the invoke began.
	private LineRenderer m_LineRenderer;
	[HideInInspector]
	public Transform m_Transform;
	private RaycastHit m_hitInfo;
	private Vector3 m_InitialForward;
	private Vector3 m_ManualDirection;
	private Renderer m_Renderer;
	private MeshRenderer debugArrow;
	private Material m_RendererMaterial;
	private float m_InitMaxSize;
	private Vector3 m_InitRndVelocity;
    [HideInInspector]
	public bool m_ApplyPoints = false;
    [HideInInspector]
    public SpriteBase m_LastContactedTarget = null;
	// Use this for initialization
	private void Awake()
	{
        mLaserBeams.Add(this);

		m_Identity = mNextIdentity;
		mNextIdentity++;
		m_hitInfo = new RaycastHit();
		m_Renderer = renderer;
		// Reading renderer.material gives this object its own material instance, so the scrolling
		// and scaling in Update affect this beam only.
		m_RendererMaterial = m_Renderer.material;
		m_Transform = transform;
		m_LineRenderer = GetComponent<LineRenderer>();
		debugArrow = GetComponentInChildren<MeshRenderer>();
		m_InitialForward = m_Transform.forward;
		m_ManualDirection = m_InitialForward;
		if (m_FireEmitterPrefab != null)
		{
			// The emitter copy sits at the offset and does not emit by itself; its original max
			// size and random velocity are stored so Initialize scales from them rather than from
			// values it has already scaled.
			m_FireEmitter = (ParticleEmitter)Instantiate(m_FireEmitterPrefab);
			m_FireEmitter.transform.parent = m_Transform;
			m_FireEmitter.transform.localPosition = m_FireEmitterOffset;
			m_FireEmitter.emit = false;
			m_InitMaxSize = m_FireEmitter.maxSize;
			m_InitRndVelocity = m_FireEmitter.rndVelocity;
		}
		audio.Stop();
		// The inspector volume is kept so each later play can scale it by the game sound volume.
		m_InitialVolume = audio.volume;
        ComputeHitLayerMask();
	}

    private void OnDestroy()
    {
        mLaserBeams.Remove(this);
    }

	public void ComputeHitLayerMask()
	{
		if (m_HitLayers != null && m_HitLayers.Length > 0)
		{
			for (int i = 0; i < m_HitLayers.Length; i++)
			{
				// Each layer name sets one bit, and bits are ORed into the existing mask, so
				// calling again only adds bits. Layers 8 and 9 give 256 | 512 = 768. The & 31
				// keeps the shift within 0 to 31, so an unknown name (-1) sets bit 31.
				m_HitLayerMask = m_HitLayerMask | 1 << (LayerMask.NameToLayer(m_HitLayers[i]) & 31);
			}
		}
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawRay(transform.position, transform.forward);
	}

    void OnEnable()
    {
		if (debugArrow != null)
		{
			debugArrow.gameObject.SetActive(false);
		}
		Reset();
    }

    public bool IsInvokingOrFiring
	{
		get
		{
			return m_Invoking || m_Firing;
		}
	}

	public bool IsFiring
	{
		get
		{
			return m_Firing;
		}
	}

    public void InitializeForward()
    {
        m_InitialForward = m_Transform.forward;
    }

	private void PlayAudio_HitClip()
	{
		if (m_HitSound != null && SharedCode.GameOptions.mSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_HitSound, m_Transform.position, SharedCode.GameOptions.SoundVolume * 0.25f);
		}
	}

	// Use this for initialization
	private void Start () 
	{
		Initialize();
		if (m_Debug)
		{
			TestFire();
		}
	}

	// Initialize variables and initial status
	public void Initialize()
	{
		m_LastHit = 0;
		aniTime = 0;
		m_InvokeFuse = 0;
		m_InvokeStarted = 0;
		m_Invoking = false;
		m_Firing = false;
		if (m_FireEmitter != null && m_FireEmitterMagnitude != 0)
		{
			// Scales from the stored originals, so a magnitude of 1 doubles both, e.g. max size 2
			// becomes 4.
			m_FireEmitter.rndVelocity = m_InitRndVelocity * (1 + m_FireEmitterMagnitude);
			m_FireEmitter.maxSize = m_InitMaxSize * (1 + m_FireEmitterMagnitude);
		}
		audio.Stop();
	}

	// Reset laser beam to defaults
	public void Reset()
	{
		// Unity's equality treats a destroyed component as null, so a destroyed beam returns here
		// without touching its renderer.
		if (this == null)
		{
			return;
		}
		Initialize();
		m_LineRenderer.enabled = false;
		// Zeroing both ends leaves no stale segment when the renderer is enabled again.
		m_LineRenderer.SetPosition(0, Vector3.zero);
		m_LineRenderer.SetPosition(1, Vector3.zero);
        m_LastContactedTarget = null;
	}

	void OnDisable()
	{
        m_LastContactedTarget = null;
		m_Firing = false;
	}

    public void StopConstantFire()
	{
		m_Firing = false;
	}

	// Set manual direction of beam
	public void SetDirection(Vector3 direction)
	{
		m_ManualDirection = direction.normalized;
	}

	// Fire beam for specified duration
	public void Fire(float duration)
	{
		// A positive duration ends firing in Update once scene time passes fire time plus
		// duration; FireConstant stores 0, which Update treats as no end.
		m_FireDuration = duration;
		m_TimeFired = LevelManager.mSceneInfo.m_Time;
		m_Firing = true;
		m_LineRenderer.enabled = true;
		if (SharedCode.GameOptions.mSoundOn && audio.enabled)
		{
			audio.volume = m_InitialVolume * SharedCode.GameOptions.SoundVolume;
			audio.Play();
		}
	}

	// Constantly fire until stop is called
	public void FireConstant()
	{
		m_FireDuration = 0;
		m_TimeFired = LevelManager.mSceneInfo.m_Time;
		m_Firing = true;
		m_LineRenderer.enabled = true;
		if (SharedCode.GameOptions.mSoundOn && audio.enabled)
		{
			audio.volume = m_InitialVolume * SharedCode.GameOptions.SoundVolume;
			audio.Play();
		}
	}

	// Invokes a delayed start to fire
	public void InvokeFire(float fuseLength, float duration)
	{
		// Starts the fuse without drawing; Update's non-firing branch calls FireInvoked once scene
		// time passes start plus fuse, e.g. start 4 and fuse 1.5 fire after 5.5.
		m_InvokeFuse = fuseLength;
		m_FireDuration = duration;
		m_Invoking = true;
		m_Firing = false;
		audio.Stop();
		m_InvokeStarted = LevelManager.mSceneInfo.m_Time;
	}

	// Time to fire the beam
	private void FireInvoked()
	{
		m_InvokeFuse = 0;
		m_InvokeStarted = 0;
		m_Invoking = false;
		m_Firing = false;
		// The fuse state is cleared before Fire, so the invoke check in Update cannot trigger a
		// second time.
		Fire(m_FireDuration);
	}

	// Test fire the beam
	private void TestFire()
	{
		FireConstant();
	}

	// Update is called once per frame
	private void Update()
	{
		// While paused, the line and audio are held and nothing else runs; durations and fuses are
		// compared with scene time again once play resumes.
		if (PauseButton.mGamePaused)
		{
			m_LineRenderer.enabled = false;
			audio.Pause();
			return;
		}
		// A firing beam draws only in the Playing state or in a prototype level; otherwise the
		// else branch hides the line and checks the fuse.
		if (m_Firing && ((LevelManager.mSelf.m_GameState == LevelManager.GameState.Playing) || LevelManager.mSelf.m_IsPrototypeLevel))
		{
			if (!audio.isPlaying && SharedCode.GameOptions.mSoundOn)
			{
				audio.volume = m_InitialVolume * SharedCode.GameOptions.SoundVolume;
				audio.Play();
			}
			// This clears m_Firing, but the rest of this frame still draws the beam and may deal
			// damage one last time.
			if ((m_FireDuration > 0) && ((m_FireDuration + m_TimeFired) < LevelManager.mSceneInfo.m_Time))
			{
				m_Firing = false;
				audio.Stop();
			}
		
			Vector3 raySource = m_Transform.position;
			Vector3 raycastSource = raySource;
			// The raycast starts on the z = 0 plane and its direction loses z, which keeps hits in
			// the play plane, while the drawn line still starts at the true position.
			raycastSource.z = 0;
			Vector3 rayDirection = Vector3.zero;
			switch (m_DirectionType)
			{
				case DirectionType.Forward:
                    if (m_UseCachedForward)
                    {
                        rayDirection = m_InitialForward;
                    }
                    else
                    {
						rayDirection = m_Transform.forward;
                    }
					break;
				case DirectionType.Manual:
					rayDirection = m_ManualDirection;
					break;
			}
			rayDirection.z = 0;
			if (m_FireEmitter != null)
			{
				m_FireEmitter.Emit(10);
			}
			Vector2 offset = m_RendererMaterial.mainTextureOffset;
			offset.x += Time.deltaTime * aniDir * m_ScrollSpeed;
			m_RendererMaterial.mainTextureOffset = offset;
			m_RendererMaterial.SetTextureOffset("_NoiseTex", new Vector2(-Time.time * aniDir * m_ScrollSpeed, 0));
			// PingPong swings between 0 and 1, and the floor of m_MinBeamWidth applies before
			// scaling, so with 0.2 and 0.5 the width moves between 0.1 and 0.5.
			float beamWidth = Mathf.PingPong(Time.time * m_PulseSpeed, 1f);
			beamWidth = Mathf.Max(m_MinBeamWidth, beamWidth) * m_MaxBeamWidth;
			m_LineRenderer.SetWidth(beamWidth, beamWidth);
			m_LineRenderer.SetPosition(0, raySource);
            if (Physics.Raycast(raycastSource, rayDirection, out m_hitInfo, m_MaxBeamDistance, m_HitLayerMask))
			{
				// Pushes the end point m_HitDepth past the surface along the ray.
				Vector3 hitPoint = m_hitInfo.point + rayDirection * m_HitDepth;
				SpriteBase sprite = m_hitInfo.transform.GetComponent<SpriteBase>();
                m_LastContactedTarget = sprite;
                // A hit on the player while a reflection shield is up queues a reflected beam on
                // the shield; the damage handling below still runs for that hit.
                if (sprite != null && sprite.m_LayerName == "Player" && sprite.IsPlayerShieldEnabled
                    && PlayerShip.mSelf.m_ShieldComponent.m_ShieldType == ForceField.ShieldType.Reflection)
                {
                    PlayerShip.mSelf.m_ShieldComponent.QueueReflectedLaserBeam(this, hitPoint);
                }
                // A player sprite counts only while the player ship exists and is alive; any other
                // active sprite counts at once.
                if (sprite != null && sprite.gameObject.active
				    && (sprite.m_LayerName != "Player" || (PlayerShip.mSelf != null && PlayerShip.mSelf.m_IsAlive)))
				{
					// Sprites that have not yet entered the screen let the beam pass to full
					// length.
					if (sprite.m_HasEnteredScreen)
					{
                        // Sound and damage happen at most once per m_HitGap of scene time: with a
                        // gap of 0.1 and a last hit at 3.0, the next damage needs a time past 3.1.
                        // Hit particles and the line end still update every frame.
                        if (m_LastHit + m_HitGap < LevelManager.mSceneInfo.m_Time)
                        {
							PlayAudio_HitClip();
                            // When ApplyDamage returns true, the sprite detonates and, if
                            // m_ApplyPoints is set, awards its points.
                            if (sprite.m_ColliderEnabled && sprite.ApplyDamage(m_Damage,null))
                            {
                                sprite.Detonate();
                                if (m_ApplyPoints)
                                {
                                    sprite.ApplyPoints();
                                }
                            }
                            m_LastHit = LevelManager.mSceneInfo.m_Time;
                        }
                        ParticleSpawnManager.SpawnEmitter(m_HitEmitter,5,hitPoint);
                        m_LineRenderer.SetPosition(1, hitPoint);
					}
					else
					{
						m_LineRenderer.SetPosition(1, raySource + rayDirection * m_MaxBeamDistance);
					}
				}
				else
				{
					m_LineRenderer.SetPosition(1, raySource + rayDirection * m_MaxBeamDistance);
				}
                Vector2 scale = m_RendererMaterial.mainTextureScale;
                // The main texture repeats once per 10 units of hit distance, so its pattern keeps
                // its spacing on shorter beams, while the noise scale stays at full range.
                scale.x = 0.1f * m_hitInfo.distance;
                m_RendererMaterial.mainTextureScale = scale;
				m_RendererMaterial.SetTextureScale("_NoiseTex", new Vector2(0.1f * m_MaxBeamDistance * m_NoiseSize , m_NoiseSize));
			}
			else // didn't hit anything so stretch it out and reset the checks
			{
                m_LastContactedTarget = null;
                Vector3 rayEnd = raySource + rayDirection * m_MaxBeamDistance;
                m_LineRenderer.SetPosition(1, rayEnd);
                // With no hit, the end particles spawn only when the beam's end lies inside the
                // screen bounds.
                if (CameraHelper.mScreenBounds3D.Contains(rayEnd))
                {
                    ParticleSpawnManager.SpawnEmitter(m_HitEmitter, 2, rayEnd);    
                }
				Vector2 scale = m_RendererMaterial.mainTextureScale;
				scale.x = 0.1f * m_MaxBeamDistance;
				m_RendererMaterial.mainTextureScale = scale;
				m_RendererMaterial.SetTextureScale("_NoiseTex", new Vector2(0.1f * m_MaxBeamDistance * m_NoiseSize, m_NoiseSize));
			}
			// Turns the line back on when it is off, for example after a pause disabled it.
			if (!m_LineRenderer.enabled)
			{
				m_LineRenderer.enabled = true;
			}
		}
		else
		{
            m_LastContactedTarget = null;
			// Guarded by the enabled renderer, so this cleanup runs once per stop; clearing
			// m_LastHit lets the next firing deal damage at once.
			if (m_LineRenderer.enabled)
			{
				m_LineRenderer.enabled = false;
				m_LineRenderer.SetPosition(0, Vector3.zero);
				m_LineRenderer.SetPosition(1, Vector3.zero);
				m_LastHit = 0;
				audio.Stop();
			}
			if (m_FireEmitter != null)
			{
				m_FireEmitter.emit = false;
			}
			if (m_Invoking && ((m_InvokeFuse + m_InvokeStarted) < LevelManager.mSceneInfo.m_Time))
			{
				FireInvoked();
			}
		}
	}
}
