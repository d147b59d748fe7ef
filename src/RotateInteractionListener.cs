/*
 * Turns this object between its starting rotation and that rotation followed by rotationVector's
 * Euler turn, both captured in Awake. TriggerAction heads for the turned goal with a sound, and
 * UntriggerAction heads back.
 */
using UnityEngine;

public class RotateInteractionListener : MonoBehaviour, IInteractionListener
{
    [SerializeField] private Vector3 rotationVector;
    [SerializeField] private float rotationSpeed;
    private bool _rotateInitiated;
    private Quaternion _originalRotation;
    private Quaternion _originalGoal;
    private Quaternion _currentGoal;

    private void Awake()
    {
        _rotateInitiated = false;
        _originalRotation = transform.rotation;
        _originalGoal = transform.rotation * Quaternion.Euler(rotationVector);
    }

    private void Update()
    {
        if (!_rotateInitiated)
        {
            return;
        }
        
        // The object turns by at most rotationSpeed degrees per second: 90 at 0.02 s is 1.8
        // degrees per frame, so a 90-degree turn takes 50 frames and ends on the goal, which the
        // == comparison accepts.
        transform.rotation = Quaternion.RotateTowards
            (transform.rotation, _currentGoal, rotationSpeed * Time.deltaTime);
        
        var reachedGoal = transform.rotation == _currentGoal;
        _rotateInitiated = !reachedGoal;
    }

    public void TriggerAction()
    {
        _rotateInitiated = true;
        _currentGoal = _originalGoal;
        AudioManager.instance.PlayEffects(AudioManager.Audio.Action);
    }

    public void UntriggerAction()
    {
        _rotateInitiated = true;
        _currentGoal = _originalRotation;
    }
}
