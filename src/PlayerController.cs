/*
 * Drives the player body from its own InputMap. Movement and pull input set the facing and the
 * animator's MovementParameter, jump adds an upward impulse, and swap plays an animation before
 * moving the player to the other side's layer. Pull and interact act on whatever trigger the
 * player stands in. Trigger and collision callbacks keep the flags that gate these actions, such
 * as range to a movable or interactable, swap blocking and floor contact. Update reads input and
 * starts coroutines, OnAnimatorIK runs a pending interaction, and LateUpdate damps rotation after
 * the frame's changes.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using Physics = UnityEngine.Physics;
using Vector3 = UnityEngine.Vector3;

public class PlayerController : MonoBehaviour
{
    [SerializeField] float movementSpeed;
    [SerializeField] float jumpHeight;
    [SerializeField] Animator _animator;

    private InputMap _inputMap;
    private Rigidbody _rigidbody;
    private bool _isGrounded;
    private bool _isFloored;
    private Renderer _renderer;
    private bool _swapBlocked;
    private const string FLOOR_TAG = "Floor";
    private const string MOVABLE_TAG = "Movable";
    private const string INTERACTABLE_TAG = "Interactable";
    private const string NOT_SWITCHABLE_TAG = "!Switchable";
    private bool _inRangeOfInteractable;
    private Collider _interactableCollider;
    private Transform _buttonTransform;
    private Transform _handPlacement;
    private bool _buttonPressed;
    private bool _swapping;
    private bool _ongoingSwap;
    [SerializeField] private float swapSpeed;
    private Vector3 _currentMoveDirection;
    private Vector3 _currentPullDirection;
    private bool _pulling;
    private Transform _movableTransform;
    private bool _holdingObject;
    private Vector3 _frozenRotation;

    private void Awake()
    {
        _inputMap = new InputMap();
        // This map instance is private to the player; OnDestroy removes its handlers and disables
        // it.
        _inputMap.Enable();

        _rigidbody = GetComponent<Rigidbody>();
        _renderer = GetComponent<Renderer>();
        _swapBlocked = false;
        _inRangeOfInteractable = false;
        _renderer.material.color = Color.white;
        _animator.SetBool("TouchMovableObject", false);

        // The stored direction changes only on performed and not on cancel, so after the stick is
        // released the body keeps facing the last direction.
        _inputMap.PlayerControls.Movement.performed += performedMovement =>
        {
            _currentMoveDirection = performedMovement.ReadValue<Vector3>();
        };

        _inputMap.PlayerControls.PullMovement.performed += performedMovement =>
        {
            _currentPullDirection = performedMovement.ReadValue<Vector3>();
        };
    }

    private void Start()
    {
        _inputMap.PlayerControls.Jump.performed += Jump;
        _inputMap.PlayerControls.Swap.started += Swap;
    }

    private void Update()
    {
        // Casts from 0.1 above the pivot down 0.2, so ground counts only within 0.1 below the
        // pivot; the result gates jumping and LateUpdate.
        _isGrounded = Physics.Raycast(
            transform.position + Vector3.up * 0.1f,
            Vector3.down,
            0.2f);

        if (!_pulling)
        {
            Movement();
        }
        else
        {
            PullMovement();
        }

        // The coroutine sets _ongoingSwap before its first yield, so the swap sound and the
        // coroutine each start once per swap.
        if (_swapping && !_ongoingSwap)
        {
            StartCoroutine(SwapAnimation());
            AudioManager.instance.PlayEffects(AudioManager.Audio.Swap);
        }

        // Pull toggles a grab. Picking up parents the movable root to the player, freezes rotation
        // and records the facing that LateUpdate restores. Releasing unparents it and stops the
        // looping pull sound.
        if (_movableTransform)
        {
            if (_inputMap.PlayerControls.Pull.WasPressedThisFrame())
            {
                if (!_holdingObject)
                {
                    _movableTransform.SetParent(transform);
                    _rigidbody.freezeRotation = true;
                    _frozenRotation = transform.rotation.eulerAngles;
                    _pulling = true;
                    _animator.SetBool("GrabBox", true);
                    AudioManager.instance.PlayEffectsOnLoop(AudioManager.Audio.Pull);
                }
                else
                {
                    _animator.SetBool("GrabBox", false);
                    _movableTransform.SetParent(null);
                    _rigidbody.ResetInertiaTensor();
                    _pulling = false;
                    AudioManager.instance.StopAudio(AudioManager.Audio.Pull);
                }

                _holdingObject = !_holdingObject;
            }
        }

        if (_inRangeOfInteractable)
        {
            if (_inputMap.PlayerControls.Interact.WasPressedThisFrame())
            {
                // The press is only recorded here; InteractionAnimation consumes it on the next IK
                // pass.
                _buttonPressed = true;
                Debug.Log("Button pressed.");
            }
        }
    }

    /// <summary>
    /// Unity calls OnAnimatorIK each animator IK pass and runs no IEnumerator version, so it starts
    /// this as a coroutine; the flag is cleared when the press is taken, so one press starts one
    /// interaction.
    /// </summary>
    private void OnAnimatorIK()
    {
        StartCoroutine(InteractionAnimation());
    }

    /// <summary>
    /// The type check is exact. A ButtonScript gets the IK reach and a 0.5 s delay only while
    /// HasBeenUsed is false and both transforms are set; otherwise the press is consumed with
    /// nothing done. Every other Interactable fires at once.
    /// </summary>
    private IEnumerator InteractionAnimation()
    {
        if (_buttonPressed)
        {
            _buttonPressed = false;
            Interactable interactionComponent = _interactableCollider.gameObject.GetComponent<Interactable>();
            var buttonComponent = interactionComponent.GetType() == typeof(ButtonScript) ? (ButtonScript)interactionComponent : null;
            if (buttonComponent != null)
            {
                if (_buttonTransform != null && _handPlacement != null && !buttonComponent.HasBeenUsed)
                {
                    _animator.SetLookAtWeight(1);
                    _animator.SetLookAtPosition(_buttonTransform.position);
                
                    _animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1);
                    _animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 1);
                    _animator.SetIKPosition(AvatarIKGoal.RightHand, _handPlacement.position);
                    _animator.SetIKRotation(AvatarIKGoal.RightHand, _handPlacement.rotation);

                    yield return new WaitForSeconds(0.5f);
                    interactionComponent.OnInteraction();
                    AudioManager.instance.PlayEffects(AudioManager.Audio.Button);
                    _animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0);
                    _animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0);
                    _animator.SetLookAtWeight(0);
                    // Both transforms are set only in OnTriggerEnter, so another reach needs the
                    // player to enter the trigger again.
                    _buttonTransform = null;
                    _handPlacement = null;
                }
            }
            else
            {
                interactionComponent.OnInteraction();
            }
        }
    }
    
    private IEnumerator SwapAnimation()
    {
        _ongoingSwap = true;
        _renderer.material.color = Color.black;
        AnimatorClipInfo[] animatorClip = _animator.GetCurrentAnimatorClipInfo(0);
        // Polls each frame until the layer-0 clip is the swap clip, then waits for its full
        // length, so a 1.2 s clip changes the layer at least 1.2 s after it becomes current.
        while (animatorClip[0].clip.name != "Swapping")
        {
            animatorClip = _animator.GetCurrentAnimatorClipInfo(0);
            yield return null;
        }
        float animLength = animatorClip[0].clip.length;
        yield return new WaitForSeconds(animLength);
        _animator.SetTrigger("SwapFinished");

        // On the top layer the player moves to the bottom one; on any other layer it moves to the
        // top.
        int newLayer = this.gameObject.layer == FlipsideHelper.Instance.TopsideLayer ? FlipsideHelper.Instance.BotsideLayer : FlipsideHelper.Instance.TopsideLayer;
        this.gameObject.layer = newLayer;
        // Only direct children change layer, because iterating a Transform yields just its
        // immediate children.
        foreach (Transform child in transform)
        {
            child.gameObject.layer = newLayer;
        }
        
        _ongoingSwap = false;
        _swapping = false;
        _renderer.material.color = Color.white;
    }

    private void Movement()
    {
        if (_swapping)
        {
            _animator.SetFloat("MovementParameter", 0);
            return;
        }
        
        // Normalizing makes MovementParameter either 0 or 1: input (0.3, 0, 0) becomes (1, 0, 0)
        // with magnitude 1, and zero input stays zero.
        Vector3 currentDirection = _inputMap.PlayerControls.Movement.ReadValue<Vector3>().normalized;
        _animator.SetFloat("MovementParameter", currentDirection.magnitude);
        // The look target sits at the body's own height, so the body turns only about the vertical
        // axis.
        transform.LookAt(this.transform.position + 
                         new Vector3(_currentMoveDirection.x, 0, _currentMoveDirection.z));
    }
    
    private void Jump(InputAction.CallbackContext obj)
    {
        // Jumping needs the downward raycast hit and is refused mid-swap or while pulling.
        if (!_isGrounded || _swapping || _pulling)
        {
            return;
        }
        _animator.SetTrigger("Jumping");
        
        // The speed needed for a height is sqrt(2gh), so a height of 2 with gravity -9.81 gives
        // about 6.26. An impulse changes velocity by that amount divided by the mass, so the two
        // match exactly at mass 1.
        var jumpVelocity = MathF.Sqrt(jumpHeight * -2 * Physics.gravity.y);
        _rigidbody.AddForce(Vector3.up * jumpVelocity, ForceMode.Impulse);
        AudioManager.instance.PlayEffects(AudioManager.Audio.Jump);
    }

    private void PullMovement()
    {
        _inputMap.PlayerControls.Jump.started -= Jump;
        if (_swapping)
        {
            _animator.SetFloat("MovementParameter", 0);
            return;
        }
        
        Vector3 currentDirection = _inputMap.PlayerControls.PullMovement.ReadValue<Vector3>().normalized;
        _animator.SetFloat("MovementParameter", currentDirection.magnitude);
        transform.LookAt(this.transform.position + 
                         new Vector3(_currentPullDirection.x, 0, _currentPullDirection.z));
    }
    
    private void Swap(InputAction.CallbackContext obj)
    {
        // Swapping needs floor contact from Floor-tagged collisions rather than the raycast, and
        // is refused while a trigger blocks it.
        if (_pulling || !_isFloored || _swapping || _swapBlocked)
        {
            return;
        }
        _animator.SetTrigger("Swapping");
        _swapping = true;
    }

    private void LateUpdate()
    {
        // Zeroing angular velocity keeps physics from spinning the grounded body; while holding,
        // the facing recorded at grab time is put back after Update.
        if (!_isGrounded || _swapping)
        {
            return;
        }        
        _rigidbody.angularVelocity = Vector3.zero;
        if (_holdingObject)
        {
            transform.localEulerAngles = _frozenRotation;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag(FLOOR_TAG))
        {
            _isFloored = true;
        }
    }
    
    private void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.CompareTag(FLOOR_TAG))
        {
            _isFloored = false;
        }
    }

    /// <summary>
    /// The checks run in order and each one returns: interactables first, then movables, then every
    /// other trigger, including the !Switchable tag, which tints the player red and blocks
    /// swapping.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(INTERACTABLE_TAG))
        {
            _inRangeOfInteractable = true;
            _interactableCollider = other;
            _buttonTransform = other.transform;
            Debug.Log("Button assigned." + _buttonTransform.position.ToString());
            // The hand target is a sibling named HandContactPosition under the trigger's parent.
            _handPlacement = other.transform.parent.Find("HandContactPosition");
            Debug.Log("Placement assigned." + _handPlacement.position.ToString());
            return;
        }
        if (other.gameObject.CompareTag(MOVABLE_TAG))
        {
            // The root is stored so that grabbing moves the whole movable object.
            _movableTransform = other.transform.root;
            _swapBlocked = true;
            return;
        }

        if (other.gameObject.CompareTag(NOT_SWITCHABLE_TAG))
        {
            _renderer.material.color = Color.red;
            _swapBlocked = true;
            return;
        }
        
        _renderer.material.color = Color.red;
        _swapBlocked = true;
    }
    
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag(INTERACTABLE_TAG))
        {
            _inRangeOfInteractable = false;
            _buttonTransform = null;
            Debug.Log("Button removed.");
            _handPlacement = null;
            Debug.Log("Placement removed.");
            if (_interactableCollider && _interactableCollider.Equals(other))
            {
                _interactableCollider = null;
            }
            return;
        }
        // While holding, leaving the movable's trigger is ignored, so the grab and the swap block
        // survive; otherwise only the stored object's own exit clears them.
        if (other.gameObject.CompareTag(MOVABLE_TAG) && !_holdingObject)
        {
            if (_movableTransform && _movableTransform.Equals(other.transform.root))
            {
                _movableTransform = null;
                _swapBlocked = false;
            }
            return;
        }


        // A single flag is used, so any other trigger exit unblocks swapping even while another
        // blocking trigger still overlaps.
        _renderer.material.color = Color.white;
        _swapBlocked = false;
    } 
    
    private void OnDestroy()
    {
        _inputMap.PlayerControls.Jump.performed -= Jump;
        _inputMap.PlayerControls.Swap.started -= Swap;
        _inputMap.Disable();
    }
}
