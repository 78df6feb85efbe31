/*
 * Plays a level-up burst: three particle emitters, kept silent since Awake, are moved to a point
 * and fired together when Show is called through mSelf.
 */
using UnityEngine;

public class PlayerLevelUpEmitter : MonoBehaviour {
#region MEMONERS
	public	static PlayerLevelUpEmitter	mSelf;
	
	public	ParticleEmitter		m_InnerCircle;
	public	ParticleEmitter		m_OuterCircle;
	public	ParticleEmitter		m_Spikes;
	
	public	AudioClip			m_LevelUpClip;
	// Use this for initialization
#endregion
	void Awake () {
		mSelf				= this;

		// With emit off, particles appear only through the explicit Emit calls in Show.
		m_InnerCircle.emit	= false;
		m_OuterCircle.emit	= false;
		m_Spikes.emit		= false;
	}
	
	void Start () {
	}
	
	void	TestEmiter() {
		Show( 2, transform.position);
		// Reschedules itself, so once started it repeats every 2 seconds.
		Invoke( "TestEmiter", 2.0f);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public	void	Show( int particles, Vector3 position) {
		m_InnerCircle.transform.position	= position;
		m_OuterCircle.transform.position	= position;
		m_Spikes.transform.position			= position;
		
		m_InnerCircle.Emit( particles);
		m_OuterCircle.Emit( particles);
		// Spikes always fire their maximum emission, ignoring the particles argument.
		m_Spikes.Emit( (int)m_Spikes.maxEmission);
		
		if (m_LevelUpClip!=null && SharedCode.GameOptions.mSoundOn) {
			// The clip plays at the world origin, not at the burst position.
			AudioSource.PlayClipAtPoint( m_LevelUpClip, Vector3.zero, SharedCode.GameOptions.SoundVolume);	
		}
	}
}
