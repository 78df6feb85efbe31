/*
 * Error popup: Show activates it and puts the message in the caption, and the OK button handler,
 * subscribed once in Awake, hides it again.
 */
using UnityEngine;

public class ErrorMessageDialog : MonoBehaviour {
    public Clickable3DObject m_ButtonOk;
    public TextMesh m_Caption;
	void Awake () {
        m_ButtonOk.OnMousePressed += new Clickable3DObject.OnMousePressed_EventHandler(m_ButtonOk_OnMousePressed);
	}

    public void Show(string errorMessage)
    {
        gameObject.SetActive(true);
        m_Caption.text = errorMessage;
    }

    void m_ButtonOk_OnMousePressed(object sender, int TouchID)
    {
        gameObject.SetActive(false);
    }
    void Update()
    {

    }
}
