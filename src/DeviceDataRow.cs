/*
 * One row in a device list. It shows a device's model and last-updated time, and asks for
 * confirmation before restoring that device's save data. Show fills in the row. It disables
 * restoring for the current install or for a device with no data. The confirmation prompt receives
 * m_MemberDeviceID.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

public class DeviceDataRow : MonoBehaviour
{
	public Clickable3DObject m_Button_Restore;
	public TextMesh m_DeviceModel;
	public TextMesh m_LastUpdated;
	
	private int m_MemberDeviceID;
	
	private int m_InstallID;
	
	private string m_DeviceID;
	private bool m_HasData;
	
	void Awake()
	{
		m_Button_Restore.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_Restore_OnMouseUp);
	}

	void m_Button_Restore_OnMouseUp(object sender, int fingerID)
	{
		ConfirmationPrompt.mSelf.Show("Are you sure you want to download the most recent\nsave data from \"" + m_DeviceModel.text + "\"\nThis process will overwrite all data on the\ncurrent device and cannot be undone!", m_MemberDeviceID);
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	
	}
	
	public void Show(int memberDeviceID, string model, string updated, string deviceID, bool hasData, int installID)
	{
		bool invalidated = false;
		gameObject.SetActive(true);
		m_MemberDeviceID = memberDeviceID;
		m_DeviceID = deviceID;
		m_InstallID = installID;
		m_DeviceModel.text = model;
		m_HasData = hasData;
		DateTime d;
		// Parses with the current culture. Text that cannot be parsed leaves the field blank;
		// otherwise it is shown in 12-hour form with an AM/PM marker.
		if(DateTime.TryParse(updated,out d))
		{
			m_LastUpdated.text = d.ToString("MM/dd/yy hh:mm tt");
		}
		else
		{
			m_LastUpdated.text = string.Empty;
		}
		// A row whose install ID matches this install cannot restore onto itself. This check comes
		// before the no-data check, so its label wins.
		invalidated = m_InstallID == AppGlobal.InstallID;
		if(invalidated)
		{
			m_Button_Restore.enabled = false;
			m_DeviceModel.text = "Current Device (cannot restore to self)";
		}
		else if(!m_HasData)
		{
			m_Button_Restore.enabled = false;
			m_DeviceModel.text = model+ " (No Data Exists)";
			m_LastUpdated.text = string.Empty;
		}
		
	}
}
