/*
 * Pooled projectile that hands its lifecycle to a SpriteBase found on the object or, failing that,
 * on a child. Awake caches the transform, the starting scale and every child mesh renderer. Fire
 * places the object, passes the velocity to SpriteBase.SetDirection, spawns it, sends ArmWeapon to
 * any component that handles it, and turns the renderers back on. Kill and Detonate pass straight
 * through to the SpriteBase.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
	[HideInInspector]
	public Transform m_LocalTransform;
	[HideInInspector]
	public Vector3 m_DefaultScale;

	[HideInInspector]
	public SpriteBase m_SpriteBase;
	/// <summary>
	/// Looks for a SpriteBase on demand, first on this object and then on its children, so the
	/// property can return one before Awake has filled the field.
	/// </summary>
	public SpriteBase SpriteBase
	{
		get
		{
			if(m_SpriteBase == null)
			{
				m_SpriteBase = GetComponent<SpriteBase>();
			}
			if(m_SpriteBase == null)
			{
				m_SpriteBase = GetComponentInChildren<SpriteBase>();
			}
			return m_SpriteBase;
		}
	}

	public float m_maxRotationSpeed;

	[HideInInspector]
	public ProjectileManager m_ParentManager;

	MeshRenderer[] m_MeshRenderers;
	
	void Awake ()
	{
		m_LocalTransform = transform;
		// ProjectileManager multiplies m_DefaultScale by a random size factor, so it has to hold
		// the prefab's unscaled size.
		m_DefaultScale = m_LocalTransform.localScale;

		m_SpriteBase = GetComponent<SpriteBase>();
		if(m_SpriteBase == null)
		{
			m_SpriteBase = GetComponentInChildren<SpriteBase>();
		}
		m_MeshRenderers = GetComponentsInChildren<MeshRenderer>();
	}
	
	/*
	 * UnityEngine
	 */
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
	
	/*
	 * Custom
	 */
	
	public void Fire(Vector3 position, Vector3 velocity)
	{
		Vector3 rotationspeed = new Vector3(
			Random.Range(-m_maxRotationSpeed, m_maxRotationSpeed),
			Random.Range(-m_maxRotationSpeed, m_maxRotationSpeed),
			Random.Range(-m_maxRotationSpeed, m_maxRotationSpeed)
			);
		Fire(position, velocity, rotationspeed);
	}
	
	public void Fire(Vector3 position, Vector3 velocity, Vector3 rotationspeed)
	{
		transform.position = position;
		m_SpriteBase.SetDirection(velocity);
		m_SpriteBase.Spawn();
		SendMessage("ArmWeapon", SendMessageOptions.DontRequireReceiver);

		if(	m_MeshRenderers != null)
		{
			for(int i = 0; i < m_MeshRenderers.Length; i++)
			{
				m_MeshRenderers[i].enabled = true;
			}
		}
	}
	
	public void Kill()
	{
		m_SpriteBase.Kill();
	}

	public void Detonate()
	{
		m_SpriteBase.Detonate();
	}
		
	/*
	 * Callbacks
	 */
		
	void OnDisable ()
	{
	  	//After any exit from play mode, including playmode, or switching to edit mode
		CancelInvoke();
	}
}
