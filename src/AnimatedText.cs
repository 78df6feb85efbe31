using UnityEngine;

/// <summary>
/// A pooled caption. Launch replays the clip from the start, and Kill stops it and hides the
/// object.
/// </summary>
public class AnimatedText : MonoBehaviour 
{
	private Animation m_Animation;
	
	private TextMesh m_TextMesh;
	
	private AnimationClip m_Clip;

	void Awake () 
	{
		// cache the reference to the animation component
		m_Animation = animation;
		
		// hold the last frame once the animation ends
		m_Animation.wrapMode = WrapMode.ClampForever;
		
		m_TextMesh = GetComponent<TextMesh>();
		
		m_Clip = m_Animation.clip;
		
		// At quarter speed the clip takes four times its authored length.
		m_Animation[m_Clip.name].speed = 0.25f;
	}
	
	void Start () 
	{
	}
	
	void Update () 
	{
	}
	
	public void Launch(string caption)
	{
		gameObject.SetActive(true);
		m_TextMesh.text = caption;
		m_Animation.Rewind();
		m_Animation.Play();
	}
	
	public void Kill()
	{
		m_Animation.Stop();
		gameObject.SetActive(false);
	}
}
