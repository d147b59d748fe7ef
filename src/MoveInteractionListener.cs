/*
 * Slides this object between its starting position and that position plus moveVector, both
 * captured in Awake. TriggerAction heads for the offset goal and plays a sound, UntriggerAction
 * heads back, and Update steps toward the current goal until it arrives. Calling either one
 * mid-move only changes the target.
 */
using UnityEngine;

public class MoveInteractionListener : MonoBehaviour, IInteractionListener
{
    [SerializeField] private Vector3 moveVector;
    [SerializeField] private float moveSpeed;
    private bool _moveInitiated;
    private Vector3 _originalPos;
    private Vector3 _originalGoal;
    private Vector3 _currentGoal;

    private void Awake()
    {
        _moveInitiated = false;
        _originalPos = transform.position;
        _originalGoal = transform.position + moveVector;
    }

    private void Update()
    {
        if (!_moveInitiated)
        {
            return;
        }
        Vector3 moveDir = Vector3.Normalize(_currentGoal - this.transform.position);
        this.transform.Translate(moveSpeed * Time.deltaTime * moveDir, Space.World);
        
        // The tolerance is half of one frame's step plus 0.01: a speed of 4 at 0.02 s steps 0.08,
        // so each axis must be within 0.05. Because of the half step, some frame lands that close
        // rather than jumping back and forth across the goal.
        var floatingPointError = moveSpeed * Time.deltaTime / 2 + 0.01f;
        
        var reachedX = transform.position.x >= _currentGoal.x - floatingPointError && 
                       transform.position.x <= _currentGoal.x + floatingPointError;
        var reachedY = transform.position.y >= _currentGoal.y - floatingPointError && 
                       transform.position.y <= _currentGoal.y + floatingPointError;
        var reachedZ = transform.position.z >= _currentGoal.z - floatingPointError && 
                       transform.position.z <= _currentGoal.z + floatingPointError;
        var reachedGoal = reachedX && reachedY && reachedZ;
        _moveInitiated = !reachedGoal;
    }

    public void TriggerAction()
    {
        _moveInitiated = true;
        _currentGoal = _originalGoal;
        AudioManager.instance.PlayEffects(AudioManager.Audio.Action);
    }

    public void UntriggerAction()
    {
        _moveInitiated = true;
        _currentGoal = _originalPos;
    }
}
