/*
 * Paged help dialog. Show stores the pages, disables the inventory HUD buttons, activates the
 * dialog, points its clickable children at the given camera tag and displays page one. Ok moves
 * forward and closes on the last page, Prev steps back, and Close hides the dialog. Hide
 * re-enables the HUD buttons only while the HUD is active. Each step plays an optional sound at
 * the origin when sound is on.
 */
using UnityEngine;

public class HelpDialog : MonoBehaviour {

    public static HelpDialog mSelf;
    public TextMesh m_Title;
    public TypingText m_Caption;
    public TextMesh m_PageText;



    public Clickable3DObject m_OkButton, m_PrevButton, m_CloseButton;

    string[] m_Pages;
    int m_PageIndex;


    public AudioClip m_PageSwitchingSound;
    public AudioClip m_OpenDialog;
    public AudioClip m_CloseDialog;

	// Use this for initialization
	void Awake () {
        mSelf = this;

        m_OkButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_OkButton_OnMouseUp);
        m_PrevButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_PrevButton_OnMouseUp);
        m_CloseButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_CloseButton_OnMouseUp);

        // Unparenting means that later moves or deactivation of the former parent no longer carry
        // the dialog with them.
        this.transform.parent = null;
	}

    public void SetCameraLayer(string cameraTag)
    {
        // The true argument includes inactive children, so a button that is hidden at that moment,
        // such as Prev on page one, still gets the camera tag.
        Clickable3DObject[] objs = this.gameObject.GetComponentsInChildren<Clickable3DObject>(true);
        Debug.Log(objs.Length);
        foreach (Clickable3DObject obj in objs)
        {
            obj.m_CameraTag = cameraTag;
            obj.SetCameraForTag(cameraTag);
        }
    }

    void m_CloseButton_OnMouseUp(object sender, int fingerID)
    {
        Audio_CloseDialog();
        Hide();
    }

    void Audio_PlaySwitch()
    {
        if (this.m_PageSwitchingSound != null && SharedCode.GameOptions.mSoundOn)
        {
            AudioSource.PlayClipAtPoint(m_PageSwitchingSound, Vector3.zero, SharedCode.GameOptions.SoundVolume);
        }
    }

    void Audio_OpenDialog()
    {
        if (this.m_OpenDialog != null && SharedCode.GameOptions.mSoundOn)
            AudioSource.PlayClipAtPoint(m_OpenDialog, Vector3.zero, SharedCode.GameOptions.SoundVolume);
    }
    void Audio_CloseDialog()
    {
        if (this.m_CloseDialog != null && SharedCode.GameOptions.mSoundOn)
            AudioSource.PlayClipAtPoint(m_CloseDialog, Vector3.zero, SharedCode.GameOptions.SoundVolume);
    }

    void m_PrevButton_OnMouseUp(object sender, int fingerID)
    {
        // On the first page Prev neither moves nor plays a sound, but the page is still redrawn.
        if (m_PageIndex > 0)
        { 
            m_PageIndex--;
            Audio_PlaySwitch();
        }

        ShowCurrentPage();
    }

    void m_OkButton_OnMouseUp(object sender, int fingerID)
    {
        // For example, with 3 pages, indices 0 and 1 advance and index 2 closes the dialog.
        if (m_PageIndex < m_Pages.Length - 1)
        {
            m_PageIndex++;
            Audio_PlaySwitch();
            ShowCurrentPage();
        }
        else
        {
            Audio_CloseDialog();
            Hide();
        }
    }
	
	void Start () {
        // Start blanks the texts and hides the dialog, so it stays invisible until Show is called.
        m_Caption.SetText(string.Empty, true);
        m_Title.text = string.Empty;
        Hide();
	}


    void Update()
    {
    }


    public void Hide()
    {
        if (InventoryHUD_BG.mSelf.gameObject.active)
            InventoryHUD_BG.mSelf.ToggleClickableButtons(true);
        this.gameObject.SetActive(false);
    }
    public void Show(string title, string cameraTag, params string[] pages)
    {
        m_PageIndex = 0;
        m_Pages = pages;
        InventoryHUD_BG.mSelf.ToggleClickableButtons(false);

        this.gameObject.SetActive(true);
        SetCameraLayer(cameraTag);
        m_Title.text = title;
        m_PrevButton.enabled = m_OkButton.enabled = m_CloseButton.enabled = true;
        Audio_OpenDialog();
        ShowCurrentPage();
    }


    void ShowCurrentPage()
    {
        // The counter is 1-based, so index 0 of 4 pages shows "1 / 4".
        m_PageText.text = (m_PageIndex + 1) + " / " + m_Pages.Length;
        m_Caption.SetText(m_Pages[m_PageIndex]);

        m_PrevButton.gameObject.SetActive(m_PageIndex > 0);
        // The forward button reads Ok on the last page, which matches its closing behaviour there.
        m_OkButton.m_Text.text = m_PageIndex == m_Pages.Length - 1 ? "Ok" : "Next";
    }

}
