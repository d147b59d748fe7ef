/*
 * Base class for triggers that call TriggerAction or UntriggerAction on the IInteractionListener
 * component of every listed object; each listed object is expected to carry one.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Interactable : MonoBehaviour
{
    [SerializeField] private List<GameObject> listenerObjects;

    public virtual void OnInteraction()
    {
        foreach (GameObject listener in listenerObjects)
        {
            listener.GetComponent<IInteractionListener>().TriggerAction();
        }
    }

    public virtual void OnInteractionExit()
    {
        foreach (GameObject listener in listenerObjects)
        {
            listener.GetComponent<IInteractionListener>().UntriggerAction();
        }
    }
}
