/*
 * Confirmation prompt for leaving a mission. Start publishes the instance through mSelf, wires the
 * two 3D buttons and then hides itself. Confirming exits the mission, and aborting toggles the
 * pause button off.
 */
using UnityEngine;

public class ExitPrompt : MonoBehaviour {

    public Clickable3DObject m_Confirm, m_Abort;


    public static ExitPrompt mSelf;


    void Start()
    {
        mSelf = this;

        m_Confirm.OnMousePressed += new Clickable3DObject.OnMousePressed_EventHandler(m_Confirm_OnMousePressed);
        m_Abort.OnMousePressed += new Clickable3DObject.OnMousePressed_EventHandler(m_Abort_OnMousePressed);

        this.gameObject.SetActive(false);
    }

    void m_Abort_OnMousePressed(object sender, int fingerID)
    {
        PauseButton.mSelf.Toggle(false);
    }

    void m_Confirm_OnMousePressed(object sender, int fingerID)
    {
        LevelManager.ExitMission();
    }
}
