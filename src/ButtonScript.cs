/*
 * Extends Interactable. A one-time button runs the base interaction once, then turns grey, clears
 * its light's tag and disables the light, and ignores later presses.
 */
using UnityEngine;

public class ButtonScript : Interactable
{
    [SerializeField] private bool oneTimeUse;
    [SerializeField] private Light obj_light;

    public bool HasBeenUsed { get; set; }

    public override void OnInteraction()
    {
        if (HasBeenUsed && oneTimeUse)
        {
            return;
        }

        base.OnInteraction();

        if (oneTimeUse)
        {
            gameObject.GetComponent<Renderer>().material.color = Color.gray;
            HasBeenUsed = true;
            obj_light.gameObject.tag = "Untagged";
            obj_light.enabled = false;
        }
    }
}
