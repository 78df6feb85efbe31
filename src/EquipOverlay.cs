/*
 * Resets the equip screen. Initialize re-initializes every weapon-mod window in the static
 * two-dimensional grid and the equip store window.
 */
using UnityEngine;

public class EquipOverlay : MonoBehaviour
{
    public static EquipOverlay mSelf;

    public StoreWindow m_Equip;
	// Use this for initialization
	void Start () {
        mSelf = this;
	}

    public void Initialize()
    {
        for (int i = 0; i < WeaponModWindow.mWeaponModWindows.GetLength(0); i++)
            for (int j = 0; j < WeaponModWindow.mWeaponModWindows.GetLength(1); j++)
                WeaponModWindow.mWeaponModWindows[i, j].Initialize();
        m_Equip.Initialize();


        // Ticks only the checkbox whose weapon set matches the player's current one and unticks
        // all the others.
        for (int i = 0; i < CheckBox.mCheckBoxs.Length; i++)
            CheckBox.mCheckBoxs[i].SetChecked(LevelManager.mPlayerInfo.m_CurrentWeaponSet == CheckBox.mCheckBoxs[i].m_WeaponSet);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
