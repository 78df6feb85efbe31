using UnityEngine;

public class SavingMessage : MonoBehaviour
{
    public static SavingMessage mSelf;

    private MeshFadeRecursive m_MeshFadeRecursive;

    public TextMesh m_Caption;

    private bool m_MissionComplete;

    private float m_WaitStarted;
    private float m_WaitDuration = .25f;                    // we wait on the screen for a quarter of a second

    void Awake()
    {
        mSelf = this;

        m_MeshFadeRecursive = GetComponent<MeshFadeRecursive>();
        m_MeshFadeRecursive.OnFadeComplete += m_MeshFadeRecursive_OnFadeComplete;
    }

    void m_MeshFadeRecursive_OnFadeComplete(MeshFadeRecursive.FadeState fadeState)
    {
        switch (fadeState)
        {
            case MeshFadeRecursive.FadeState.FadeIn:
                // start a timer
                m_WaitStarted = Time.time;
                // The save happens only once the notice is fully faded in.
                LevelManager.mPlayerInfo.Save(m_MissionComplete);
                break;

            case MeshFadeRecursive.FadeState.FadeOut:
                // yea, we're done
                Hide();
                break;
        }
    }

    void Start()
    {
        // The static mSelf is already set in Awake, so Show can still reach this hidden object.
        Hide();
    }

    void Update()
    {
        // A zero m_WaitStarted means no timer is running. It is cleared below, so this branch runs
        // once per show.
        if (
            m_WaitStarted > 0 && 
            m_WaitStarted + m_WaitDuration < Time.time)
        {
            m_WaitStarted = 0;
            // yea, we're done waiting

            // check if we need to upload leaderboard stats
            if (SharedCode.LeaderBoardStats.WaitingToUpload)
            {
                m_Caption.text = "Uploading Stats...";
                WebInterface.mSelf.StartUploadLeaderboardScores();

                // leave the save message after a maximum wait
                Invoke("BeginFadeOut", 5);
            }
            else
            {
                BeginFadeOut();
            }
        }
    }

    public void BeginFadeOut()
    {
        // This cancels the pending five-second fallback when BeginFadeOut is called earlier, so
        // the fade-out is not started twice.
        CancelInvoke();
        // and begin the fade out process!
        if (m_MeshFadeRecursive.CurrentState != MeshFadeRecursive.FadeState.FadeOut)
            m_MeshFadeRecursive.StartFadeOut(2);
    }

    public void Show(bool missionComplete)
    {
        // don't save if this is the tutorial level, you know
        if (LevelManager.mSelf != null && LevelManager.mSelf.m_IsTutorialLevel)
            return;

        m_Caption.text = "Saving Profile...";

        // Clear any leftover timer so Update does not end the wait before the new fade-in
        // completes.
        m_WaitStarted = 0;
        m_MissionComplete = missionComplete;

        gameObject.SetActive(true);
        m_MeshFadeRecursive.StartFadeIn(2);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
