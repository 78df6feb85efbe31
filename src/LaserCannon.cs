/*
 * Works as a sprite-destroying beam: Fire switches the object on, OnTriggerStay then detonates any
 * touching SpriteBase every physics step, and Kill switches it off and unparents it.
 */
using UnityEngine;

public class LaserCannon : MonoBehaviour
{
    [HideInInspector]
    public Transform m_Transform;
    [HideInInspector]
    public WeaponMount.WeaponMountType m_WeaponMountType;

    public LaserCannon()
    {
        
    }

    void Awake()
    {
        // Cached for Kill, which unparents through this field.
        m_Transform = this.transform;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerStay(Collider other)
    {
        var spriteBase = other.transform.GetComponent<SpriteBase>();
        if (spriteBase != null)
        {
            spriteBase.Detonate();
        }
    }

    public void Fire(float duration)
    {
        this.gameObject.SetActive(true);
    }

    public void Kill()
    {
        this.gameObject.SetActive(false);
        m_Transform.parent = null;
    }
}
