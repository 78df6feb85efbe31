/*
 * Asks the player to confirm deleting one save slot. Initialize keeps the slot ID for deletion,
 * puts a separate caption into the question and activates the prompt. Yes deletes that ID through
 * SaveSlots.mSelf and Cancel only closes; both hide the prompt and reload the save slots.
 */
using UnityEngine;

public class DeleteSaveGameConfirmationPrompt : MonoBehaviour
{
    public static DeleteSaveGameConfirmationPrompt mSelf;
    public Clickable3DObject m_ButtonCancel;
    public Clickable3DObject m_ButtonYes;
    public TextMesh m_Caption;

    private string m_SelectedSaveGameID = string.Empty;

    void Awake()
    {
        mSelf = this;
        m_ButtonCancel.OnMousePressed += new Clickable3DObject.OnMousePressed_EventHandler(m_ButtonCancel_OnMousePressed);
        m_ButtonYes.OnMousePressed += new Clickable3DObject.OnMousePressed_EventHandler(m_ButtonYes_OnMousePressed);
    }

    public void Initialize(string ID, string caption)
    {
        // The ID, not the caption text, is what DeleteSaveSlot later receives.
        m_SelectedSaveGameID = ID;
        m_Caption.text = "Are you sure you want to delete \"" + caption + "\"?\nThis process cannot be undone!";
        gameObject.SetActive(true);
    }

    void m_ButtonYes_OnMousePressed(object sender, int fingerID)
    {
        SaveSlots.mSelf.DeleteSaveSlot(m_SelectedSaveGameID);
        m_SelectedSaveGameID = string.Empty;
        gameObject.SetActive(false);
        SaveSlots.mSelf.LoadSaveSlots();

    }

    void m_ButtonCancel_OnMousePressed(object sender, int fingerID)
    {
        gameObject.SetActive(false);
        SaveSlots.mSelf.LoadSaveSlots();
    }
    // Update is called once per frame
    void Update()
    {

    }
}
