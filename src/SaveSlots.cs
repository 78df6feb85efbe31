/*
 * Runs the saved-games menu for the current profile. The saves live in one XML document in prefs
 * under Profiles.PrefsKey, and most operations re-read and re-parse it instead of caching it. Slot
 * button i shows the profile node's i-th child. Pressing an empty slot opens
 * DifficultySelectionBar in create mode, and a chosen difficulty makes a new SaveGame element,
 * writes the XML back, uploads it and loads it. Loading sets the static mCurrentSaveGameID and
 * mCurrentDifficulty, then fades to another scene. Awake wires the button handlers, and Start
 * calls Initialize before subscribing to the fade and difficulty-bar events.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

#region Save Structure Notes

/// In here we have created a system for multiple save slots per player:
/// PlayerProfile
/// 		SaveGame1 (DifficultyValue)
/// 		SaveGame2 (DifficultyValue)
/// 		SaveGame3 (DifficultyValue)
///

#endregion

public class SaveSlots : MonoBehaviour
{
    #region Difficulty Enum

    /// <summary>
    /// Easy through Insane are the six real levels; Length equals their count and serves as the "no
    /// match" result of ParseDifficultyEnum and GetDifficultyForDescription.
    /// </summary>
    public enum Difficulty
    {
        Easy, Normal, Hard, Harder, Hardest, Insane, Length
    }

    #endregion

    #region Member Fields

    const string SaveGameKey = "SaveGame";
    public static SaveSlots mSelf;
    /// <summary>
    /// Overwritten whenever a save is loaded or its difficulty is chosen, so Insane only holds
    /// until then.
    /// </summary>
    public static Difficulty mCurrentDifficulty = Difficulty.Insane;
    /// <summary>
    /// Set from a SaveGame node's ID attribute in LoadSaveFromNode and mSelf_OnDifficultySelected;
    /// empty until one of those runs.
    /// </summary>
    public static string mCurrentSaveGameID = string.Empty;

    /// <summary>
    /// Button i stands for the i-th child of the profile node; LoadSaveSlots fills the captions on
    /// that basis.
    /// </summary>
    public HoldableButton[] m_SaveSlots;

    /// <summary>
    /// -1 means nothing is selected; LoadSaveSlots shows the Delete, Load and Change Difficulty
    /// buttons only when this is above -1.
    /// </summary>
    int m_SelectedSlotIndex = -1;
    /// <summary>
    /// Only written while m_ShowDifficulties is true, and cleared to -1 by every ShowDifficulty
    /// call.
    /// </summary>
    int m_SelectedDifficultyIndex = -1;
    public TextMesh m_Heading;
    public TextMesh m_Version;
    public TextMesh m_IID;
    public TypingText m_DetailsHeading;
    public TextMesh m_DetailsLeft;
    public TextMesh m_DetailsRight;
    public GameObject m_DetailsBox;
    TextMesh m_InputTextFieldCaption;
    bool m_ShowDifficulties = false;

    public Clickable3DObject m_ButtonBack;
    public Clickable3DObject m_ButtonDelete;
    public Clickable3DObject m_ButtonLoad;
    public Clickable3DObject m_ButtonChangeDifficulty;
    public LeaderBoardSignIn m_SignInDialogPrefab;
    public TextMesh m_SignInStatus;
    /// <summary>
    /// Holds the sign-in caption as authored in the scene, captured in Awake, so
    /// UpdateLeaderboardStatus can put it back after a sign-out.
    /// </summary>
    string m_NotSignInCaption = string.Empty;

    /// <summary>
    /// IgnoreInput blocks slot and Load presses until m_InputDelayDuration seconds have passed
    /// since m_InputDelayStart.
    /// </summary>
    float m_InputDelayDuration = 1f;
    float m_InputDelayStart;

    #endregion

    void Awake()
    {
        mSelf = this;

        // TickerTape survives scene loads and turns itself off when the leaderboard comes back
        // empty, so returning to this screen switches it back on and downloads the board again.
        if (TickerTape.mSelf != null && !TickerTape.mSelf.gameObject.activeSelf)
        {
            TickerTape.mSelf.gameObject.SetActive(true);
            TickerTape.mSelf.LoadLeaderBoard();
        }

        if (m_SignInDialogPrefab != null)
            Instantiate(m_SignInDialogPrefab);

        m_ButtonBack.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonBack_OnMouseUp);
        m_ButtonDelete.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonDelete_OnMouseUp);
        m_ButtonLoad.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonLoad_OnMouseUp);
        m_ButtonChangeDifficulty.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonChangeDifficulty_OnMouseUp);
        m_Version.text = AppGlobal.VersionMessage;
        // Must run after the scene text exists and before UpdateLeaderboardStatus replaces it.
        m_NotSignInCaption = m_SignInStatus.text;
    }

    void m_ButtonChangeDifficulty_OnMouseUp(object sender, int fingerID)
    {
        // Preselects the slot's stored difficulty and passes createNew false, so
        // mSelf_OnDifficultySelected changes the existing save instead of adding one.
        DifficultySelectionBar.mSelf.Show(GetDifficultyFromSelectedSlot(), false);
    }

    void mSelf_OnFadeComplete(ScreenFade.FadeState fadeState)
    {
        if (fadeState == ScreenFade.FadeState.FadeIn)
        { }
    }

    void OnDestroy()
    {
        // Clears the static reference so other code does not reach a destroyed menu.
        mSelf = null;
    }

    bool IgnoreInput
    {
        // The single | evaluates both sides, so DifficultySelectionBar.mSelf must exist even
        // inside the delay window. Example: start 0 and duration 1 block input until Time.time
        // reaches 1, and input stays blocked whenever the difficulty bar is visible.
        get { return Time.time < m_InputDelayStart + m_InputDelayDuration | DifficultySelectionBar.mSelf.gameObject.activeSelf; }
    }

    public void UpdateLeaderboardStatus()
    {
        //update sign-in status display
        int profileID = 0; string profileName = string.Empty;
        // True yields a yellow "Signed in as <name>" line; false restores the saved caption in
        // red.
        if (Profiles.GetUserIDs(out profileID, out profileName))
        {
            m_SignInStatus.text = "Signed in as " + profileName + " ";
            m_SignInStatus.renderer.material.color = Color.yellow;
        }
        else
        {
            m_SignInStatus.text = m_NotSignInCaption;
            m_SignInStatus.renderer.material.color = Color.red;
        }
    }

    void m_ButtonLoad_OnMouseUp(object sender, int fingerID)
    {
        if (IgnoreInput)
            return;

        // Load does nothing in difficulty mode. With no selection (-1),
        // GetSaveGameNodeForButtonIndex returns null and LoadSaveFromNode does nothing.
        if (m_ShowDifficulties)
        {
        }
        else
        {
            LoadSave(m_SelectedSlotIndex);
        }
    }

    void m_ButtonDelete_OnMouseUp(object sender, int fingerID)
    {
        // Presses during a screen fade are dropped.
        if (ScreenFade.mSelf.CurrentState != ScreenFade.FadeState.None)
            return;

        if (m_SelectedSlotIndex != -1)
        {
            string buttonCaption = m_SaveSlots[m_SelectedSlotIndex].m_Clickable3DObject.m_Text.text;
            XmlNode saveGame = GetSaveGameNodeForButtonIndex(m_SelectedSlotIndex);
            // The prompt receives the save's ID attribute, which DeleteSaveSlot later uses to find
            // the node, together with the button caption for display.
            ShowDeleteConfirmationPrompt(saveGame.Attributes["ID"].InnerText, buttonCaption);
        }
    }

    void m_ButtonBack_OnMouseUp(object sender, int fingerID)
    {
        if (ScreenFade.mSelf.CurrentState != ScreenFade.FadeState.None)
            return;
        // Clears the selection before the fade to the Profiles scene.
        m_SelectedSlotIndex = -1;
        ScreenFade.mSelf.StartFadeOut("Profiles", 3f);
    }

    /// <summary>
    /// Must run only once per menu instance, because each call adds another pressed handler to
    /// every slot. It hides the action buttons until a slot is chosen and leaves difficulty mode
    /// before the slots are filled.
    /// </summary>
    public void Initialize()
    {
        m_ButtonDelete.gameObject.SetActive(false);
        m_ButtonLoad.gameObject.SetActive(false);
        m_ButtonChangeDifficulty.gameObject.SetActive(false);
        for (int i = 0; i < m_SaveSlots.Length; i++)
        {
            m_SaveSlots[i].m_Clickable3DObject.OnMousePressed += new Clickable3DObject.OnMousePressed_EventHandler(SaveSlot_OnMousePressed);
        }
        m_Heading.text = Profiles.mCurrentProfile + "'s Saved Games";
        ShowDifficulty(false);
        LoadSaveSlots();
        // The delete prompt starts hidden; ShowDeleteConfirmationPrompt brings it up through its
        // own Initialize.
        DeleteSaveGameConfirmationPrompt.mSelf.gameObject.SetActive(false);
        m_IID.text = "IID# " + AppGlobal.InstallID.ToString();
    }

    void Start()
    {
        // Initialize has to run before the event subscriptions, and DifficultySelectionBar.mSelf
        // must already exist here.
        Initialize();
        UpdateLeaderboardStatus();
        ScreenFade.mSelf.OnFadeComplete += new ScreenFade.OnFadeComplete_EventHandler(mSelf_OnFadeComplete);
        DifficultySelectionBar.mSelf.OnDifficultySelected += new DifficultySelectionBar.OnDifficultySelected_EventHandler(mSelf_OnDifficultySelected);
        DifficultySelectionBar.mSelf.OnDifficultySelectionCancelled += new DifficultySelectionBar.OnDifficultySelectionCancelled_EventHandler(mSelf_OnDifficultySelectionCancelled);
    }

    void mSelf_OnDifficultySelectionCancelled(object sender)
    {
        ShowDifficulty(false);
    }

    /// <summary>
    /// Falls back to mCurrentDifficulty when no save matches the selection, for example at -1.
    /// </summary>
    Difficulty GetDifficultyFromSelectedSlot()
    {
        XmlNode saveGame = GetSaveGameNodeForButtonIndex(m_SelectedSlotIndex);
        if (saveGame != null)
            return ParseDifficultyEnum(saveGame.Attributes["Difficulty"].InnerText);
        else
            return mCurrentDifficulty;
    }

    /// <summary>
    /// createNew comes from the Show call. It is true from ShowDifficulty (empty slot) and false
    /// from the Change Difficulty button.
    /// </summary>
    void mSelf_OnDifficultySelected(object sender, Difficulty selectedDifficulty, bool createNew)
    {
        if (createNew)
        {
            CreateNewSave(selectedDifficulty);
        }
        else
        {
            XmlNode saveGame = GetSaveGameNodeForButtonIndex(m_SelectedSlotIndex);
            if (saveGame != null)
            {
                mCurrentSaveGameID = saveGame.Attributes["ID"].InnerText;
                // The stored Difficulty attribute is compared with the picked level, and player
                // info is reset only when they differ.
                mCurrentDifficulty = ParseDifficultyEnum(saveGame.Attributes["Difficulty"].InnerText);

                if (selectedDifficulty != mCurrentDifficulty)
                {
                    //reset current settings as they are now invalid
                    SharedCode.PlayerInfo.ResetToNewDifficulty(selectedDifficulty);
                }
            }
        }
        // Closes difficulty mode and redraws the slots whichever branch ran.
        ShowDifficulty(false);
        LoadSaveSlots();
    }

    void SaveSlot_OnMousePressed(object sender, int fingerID)
    {
        if (IgnoreInput)
            return;

        // Every other slot is switched off, and the pressed slot's index goes to the difficulty or
        // save selection depending on the mode.
        for (int i = 0; i < m_SaveSlots.Length; i++)
        {
            if (!m_SaveSlots[i].m_Clickable3DObject.Equals(sender))
            {
                m_SaveSlots[i].SetState(false);
            }
            else
            {
                if (m_ShowDifficulties)
                {
                    m_SelectedDifficultyIndex = i;
                }
                else
                {
                    m_SelectedSlotIndex = i;
                }
            }
        }
        string buttonCaption = (sender as Clickable3DObject).GetComponentInChildren<TextMesh>().text;
        if (m_ShowDifficulties)
        {
        }
        else
        {
            // Relies on the exact "Empty Slot" caption that LoadSaveSlots writes, so the two
            // strings must change together.
            if (buttonCaption == "Empty Slot")
            {
                m_ButtonDelete.gameObject.SetActive(false);
                m_ButtonLoad.gameObject.SetActive(false);
                m_ButtonChangeDifficulty.gameObject.SetActive(false);
                ShowDifficulty(true);
            }
            else
            {
                // Redrawing with the new m_SelectedSlotIndex shows the details panel and the
                // action buttons.
                LoadSaveSlots();
            }
        }
    }

    /// <summary>
    /// Returns the larger of the root NextIdentity and any profile-level NextIdentity. Example:
    /// root 5 and one profile with 8 give 8. With no stored XML the default document yields 1.
    /// </summary>
    int NextGlobalIdentity
    {
        get
        {
            XmlDocument xmlDoc = new XmlDocument();
            string xmlData = SharedCode.Prefs_ReadXml(Profiles.PrefsKey, "<Profiles NextIdentity=\"1\" />");
            xmlDoc.LoadXml(xmlData);
            int nextIdentity = SharedCode.GetAttributeValue_Int(xmlDoc.DocumentElement, "NextIdentity");
            if (xmlDoc.DocumentElement.ChildNodes.Count > 0)
            {
                foreach (XmlNode profile in xmlDoc.DocumentElement.ChildNodes)
                {
                    if (SharedCode.GetAttributeValue_Int(profile, "NextIdentity") > nextIdentity)
                        nextIdentity = SharedCode.GetAttributeValue_Int(profile, "NextIdentity");
                }
            }
            return nextIdentity;
        }
    }

    /// <summary>
    /// Adds a SaveGame element to the current profile, persists and uploads the document, selects
    /// the new slot and loads it. Nothing is appended when the profile node is missing.
    /// </summary>
    private void CreateNewSave(Difficulty difficulty)
    {
        XmlDocument xmlDoc = new XmlDocument();
        string xmlData = SharedCode.Prefs_ReadXml(Profiles.PrefsKey, "<Profiles NextIdentity=\"1\" />");
        xmlDoc.LoadXml(xmlData);
        int newSaveID = -1;
        XmlNode newSaveGameNode = null;

        XmlNode profile = Profiles.GetNodeForProfile(ref xmlDoc, Profiles.mCurrentProfile);
        if (profile != null)
        {
            newSaveID = NextGlobalIdentity;

            // The caption number starts at the profile's CaptionIdentity (0 becomes 1) and is then
            // pushed past every existing CaptionID. Example: CaptionIdentity 2 with children at 1
            // and 3 gives 4, and CaptionIdentity is then stored as 5.
            int saveCaptionID = SharedCode.GetAttributeValue_Int(profile, "CaptionIdentity");
            if (saveCaptionID == 0)
                saveCaptionID = 1;	//attribute was not found so we'll use the first number

            for (int i = 0; i < profile.ChildNodes.Count; i++)
            {
                if (SharedCode.GetAttributeValue_Int(profile.ChildNodes[i], "CaptionID") >= saveCaptionID)
                    saveCaptionID = SharedCode.GetAttributeValue_Int(profile.ChildNodes[i], "CaptionID") + 1;
            }

            newSaveGameNode = xmlDoc.CreateElement(SaveGameKey);

            newSaveGameNode.Attributes.Append(xmlDoc.CreateAttribute("ID"));
            newSaveGameNode.Attributes["ID"].InnerText = newSaveID.ToString();

            newSaveGameNode.Attributes.Append(xmlDoc.CreateAttribute("Difficulty"));
            newSaveGameNode.Attributes["Difficulty"].InnerText = difficulty.ToString();

            newSaveGameNode.Attributes.Append(xmlDoc.CreateAttribute("CaptionID"));
            newSaveGameNode.Attributes["CaptionID"].InnerText = saveCaptionID.ToString();

            profile.AppendChild(newSaveGameNode);

            saveCaptionID++;
            // The root NextIdentity is written as one more than the ID just used, so the next
            // NextGlobalIdentity read returns a fresh value.
            newSaveID++;

            SharedCode.SetAttributeValue(profile, "CaptionIdentity", saveCaptionID.ToString(), SharedCode.SetAttributeCondition.None);
            SharedCode.SetAttributeValue(xmlDoc.DocumentElement, "NextIdentity", newSaveID.ToString(), SharedCode.SetAttributeCondition.None);
        }

        // Written back to prefs before the upload, so the local copy is current even when
        // WebInterface.mSelf is null.
        SharedCode.Prefs_WriteString(Profiles.PrefsKey, xmlDoc.OuterXml);

        if (WebInterface.mSelf != null)
            WebInterface.mSelf.StartUploadSaveData(xmlDoc.OuterXml);

        LoadSaveSlots();
        // The new node was appended last, so the last child index selects it. This needs the
        // profile node to exist.
        m_SelectedSlotIndex = (profile.ChildNodes.Count - 1);
        for (int i = 0; i < m_SaveSlots.Length; i++)
        {
            m_SaveSlots[i].SetState(m_SelectedSlotIndex == i);
        }

        // The node from this document is passed directly instead of being looked up again by
        // index.
        LoadSaveFromNode(newSaveGameNode);
    }

    /// <summary>
    /// Both showing and hiding clear the difficulty selection. Showing opens the bar at Easy with
    /// createNew true.
    /// </summary>
    void ShowDifficulty(bool show)
    {
        m_SelectedDifficultyIndex = -1;
        if (show)
        {
            DifficultySelectionBar.mSelf.Show(Difficulty.Easy, true);
        }

        m_ShowDifficulties = show;
    }

    void SetDifficultyDescription(Difficulty difficulty)
    {
        string text = string.Empty;
        // Only Easy, Normal and Hard have text. Other levels get an empty body under the heading
        // "Undefined".
        switch (difficulty)
        {
            case SaveSlots.Difficulty.Easy:
                text =
@"- Ideal for casual gamers
- Enemies have low health and
  do the least damage
- Player is given 4 extra lives
  to complete each mission.
- Experience and gold is gained at
  a slow rate
- One third of a missions' stars must be
  earned to unlock the next mission.";
                break;
            case SaveSlots.Difficulty.Normal:
                text =
@"- Much harder than " + GetDescriptionForDifficulty(Difficulty.Easy) + @"
- Enemies have more health than
  Easy and do more damage
- Player is given 2 extra lives
  to complete each mission.
- Experience and gold is gained at
  a higher rate than on " + GetDescriptionForDifficulty(Difficulty.Easy) + @"
- Half of a missions' stars must be
  earned to unlock the next mission.";
                break;
            case SaveSlots.Difficulty.Hard:
                text =
@"- Ideal for players who want a truely
  challenging experience
- Enemies move faster, have more health
  and do more damage than on " + GetDescriptionForDifficulty(Difficulty.Normal) + @"
- Player must complete each mission with
  a single life
- Experience and gold is gained at
  a higher rate than on " + GetDescriptionForDifficulty(Difficulty.Normal) + @"
- All stars must be earned to unlock
  the next mission.";
                break;
        }

        m_DetailsHeading.SetText(GetDescriptionForDifficulty(difficulty), true);
        m_DetailsLeft.text = text;
        m_DetailsLeft.gameObject.SetActive(true);
    }

    /// <summary>
    /// Removes the save whose ID matches in the current profile. The document is written back even
    /// when no node matched, and the "SG_"+ID add-in slot is released in both cases.
    /// </summary>
    public void DeleteSaveSlot(string ID)
    {
        XmlDocument xmlDoc = new XmlDocument();
        string xmlData = SharedCode.Prefs_ReadXml(Profiles.PrefsKey, Profiles.mEmptyProfileXML);
        xmlDoc.LoadXml(xmlData);

        XmlNode saveGame = GetSaveGameNodeForID(ref xmlDoc, ID);
        if (saveGame != null)
            saveGame.ParentNode.RemoveChild(saveGame);

        SharedCode.Prefs_WriteString(Profiles.PrefsKey, xmlDoc.OuterXml);
        SharedCode.AddIns.Release_SaveSlotUsed("SG_" + ID);

        // Clears the selection so the redraw shows the "tap a slot" prompt.
        m_SelectedSlotIndex = -1;
        LoadSaveSlots();
    }

    public void LoadSaveSlots()
    {
        // Shows the heading, details box and back button again, since ShowDeleteConfirmationPrompt
        // hides them.
        m_Heading.gameObject.SetActive(true);
        m_DetailsBox.SetActive(true);
        m_ButtonBack.gameObject.SetActive(true);
        XmlDocument xmlDoc = new XmlDocument();
        string xmlData = SharedCode.Prefs_ReadXml(Profiles.PrefsKey, Profiles.mEmptyProfileXML);
        xmlDoc.LoadXml(xmlData);

        XmlNode profile = Profiles.GetNodeForProfile(ref xmlDoc, Profiles.mCurrentProfile);
        for (int i = 0; i < m_SaveSlots.Length; i++)
        {
            m_SaveSlots[i].gameObject.SetActive(true);
            // A slot counts as used only when the child at the same position is a SaveGame
            // element.
            if (profile != null && profile.ChildNodes.Count > i && profile.ChildNodes[i].Name == SaveGameKey)
            {
                int captionID = SharedCode.GetAttributeValue_Int(profile.ChildNodes[i], "CaptionID");
                // When CaptionID is zero or less, the caption is built from ID+1. Example: ID 4 is
                // shown as "Save 5".
                if (captionID <= 0)
                    captionID = SharedCode.GetAttributeValue_Int(profile.ChildNodes[i], "ID") + 1;
                m_SaveSlots[i].m_Clickable3DObject.m_Text.text = "Save " + captionID;
            }
            else
            {
                m_SaveSlots[i].m_Clickable3DObject.m_Text.text = "Empty Slot";
            }
            m_SaveSlots[i].SetState(m_SelectedSlotIndex == i);
            if (m_SelectedSlotIndex == i)
            {
                // After a delete the selection can point past the last child. Example: index 2
                // with two children left is lowered to 1 before the details are read.
                while (m_SelectedSlotIndex > profile.ChildNodes.Count - 1)
                    m_SelectedSlotIndex--;

                GetSaveGameDetails(profile.ChildNodes[m_SelectedSlotIndex]);
            }
        }
        m_ButtonDelete.gameObject.SetActive(m_SelectedSlotIndex > -1);
        m_ButtonLoad.gameObject.SetActive(m_SelectedSlotIndex > -1);
        m_ButtonChangeDifficulty.gameObject.SetActive(m_SelectedSlotIndex > -1);

        if (m_SelectedSlotIndex == -1)
        {
            m_DetailsHeading.SetText("Tap a slot to create or load\na save");
            m_DetailsLeft.gameObject.SetActive(false);
            m_DetailsRight.gameObject.SetActive(false);
        }
        else
        {
            m_DetailsHeading.SetText(m_SaveSlots[m_SelectedSlotIndex].m_Clickable3DObject.m_Text.text, true);
            m_DetailsLeft.gameObject.SetActive(true);
            m_DetailsRight.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Builds two parallel columns, labels in txt and values in val, one line per entry, so both
    /// must gain lines in the same order. Missing PlayerInfo entries show as zero.
    /// </summary>
    void GetSaveGameDetails(XmlNode saveGameNode)
    {
        string txt = "Difficulty Level:";
        // The level is shown as its enum position plus one: Easy is 1, and an unknown name
        // (Length) is 7.
        string val = ((int)ParseDifficultyEnum(saveGameNode.Attributes["Difficulty"].InnerText) + 1).ToString();

        txt += "\nCurrent Rank:";
        if (saveGameNode.SelectSingleNode("PlayerInfo/m_Level") != null)
        {
            val += "\n" + int.Parse(saveGameNode.SelectSingleNode("PlayerInfo/m_Level").InnerText).ToString("n0");
        }
        else
        {
            val += "\n" + "0";
        }

        txt += "\nCurrent Experience:";
        if (saveGameNode.SelectSingleNode("PlayerInfo/m_ExperienceTotalCurrent") != null)
        {
            val += "\n" + int.Parse(saveGameNode.SelectSingleNode("PlayerInfo/m_ExperienceTotalCurrent").InnerText).ToString("n0");
        }
        else
        {
            val += "\n" + "0";
        }

        txt += "\nCurrent Gold:";
        if (saveGameNode.SelectSingleNode("PlayerInfo/m_Gold") != null)
        {
            // The "c0" format uses the current culture's currency symbol; the missing-value
            // fallback always uses "$0".
            val += "\n" + int.Parse(saveGameNode.SelectSingleNode("PlayerInfo/m_Gold").InnerText).ToString("c0");
        }
        else
        {
            val += "\n" + "$0";
        }

        txt += "\nTotal Kills:";
        if (saveGameNode.SelectSingleNode("PlayerInfo/m_TotalKills") != null)
        {
            val += "\n" + int.Parse(saveGameNode.SelectSingleNode("PlayerInfo/m_TotalKills").InnerText).ToString("n0");
        }
        else
        {
            val += "\n" + "0";
        }

        txt += "\nTotal Deaths:";
        if (saveGameNode.SelectSingleNode("PlayerInfo/m_TotalDeaths") != null)
        {
            val += "\n" + int.Parse(saveGameNode.SelectSingleNode("PlayerInfo/m_TotalDeaths").InnerText).ToString("n0");
        }
        else
        {
            val += "\n" + "0";
        }

        txt += "\nTotal Stars:";
        val += "\n" + SharedCode.SceneInfo.GetTotalStarCount(saveGameNode.Attributes["ID"].InnerText);

        txt += "\nHighest Mission Competed:";

        // The stored mission index is zero-based, so 0 is shown as "Mission 1", and -1 means none
        // has been completed.
        if (saveGameNode.SelectSingleNode("PlayerInfo/m_HighestMissionCompleted") != null && SharedCode.ParseInt(saveGameNode.SelectSingleNode("PlayerInfo/m_HighestMissionCompleted").InnerText) > -1)
        {
            val += "\nMission " + (int.Parse(saveGameNode.SelectSingleNode("PlayerInfo/m_HighestMissionCompleted").InnerText) + 1).ToString("n0");
        }
        else
        {
            val += "\nNone";
        }

        txt += "\nTotal Mission Completions:";
        if (saveGameNode.SelectSingleNode("PlayerInfo/m_TotalMissionsCompleted") != null)
        {
            val += "\n" + int.Parse(saveGameNode.SelectSingleNode("PlayerInfo/m_TotalMissionsCompleted").InnerText).ToString("n0");
        }
        else
        {
            val += "\n" + "0";
        }

        txt += "\nTotal Time Played:";

        if (saveGameNode.SelectSingleNode("PlayerInfo/m_TotalPlaytime") != null)
        {
            float timePlayed = 0;
            // Playtime is in seconds and split into HH:MM:SS. Example: 3725.4 gives 1 hour and
            // 125.4 left, then 2 minutes and 5.4 left, shown as "01:02:05".
            float.TryParse(saveGameNode.SelectSingleNode("PlayerInfo/m_TotalPlaytime").InnerText, out timePlayed);
            int hours = 0; int minutes = 0;
            string text = string.Empty;

            if (timePlayed >= 3600)
            {
                hours = (int)(timePlayed / 3600);
                timePlayed -= (3600 * hours);
                // Values under 10 get a leading zero so each field has two digits.
                text += (hours > 9 ? hours.ToString() : "0" + hours) + ":";
            }
            else
            {
                text += "00:";
            }

            if (timePlayed >= 60)
            {
                minutes = (int)(timePlayed / 60);
                timePlayed -= (60 * minutes);
                text += (minutes > 9 ? minutes.ToString() : "0" + minutes) + ":";
            }
            else
            {
                text += "00:";
            }

            // "n0" rounds the leftover seconds instead of cutting off the fraction.
            text += timePlayed > 9 ? timePlayed.ToString("n0") : "0" + timePlayed.ToString("n0");
            val += "\n" + text;
        }
        else
        {
            val += "\n" + "00:00:00";
        }

        m_DetailsLeft.text = txt;
        m_DetailsRight.text = val;
    }

    /// <summary>
    /// Labels the first Length slots with difficulty captions and hides the others. Only the first
    /// three levels have real captions; the rest read "Undefined".
    /// </summary>
    void LoadDifficultyButtons()
    {
        for (int i = 0; i < m_SaveSlots.Length; i++)
        {
            if (i < (int)Difficulty.Length)
            {
                m_SaveSlots[i].m_Clickable3DObject.m_Text.text = GetDescriptionForDifficulty((Difficulty)i);
            }
            else
            {
                m_SaveSlots[i].gameObject.SetActive(false);
            }
        }
    }

    // Parses a string representation of the Difficulty Enum, to the actual Difficulty Enum value
    Difficulty ParseDifficultyEnum(string difficulty)
    {
        for (int i = 0; i < (int)Difficulty.Length; i++)
        {
            // Exact, case-sensitive comparison with the enum names, as written by CreateNewSave.
            // Example: "easy" does not match.
            if (((Difficulty)i).ToString() == difficulty)
            {
                return (Difficulty)i;
            }
        }
        // Returned for any unknown string, including empty.
        return Difficulty.Length;
    }

    // Returns a caption based on a given difficulty enum
    public static string GetDescriptionForDifficulty(Difficulty difficulty)
    {
        // Inverse of GetDifficultyForDescription. Levels past Hard have no caption.
        switch (difficulty)
        {
            case Difficulty.Easy:
                return "Casual";
            case Difficulty.Normal:
                return "Challenging";
            case Difficulty.Hard:
                return "Impossible";
            default:
                return "Undefined";
        }
    }

    // Returns the Difficulty Level based on a given caption
    public static Difficulty GetDifficultyForDescription(string description)
    {
        switch (description)
        {
            case "Casual":
                return Difficulty.Easy;
            case "Challenging":
                return Difficulty.Normal;
            case "Impossible":
                return Difficulty.Hard;
            default:
                // An unknown caption maps to Length, mirroring ParseDifficultyEnum.
                return Difficulty.Length;
        }
    }

    void LoadSave(int itemIndex)
    {
        XmlDocument xmlDoc = new XmlDocument();
        string xmlData = SharedCode.Prefs_ReadXml(Profiles.PrefsKey, Profiles.mEmptyProfileXML);
        xmlDoc.LoadXml(xmlData);

        XmlNode profile = Profiles.GetNodeForProfile(ref xmlDoc, Profiles.mCurrentProfile);
        // The node is resolved by slot position among SaveGame elements, using a fresh read of
        // prefs.
        XmlNode saveGame = GetSaveGameNodeForButtonIndex(itemIndex);
        LoadSaveFromNode(saveGame);
    }

    void LoadSaveFromNode(XmlNode gameToLoad)
    {
        if (gameToLoad != null)
        {
            // The static ID and difficulty are set before the fade starts, so the next scene sees
            // the chosen save. A null node leaves them unchanged and starts no fade.
            mCurrentSaveGameID = gameToLoad.Attributes["ID"].InnerText;
            mCurrentDifficulty = ParseDifficultyEnum(gameToLoad.Attributes["Difficulty"].InnerText);

            if (SharedCode.PlayerInfo.GetTutorialComplete())
                ScreenFade.mSelf.StartFadeOut("MissionMap", 3f);
            else
                ScreenFade.mSelf.StartFadeOut("TutorialMission", 3f);
        }
    }

    /// <summary>
    /// itemIndex is zero-based and counts SaveGame elements only. Example: for children [SaveGame,
    /// other, SaveGame], index 1 returns the third child. This matches LoadSaveSlots' positions
    /// only when every child is a SaveGame.
    /// </summary>
    XmlNode GetSaveGameNodeForButtonIndex(int itemIndex)
    {
        XmlDocument xmlDoc = new XmlDocument();
        string xmlData = SharedCode.Prefs_ReadXml(Profiles.PrefsKey, Profiles.mEmptyProfileXML);
        xmlDoc.LoadXml(xmlData);

        XmlNode profile = Profiles.GetNodeForProfile(ref xmlDoc, Profiles.mCurrentProfile);

        int saveIndex = 0;
        for (int i = 0; i < profile.ChildNodes.Count; i++)
        {
            if (profile != null && profile.ChildNodes.Count > i && profile.ChildNodes[i].Name == SaveGameKey)
            {
                saveIndex++;
                if (saveIndex == itemIndex + 1)
                    return profile.ChildNodes[i];
            }
        }
        return null;
    }

    public static XmlNode GetSaveGameNodeForID(ref XmlDocument doc, string ID)
    {
        XmlNode profile = Profiles.GetNodeForProfile(ref doc, Profiles.mCurrentProfile);
        // Matches the ID attribute inside the current profile through XPath; returns null when no
        // save has that ID.
        return profile.SelectSingleNode("SaveGame" + "[@ID='" + ID + "']");
    }

    /// <summary>
    /// Gathers the ID attribute of each SaveGame child of the named profile, skipping other
    /// elements.
    /// </summary>
    public static string[] GetAllSaveGameIDsForProfile(ref XmlDocument doc, string profileName)
    {
        XmlNode profile = Profiles.GetNodeForProfile(ref doc, profileName);
        List<string> saveGames = new List<string>();
        foreach (XmlNode saveGame in profile.ChildNodes)
        {
            if (saveGame.Name == SaveGameKey)
                saveGames.Add(SharedCode.GetAttributeValue(saveGame, "ID"));
        }
        return saveGames.ToArray();
    }

    public void ShowDeleteConfirmationPrompt(string ID, string caption)
    {
        // Hides the whole slot screen while the prompt is open; LoadSaveSlots shows it again.
        for (int i = 0; i < m_SaveSlots.Length; i++)
        {
            m_SaveSlots[i].gameObject.SetActive(false);
        }

        m_Heading.gameObject.SetActive(false);
        m_DetailsBox.SetActive(false);
        m_ButtonBack.gameObject.SetActive(false);

        DeleteSaveGameConfirmationPrompt.mSelf.Initialize(ID, caption);
    }

    void Update()
    {
    }
}
