/*
 * Once the 3D screen bounds have been computed, moves this object to their top edge and
 * initializes the pause button. The static flag, which is cleared in Awake and OnDestroy, keeps
 * this to a single run.
 */
using UnityEngine;

public class HUDUnderlayTopBorder : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    public static bool mPositionSet = false;

    void Awake()
    {
        mPositionSet = false;
    }

    void OnDestroy()
    {
        mPositionSet = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!mPositionSet && !CameraHelper.mScreenBounds3D.Empty)
        {
            Vector3 pos = transform.position;
            pos.y = CameraHelper.mScreenBounds3D.m_Top;
            transform.position = pos;
            mPositionSet = true;
            PauseButton.mSelf.Initialize();
        }
    }
}
