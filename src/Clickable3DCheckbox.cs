/*
 * Switches a renderer between checked and unchecked materials when its Clickable3DObject reports a
 * mouse up, and raises OnCheckChanged on every set. With siblings, a click first copies this box's
 * current state to the others and then flips itself. The clicked box and its siblings therefore
 * end in opposite states; clicking an unchecked box, for example, clears the others and checks it.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Clickable3DObject))]
public class Clickable3DCheckbox : MonoBehaviour
{
	public delegate void OnCheckChanged_EventHandler(object sender, bool checkedState);
	public event OnCheckChanged_EventHandler OnCheckChanged;

	public Material m_MaterialUnchecked;
	public Material m_MaterialChecked;

	[HideInInspector]
	public bool m_Checked = false;

	Clickable3DObject m_Clickable3DObject;
	public Clickable3DCheckbox[] m_Siblings;

	void Awake()
	{
		m_Clickable3DObject = GetComponent<Clickable3DObject>();
		m_Clickable3DObject.OnMouseUp += m_Clickable3DObject_OnMouseUp;
	}

	
	// Use this for initialization
	void Start()
	{
	
	}

	void m_Clickable3DObject_OnMouseUp(object sender, int fingerID)
	{
		if (m_Siblings != null && m_Siblings.Length > 0)
		{
			for (int i = 0; i < m_Siblings.Length; i++)
			{
				if (!m_Siblings[i].Equals(this))
				{
					m_Siblings[i].SetChecked(m_Checked);
				}
			}
			SetChecked(!m_Checked);
		}
		else
		{
			SetChecked(!m_Checked);
		}
	}

	/// <summary>
	/// Assigns sharedMaterial on this renderer, and raises the event even when the state does not
	/// change.
	/// </summary>
	public void SetChecked(bool bChecked)
	{
		m_Checked = bChecked;
		if (m_Checked)
		{
			renderer.sharedMaterial = m_MaterialChecked;
		}
		else
		{
			renderer.sharedMaterial = m_MaterialUnchecked;
		}
		if (OnCheckChanged != null)
			OnCheckChanged(this, m_Checked);
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
}
