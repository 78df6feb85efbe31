using UnityEngine;

/// <summary>
/// Marks the loaded background-overlay object, so a mission with its own planet backdrop can
/// hide the scrolling overlays.
/// </summary>
public class ScrollingBackgroundOverlaysLoaded : MonoBehaviour
{
	public static ScrollingBackgroundOverlaysLoaded mSelf;
	
	void Awake()
	{
		mSelf = this;
	}
}
