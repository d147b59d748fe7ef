/*
 * Pressure plate that fires the listeners when the first qualifying collider enters and releases
 * them when the last one leaves; an empty tag list lets every collider qualify.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GroundButtonScript : Interactable
{
    [SerializeField] List<string> reactOnTags;
    List<string> reactingTo;
    
    private void Awake()
    {
        reactingTo = new List<string>();
    }
    
    void OnTriggerEnter(Collider other)
    {
        if (reactOnTags.Count == 0 || reactOnTags.Any(other.CompareTag))
        {
            // Colliders are counted by name: A enters (1, fires), B enters (2), A leaves (1), B
            // leaves (0, releases).
            reactingTo.Add(other.name);
            if (reactingTo.Count == 1)
            {
                OnInteraction();
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (reactOnTags.Count == 0 || reactOnTags.Any(other.CompareTag))
        {
            reactingTo.Remove(other.name);
            if (reactingTo.Count == 0)
            {
                OnInteractionExit();
            }
        }
    }
}
