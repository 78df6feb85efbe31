using UnityEngine;

/// <summary>
/// Adding this in Unity also adds a Projectile if missing.
/// </summary>
[RequireComponent (typeof (Projectile))]
public class SeekTarget : MonoBehaviour {
	
	public Transform m_Target;
	
	public float m_SeekSpeed;
	
	// Use this for initialization
	void Awake () {
	
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
