/*
 * A component whose Start and Update are empty and do nothing.
 */
using UnityEngine;

public class EnemyHealthMeter : MonoBehaviour {
	void Start () {
	
	}
	
	void Update () {
	
	}
}
