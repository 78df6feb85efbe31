/*
 * Immediate-mode menu that is redrawn on every OnGUI pass as a background box centred on the
 * screen plus a column of buttons, one slot per caption. A click plays the press sound and raises
 * ButtonClicked with the caption, unless input is disabled. Because of ExecuteInEditMode it also
 * draws in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GameMenu : MonoBehaviour
{
    public enum ButtonsAlignment { TopCenter, MiddleCenter, BottomCenter };

    public Vector2 m_MenuOffset;
    public ButtonsAlignment m_ButtonsAlignment = ButtonsAlignment.MiddleCenter;

    public Vector2 m_BackgroundSize = new Vector2(250, 450);
    public GUIContent m_GUIContent_Background;
    public GUIStyle m_GUIStyle_Background;
    public GUIStyle m_GUIStyle_Buttons;
    public float m_ButtonSpacing = 20f;
    public Vector2 m_ButtonOffset = new Vector2(0, 0);
    public Vector2 m_ButtonSize = new Vector2(210, 50);
    public string[] m_ButtonCaptions;
    public AudioClip m_AudioClip_Pressed;

    public bool m_Visible = true;
    public bool m_DisableInput = false;
    public bool m_ShowButtonImagesOnly = false;


    public delegate void ButtonClicked_EventHandler(object sender, string caption);
    public event ButtonClicked_EventHandler ButtonClicked;


    #region OnGUI
    void OnGUI()
    {
        if (m_ButtonCaptions != null && m_Visible)
        {
            Vector2 center = new Vector2((Screen.width * 0.5f + m_MenuOffset.x), Screen.height * 0.5f + m_MenuOffset.y);

            // This is the span between the first and last button centres, not the full column
            // height. For example, 3 captions with 50-high buttons and 20 spacing give 2 × 70 =
            // 140.
            float totalHeight = (m_ButtonCaptions.Length - 1) * (m_ButtonSize.y + m_ButtonSpacing);

            GUI.Box(new Rect(center.x - (m_BackgroundSize.x * 0.5f), center.y - (m_BackgroundSize.y * 0.5f), m_BackgroundSize.x, m_BackgroundSize.y), m_GUIContent_Background, m_GUIStyle_Background);

            Vector2 buttonStartPos = new Vector2((m_ButtonOffset.x + center.x), 0);

            // TopCenter puts the first button centre at the menu centre. MiddleCenter centres the
            // span on it, so a 140 span starts 70 above. BottomCenter puts the last button centre
            // on it.
            switch (m_ButtonsAlignment)
            {
                case ButtonsAlignment.TopCenter:
                    buttonStartPos.y = center.y + m_ButtonOffset.y;
                    break;
                case ButtonsAlignment.MiddleCenter:
                    buttonStartPos.y = (center.y - totalHeight * 0.5f) + m_ButtonOffset.y;
                    break;
                case ButtonsAlignment.BottomCenter:
                    buttonStartPos.y = (center.y - totalHeight) + m_ButtonOffset.y;
                    break;
            }

            for (int i = 0; i < m_ButtonCaptions.Length; i++)
            {
                // An empty caption draws no button but still uses up a slot, because the position
                // still advances at the end of the loop.
                if (m_ButtonCaptions[i] != string.Empty)
                {
                    // Each rect is centred on the current point. In images-only mode the button
                    // shows no text, but the real caption is still passed when it is clicked.
                    if (GUI.Button(new Rect(buttonStartPos.x - (m_ButtonSize.x * 0.5f), buttonStartPos.y - (m_ButtonSize.y * 0.5f), m_ButtonSize.x, m_ButtonSize.y), m_ShowButtonImagesOnly ? string.Empty : m_ButtonCaptions[i], m_GUIStyle_Buttons))
                    {
                        HandleButtonClick(m_ButtonCaptions[i]);
                    }
                }

                buttonStartPos.y += m_ButtonSize.y + m_ButtonSpacing;
            }
        }
    }
    #endregion

    void HandleButtonClick(string caption)
    {
        if (!m_DisableInput)
        {
            AudioPlayPress();
            if (ButtonClicked != null)
            {
                ButtonClicked(this, caption);
            }
        }
    }

    public void AudioPlayPress()
    {
        if (m_AudioClip_Pressed != null && SharedCode.GameOptions.mSoundOn)
            AudioSource.PlayClipAtPoint(m_AudioClip_Pressed, this.transform.position, SharedCode.GameOptions.SoundVolume);
    }
}
