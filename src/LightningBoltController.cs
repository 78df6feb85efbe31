/*
 * Switches a set of LightningBolt children on at Start and, when both durations are positive,
 * flips them on and off on a Time.time schedule, playing or stopping the attached audio to match.
 */
using UnityEngine;

public class LightningBoltController : MonoBehaviour
{
    public LightningBolt[] m_LightningBolts;

    public float m_DurationOn = 1.0f;
    public float m_DurationOff = 0;

    private float m_NextSwitch = 0;
    private bool m_On = false;

    Transform m_Transform;

	// Use this for initialization
	void Awake () {
        if (m_LightningBolts == null || m_LightningBolts.Length == 0) {
            m_LightningBolts = GetComponentsInChildren<LightningBolt>();
        }

        m_Transform = transform;
	}

    void Start() {
        Initialize();
    }

    void Initialize() {
        ToggleBolts(true);
    }

    void ToggleBolts(bool enable) {
        for (int i = 0; i < m_LightningBolts.Length; i++) {
            m_LightningBolts[i].Toggle(enable);
        }

        // If either duration is zero or less, m_NextSwitch is not updated, so a bolt left on stays
        // on.
        if (m_DurationOn > 0 && m_DurationOff > 0) {
            if (enable) {
                m_NextSwitch = Time.time + m_DurationOn;
            } else {
                m_NextSwitch = Time.time + m_DurationOff;
            }
        }

        m_On = enable;

        if (audio != null && SharedCode.GameOptions.mSoundOn) {
            audio.volume = SharedCode.GameOptions.SoundVolume;

            if (m_On) {
                audio.Play();
            } else {
                audio.Stop();
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
        // An m_NextSwitch of 0 means no schedule. For example, bolts turned on at 5 s with a 1 s
        // on-duration switch off on the first frame after 6 s.
        if (m_NextSwitch > 0 && m_NextSwitch < Time.time) {
            ToggleBolts(!m_On);
        }
	}
}
