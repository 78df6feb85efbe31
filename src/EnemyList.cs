/*
 * Awake stores the latest instance in a static field alongside its boss managers.
 */
using UnityEngine;

public class EnemyList : MonoBehaviour {
	
	public static EnemyList mSelf;

	public BossManager[] m_BossManagers;

	void Awake ()
	{
		mSelf = this;
	}

	void Start () {
	
	}
	
	void Update () {
	
	}
}
