/*
 * Blinks a cursor bar in the attached TextMesh: every m_FlashDelay seconds an empty text gains a
 * "|", and any other text is trimmed with its bars removed.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class FlashingTextCursor3D : MonoBehaviour
{
    public float m_FlashDelay = 0.2f;

    private TextMesh    m_TextMesh = null;
    private float       m_LastFlash;


    void Awake()
    {
        m_TextMesh = GetComponent<TextMesh>();
    }
    void Update()
    {
        if (m_LastFlash + m_FlashDelay <= Time.time)
        {
            string text = m_TextMesh.text;
            if (text == string.Empty)
            {
                text += "|";
            }
            else
            {
                // Text holding anything besides the bar stays as it is after this step, so the
                // cursor only blinks while the field is empty.
                text = text.Trim().Replace("|", string.Empty);
            }

            m_TextMesh.text = text;
            m_LastFlash = Time.time;
        }
    }
}
