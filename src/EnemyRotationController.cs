/*
 * Looks up an AnimateRotation on this object, falling back to its children, and holds a speed
 * range and an increment step alongside it.
 */
using UnityEngine;

public class EnemyRotationController : MonoBehaviour {
	private AnimateRotation m_AnimateRotation;
	public MinMaxVector3 m_SpeedRange;
	public float m_IncrementSpeed = 0.1f;
	
	void Awake(){
		m_AnimateRotation = GetComponent<AnimateRotation>();
		if(m_AnimateRotation == null){
			m_AnimateRotation = GetComponentInChildren<AnimateRotation>();
		}
	}

	void Start () {
	
	}
	
	void Update () {
		if(m_AnimateRotation != null){
			
		}
	}
}
