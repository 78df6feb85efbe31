using UnityEngine;

/// <summary>
/// Basic Fade In/Out class for TextMesh meshes
/// 
/// A component must be attached to the same object as the TextMesh
/// 
/// For events, see: http://msdn.microsoft.com/en-us/library/w369ty8x.aspx
/// </summary>
/// 
[RequireComponent(typeof(TextMesh))]
public class TextMeshFade : MonoBehaviour
{
    private TextMesh m_TextMesh; // reference to the TextMesh target

    public Color m_Color;

    float m_FadeSpeed; // fading speq

    FadeState m_FadeState; // current state

    public enum FadeState
    {
        None = 0,
        FadeIn,
        FadeOut
    };

    // defines the OnFadeComplete delegate
    public delegate void OnFadeComplete_EventHandler(TextMeshFade sender, FadeState fadeState);

    // defines the OnFadeComplete event
    public event OnFadeComplete_EventHandler OnFadeComplete;

    // this gets called when the component is initialized
    void Awake()
    {
        m_TextMesh = GetComponent<TextMesh>();
    }

    /// <summary>
    /// Alpha is applied on top of m_Color, so changing m_Color takes effect only at the next
    /// SetAlpha or fade start.
    /// </summary>
    public void SetAlpha(float a)
    {
        Color newColor = m_Color;
        newColor.a = a;
        m_TextMesh.renderer.material.color = newColor;
    }

    /// <summary>
    /// Starting a fade snaps alpha to the start value first, so a fade already running is replaced,
    /// not continued.
    /// </summary>
    public void StartFadeIn(float speed)
    {
        SetAlpha(0.0f);
        m_FadeSpeed = speed;
        m_FadeState = FadeState.FadeIn;
    }

    public void StartFadeOut(float speed)
    {
        SetAlpha(1.0f);
        m_FadeSpeed = speed;
        m_FadeState = FadeState.FadeOut;
    }   

    // this gets looped every frame
    void Update()
    {
        // perform fading
        switch (m_FadeState)
        {
            case FadeState.FadeIn:
            {
                Color color = m_TextMesh.renderer.material.color;
                if (color.a < 1.0f)
                {
                    // The step is clamped to at most 1 per frame, so a large speed or a long frame
                    // finishes the fade in one step; alpha can overshoot past 1 and is not clamped
                    // back.
                    color.a += Mathf.Clamp(m_FadeSpeed * Time.deltaTime, 0.0f, 1.0f);
                    m_TextMesh.renderer.material.color = color;
                }
                else
                {            
                    // Completion is reported one frame after alpha reaches the limit, and the
                    // state is cleared before the event so a handler may start a new fade.
                    m_FadeState = FadeState.None;
                    if (OnFadeComplete != null) OnFadeComplete(this, FadeState.FadeIn);
                }
                break;
            } // case

            case FadeState.FadeOut:
            {
                Color color = m_TextMesh.renderer.material.color;
                if (color.a > 0.0f)
                {
                    // Alpha can go below 0 here; the else branch still ends the fade because it
                    // only tests for greater than 0.
                    color.a -= Mathf.Clamp(m_FadeSpeed * Time.deltaTime, 0.0f, 1.0f);
                    m_TextMesh.renderer.material.color = color;
                }
                else
                {
                    m_FadeState = FadeState.None;
                    if (OnFadeComplete != null) OnFadeComplete(this, FadeState.FadeOut);
                }
                break;
            } // case
        } // switch
    }
}
