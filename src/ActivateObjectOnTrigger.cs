/*
 * Shows objectToActivate while a collider with the onCollisionOtherTag tag is inside this trigger,
 * and hides it when that collider leaves.
 */
using Unity.VisualScripting;
using UnityEngine;

public class ActivateObjectOnTrigger : MonoBehaviour
{
    [SerializeField] private GameObject objectToActivate;

    [SerializeField] private string onCollisionOtherTag = "Player";

    private void OnTriggerEnter(Collider other)
    {
        // IsDestroyed comes from the Unity.VisualScripting import; with the null check, it skips a
        // target that is gone.
        if (objectToActivate && !objectToActivate.IsDestroyed() && other.CompareTag(onCollisionOtherTag))
        {
            objectToActivate.SetActive(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (objectToActivate && !objectToActivate.IsDestroyed() && other.CompareTag(onCollisionOtherTag))
        {
            objectToActivate.SetActive(false);
        }
    }
}
