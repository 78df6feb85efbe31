/*
 * Gives a Clickable3DObject a visual pressed state. A press switches to the pressed material and
 * text colour, then forwards the event as OnMousePressed with this button as sender. Here, only
 * Start or an outside SetState(false) call restores the up look.
 */
using UnityEngine;

[RequireComponent(typeof(Clickable3DObject))]
public class HoldableButton : MonoBehaviour
{

    [HideInInspector]
    public Clickable3DObject m_Clickable3DObject;


    public Material m_Pressed;
    private Material m_Up;
    bool m_IsPressed = false;

    [HideInInspector]
    public TextMesh m_TextMesh;

    public Color m_UpColor = Color.gray;
    public Color m_PressedColor = Color.white;

    public delegate void OnMousePressed_EventHandler(HoldableButton sender);
    public event OnMousePressed_EventHandler OnMousePressed;

    void Awake()
    {
        m_Clickable3DObject = this.GetComponent<Clickable3DObject>();

        m_Clickable3DObject.OnMousePressed += new Clickable3DObject.OnMousePressed_EventHandler(m_Clickable3DObject_OnMousePressed);

        m_TextMesh = this.GetComponentInChildren<TextMesh>();
    }

	// Use this for initialization
	void Start ()
    {
        // The up material is saved only when a pressed material is set, so without one SetState
        // never changes the renderer material.
        if (m_Pressed != null)
            m_Up = renderer.sharedMaterial;

        SetState(false);
	}

    private void m_Clickable3DObject_OnMousePressed(object sender, int fingerID)
    {
        SetState(true);

        if (OnMousePressed != null)
            OnMousePressed(this);
    }

    public void SetState(bool pressed)
    {
        m_IsPressed = pressed;

        if (m_IsPressed)
        {
            if (m_Pressed != null)
                this.renderer.sharedMaterial = m_Pressed;

            if (m_TextMesh != null)
                m_TextMesh.renderer.material.color = m_PressedColor;
        }
        else
        {
            if (m_Up != null)
                this.renderer.sharedMaterial = m_Up;

            if (m_TextMesh != null)
                m_TextMesh.renderer.material.color = m_UpColor;
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
