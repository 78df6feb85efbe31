/*
 * Has empty Start and Update hooks, so it adds no runtime behaviour.
 */
using UnityEngine;

public class ScreenCredits : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
