/*
 * Singleton text mesh for debug output that also draws the weapon buttons' 2D bounds every frame.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class DebugHUD : MonoBehaviour 
{
	public static DebugHUD mSelf;
	
	[HideInInspector]
	public TextMesh m_TextMesh;
	void Awake()
	{
		mSelf = this;
		m_TextMesh = GetComponent<TextMesh>();
	}
	
	void Update()
	{
		SharedCode.DrawDebugBounds2D(WeaponButton.mWeaponButtonsBounds2D);
	}
}
