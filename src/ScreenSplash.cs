using UnityEngine;

/// <summary>
/// Holds no behaviour. Attaching it to an object adds nothing.
/// </summary>
public class ScreenSplash : MonoBehaviour
{
	
    
}
