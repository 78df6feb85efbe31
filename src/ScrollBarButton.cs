using UnityEngine;

public class ScrollBarButton : MonoBehaviour {
    [HideInInspector]
    public Transform m_Transform;

    private void Awake() {
        // Awake fills this cache before any Start runs, so callers can read it.
        this.m_Transform = this.transform;
    }
}
