/*
 * Deactivates the target at start and reactivates it after timeToUnhide seconds; without a target
 * nothing happens.
 */
using UnityEngine;

public class UnhideAfterTime : MonoBehaviour
{
    public float timeToUnhide = 5f;
    public GameObject targetObject;

    void Start()
    {
        if (targetObject != null)
        {
            targetObject.SetActive(false);
            Invoke(nameof(Unhide), timeToUnhide);
        }
    }

    void Unhide()
    {
        targetObject.SetActive(true);
    }
}
