/*
 * Turns objectToActivate on when this component is disabled or, if activateOnDestroy is set, only
 * when it is destroyed.
 */
using UnityEngine;

public class ActivateObjectOnDeactivate : MonoBehaviour
{
    [SerializeField] private GameObject objectToActivate;
    [SerializeField] private bool activateOnDestroy;

    private void OnDisable()
    {
        if (!activateOnDestroy)
        {
            objectToActivate.SetActive(true);
        }
    }

    private void OnDestroy()
    {
        if (activateOnDestroy)
        {
            objectToActivate.SetActive(true);
        }
    }
}
