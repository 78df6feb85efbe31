using UnityEngine;

public class AdvanceDifficultyMessage : MonoBehaviour {

	/// <summary>
	/// Static reference to the instance, assigned in Awake so other code can reach it without a
	/// lookup.
	/// </summary>
	public static AdvanceDifficultyMessage mSelf = null;
	public TypingText m_Caption = null;
	public Clickable3DObject m_Burron_Back = null;
	public Clickable3DObject m_Burron_Advance = null;

	/// <summary>
	/// Every Clickable3DObject under this object, gathered in Awake so ExitScene can disable them
	/// all during the scene fade and block repeated clicks.
	/// </summary>
	private Clickable3DObject[] m_Clickable3DObjects = null;
	private MeshFadeRecursive m_MeshFadeRecursive = null;

	private void Awake(){
		
		mSelf = this;
		
		m_Burron_Back.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler (m_Burron_Back_OnMouseUp);
		m_Burron_Advance.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler (m_Burron_Advance_OnMouseUp);

		m_Clickable3DObjects = GetComponentsInChildren<Clickable3DObject>();
		m_MeshFadeRecursive = GetComponent<MeshFadeRecursive>();
		m_MeshFadeRecursive.OnFadeComplete += new MeshFadeRecursive.OnFadeComplete_EventHandler(m_MeshFadeRecursive_OnFadeComplete);
		
	}

	private void m_Burron_Advance_OnMouseUp (object sender, int fingerID)
	{
		// Clicks are ignored while the difficulty selection bar is open, so the two buttons can't
		// act over it.
		if(DifficultySelectionBar.mSelf.gameObject.active){
			return;
		}

		// Offers one level above the current difficulty, capped at Insane; on Insane 0 is added
		// and the cap stays at Insane.
		SaveSlots.Difficulty newMaxDifficulty = SaveSlots.mCurrentDifficulty + ( SaveSlots.mCurrentDifficulty < SaveSlots.Difficulty.Insane ? 1 : 0 );
		DifficultySelectionBar.SetMaxDifficulty(newMaxDifficulty);
		DifficultySelectionBar.mSelf.Show(newMaxDifficulty, false);
	}

	private void m_MeshFadeRecursive_OnFadeComplete (MeshFadeRecursive.FadeState fadeState)
	{
		switch (fadeState){
		case MeshFadeRecursive.FadeState.FadeIn:
			// The caption is filled only once the fade-in finishes, so the text isn't set while
			// the mesh is still fading.
			m_Caption.SetText(GetCaption());
			break;
		
		case MeshFadeRecursive.FadeState.FadeOut:
			Hide();
			break;
			
		}
	}
	
	private void m_Burron_Back_OnMouseUp(object sender, int fingerID)
	{
		if(DifficultySelectionBar.mSelf.gameObject.active){
			return;
		}

		ExitScene();
	}
	
	private void ExitScene(){
		ScreenFade.mSelf.StartFadeOut("MissionMap", 3f);
		
		// Disabling the buttons keeps them from firing again during the 3-second fade out to
		// MissionMap.
		for(int i=0;i<m_Clickable3DObjects.Length; i++){
			m_Clickable3DObjects[i].enabled = false;
		}
	}
	
	// Use this for initialization
	void Start () {
		m_Caption.SetText(string.Empty);
		// The message starts hidden until Show is called.
		Hide();
		DifficultySelectionBar.mSelf.OnDifficultySelected += new DifficultySelectionBar.OnDifficultySelected_EventHandler (mSelf_OnDifficultySelected);
	}

	private void mSelf_OnDifficultySelected(object sender, SaveSlots.Difficulty selectedDifficulty, bool createNew)
	{
		// Resets the player to the chosen difficulty before leaving the scene.
		SharedCode.PlayerInfo.ResetToNewDifficulty(selectedDifficulty);
		ExitScene();
	}

	// Update is called once per frame
	void Update () {
	
	}

	private string GetCaption(){
		// The difficulty is shown 1-based, so enum value 0 reads as "1".
		return "You completed the game on difficulty level \"" +((int)SaveSlots.mCurrentDifficulty+1).ToString() + "\"\n" +
			"You may now continue the current save on a different difficulty\nand keep your current stats, inventory and gold.\n"+
				"Your stars and completed missions will all be reset.";
	}

	public void Show(){
		gameObject.SetActive(true);
		// Activating comes first so the 2-second fade-in runs on a visible object.
		m_MeshFadeRecursive.StartFadeIn(2f);
	}

	public void Hide(){
		gameObject.SetActive(false);
	}
}
