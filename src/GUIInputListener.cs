// GUI Input Listener
// Sends a message to any object under the cursor when a button is clicked
 
using UnityEngine;
 
/// <summary>
/// Forwards left-button presses and releases as OnMouseDown and OnMouseUp messages to whichever
/// GUIElement is under the cursor.
/// </summary>
public class GUIInputListener : MonoBehaviour
{

void Start ()
{
}
 
// Update is called once per frame
void Update ()
{
    //-- If the left mouse button is clicked...
    if (Input.GetMouseButtonDown(0)) 
    { 
        // Only the first camera in Camera.allCameras is hit-tested, so GUI elements drawn by other
        // cameras never receive these messages.
        GUIElement hitObject = FindGUIElement(Camera.allCameras[0], Input.mousePosition);

        // DontRequireReceiver lets elements without an OnMouseDown handler be hit without an error
        // being logged.
        if (hitObject)
            hitObject.SendMessage( "OnMouseDown", SendMessageOptions.DontRequireReceiver );     
    }
     
    //-- If the left mouse button is released...
    else if (Input.GetMouseButtonUp(0))
    { 
        GUIElement hitObject = FindGUIElement(Camera.allCameras[0], Input.mousePosition);
        
        if (hitObject)
            hitObject.SendMessage( "OnMouseUp", SendMessageOptions.DontRequireReceiver );     
    }
}
 
 
// Check If Cursor Is Over A GUIElement
GUIElement FindGUIElement ( Camera camera , Vector3 mousePosition ) {
    
    //-- Exit if we're outside the viewport...
    if (!(camera.pixelRect.Contains(mousePosition)))
        return null;
            
    //-- Exit if no GUILayer found in the camera that's trying to draw...
    GUILayer guiLayer = (GUILayer)camera.GetComponent(typeof(GUILayer));
    // A camera without a GUILayer cannot draw GUIElements, so there is nothing to hit.
    if (!guiLayer)
        return null;
    
    //-- Perform the hit test!
    return guiLayer.HitTest ( mousePosition );
}
 
}
