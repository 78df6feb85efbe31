using UnityEngine;
using static SharedCode;

public class ContentMenu : MonoBehaviour {
	
	/// <summary>
	/// Set in Start, so it is null for anything that reads it during Awake.
	/// </summary>
	public static ContentMenu mSelf;
	// Use this for initialization
	void Start ()
	{
		mSelf = this;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
