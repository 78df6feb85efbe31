/*
 * Asks the player to confirm deleting one profile. Initialize records the profile, fills the
 * caption and shows the prompt. The buttons hooked up in Awake either delete that profile through
 * Profiles.mSelf or just dismiss the prompt. Either way the prompt hides, the input panel is
 * hidden and the profile buttons are reloaded.
 */
using UnityEngine;

public class DeleteProfilePrompt : MonoBehaviour
{
    public Clickable3DObject m_ButtonCancel;
    public Clickable3DObject m_ButtonYes;
    public TextMesh m_Caption;
    public static DeleteProfilePrompt mSelf;
    private string m_SelectedProfile = string.Empty;

	// Use this for initialization
	void Awake () 
    {
        mSelf = this;
        m_ButtonCancel.OnMousePressed += new Clickable3DObject.OnMousePressed_EventHandler(m_ButtonCancel_OnMousePressed);
        m_ButtonYes.OnMousePressed += new Clickable3DObject.OnMousePressed_EventHandler(m_ButtonYes_OnMousePressed);
	}

    public void Initialize(string profileToDelete)
    {
        m_SelectedProfile = profileToDelete;
        m_Caption.text = "Are you sure you want to delete \"" + profileToDelete + "\"?\nThis process cannot be undone!";
        gameObject.SetActive(true);
    }

    void m_ButtonYes_OnMousePressed(object sender, int fingerID)
    {
        // Deletes the name stored by Initialize; with no earlier Initialize call it passes the
        // empty string.
        Profiles.mSelf.DeleteProfile(m_SelectedProfile);
        m_SelectedProfile = string.Empty;
        gameObject.SetActive(false);
        Profiles.mSelf.ShowInput(false);
        Profiles.mSelf.LoadProfileButtons();

    }

    void m_ButtonCancel_OnMousePressed(object sender, int fingerID)
    {
        gameObject.SetActive(false);
        Profiles.mSelf.ShowInput(false);
        Profiles.mSelf.LoadProfileButtons();
    }
	// Update is called once per frame
	void Update () 
    {
	
	}
}
