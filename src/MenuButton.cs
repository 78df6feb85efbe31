using UnityEngine;

[RequireComponent(typeof(GUITexture))]
public class MenuButton : MonoBehaviour {
	
	public delegate void ButtonClicked_EventHandler(object sender);
	public event ButtonClicked_EventHandler ButtonClicked;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Fires on mouse release over this object's collider; the null check skips raising when nobody
	/// is subscribed.
	/// </summary>
	void OnMouseUp()
	{
		if(ButtonClicked != null)
		{
			ButtonClicked(this);
		}
	}
	
	void OnMouseDown()
	{
	}
	
}
