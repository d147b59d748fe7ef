/*
 * Rotates the door 90 degrees about _switchDirection, through the door's own position, in the
 * first frame after a Control-tagged collider enters. The counter latches, so this happens once,
 * and any collider leaving clears _openDoor.
 */
using UnityEngine;

public class Switch : MonoBehaviour
{
    bool _openDoor;
    bool _stay = false;
    const string Control = "Control";
    private int counter = 0;
    private int counter2 = 0;
    private float timer = 0;

    [SerializeField] GameObject _door;

    [SerializeField] Vector3 _switchDirection;

    private void Update()
    {
        if (_openDoor == true && counter == 0)
        {
            _door.transform.RotateAround(_door.transform.position, _switchDirection, 90);
            counter = 1;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(Control))
        {
            _openDoor = true;
            Debug.Log("Trigger");
            _stay = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        _openDoor = false;
    }
}
