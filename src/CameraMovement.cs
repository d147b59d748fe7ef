/*
 * Moves the camera along x to follow the player while keeping the view inside two border objects.
 * Start turns the border positions into limits for the camera's centre. In the first frames,
 * Update eases the camera to the left limit. After that, each frame smooth-damps toward the
 * player's x. Once the camera reaches a limit, it moves again only when the player heads back
 * inward past it. _previousPlayerPosition carries the player's x from one frame to the next for
 * that direction test.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    [SerializeField] private GameObject _player;

    [SerializeField] private GameObject _leftBorderObject;

    [SerializeField] private GameObject _rightBorderObject;

    [SerializeField] private GameObject _floorObject;

    private Vector3 velocity = Vector3.zero;

    private float _previousPlayerPosition;

    private bool startPosition = true;

    private float cameraWidth;

    private const float smoothTime = 0.25f;

    private float _leftBorder;
    private float _rightBorder;
    private float _floorDistance;


    private const float offset = 0.2f;

    private void Start()
    {
        // The distance is taken along z from the camera to the floor collider's face at its lower
        // z, which is half the collider's depth from its centre.
        _floorDistance = Mathf.Abs(Camera.main.transform.position.z -
                                  (_floorObject.transform.position.z - _floorObject.GetComponent<Collider>().bounds.size.z * 0.5f));

        // Half the visible width at that distance is distance × tan(half the vertical FOV) ×
        // aspect. For example, distance 10, FOV 60 and aspect 16/9 give 10 × 0.577 × 1.778 ≈
        // 10.26.
        cameraWidth = _floorDistance * Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad) * Camera.main.aspect;

        _leftBorder = _leftBorderObject.transform.position.x;
        _rightBorder = _rightBorderObject.transform.position.x;

        // Pulling each limit inward by the half-width stops the view's edge at the border. Borders
        // at 0 and 50 with half-width 10 give limits 10 and 40.
        _rightBorder -= cameraWidth;
        _leftBorder += cameraWidth;
    }

    private void Update()
    {
        var playerPositionX = _player.transform.position.x;
        var currentCameraPosition = gameObject.transform.position;

        if (!startPosition)
        {
            // The camera follows when it is strictly between the limits and the player is
            // elsewhere. It also follows when it is at or beyond a limit and the player is moving
            // inward and is already on the inner side of the camera.
            if (playerPositionX != currentCameraPosition.x
                && currentCameraPosition.x < _rightBorder
                && currentCameraPosition.x > _leftBorder

                || currentCameraPosition.x <= _leftBorder
                && _previousPlayerPosition < playerPositionX
                && playerPositionX > currentCameraPosition.x

                || currentCameraPosition.x >= _rightBorder
                && _previousPlayerPosition > playerPositionX
                && playerPositionX < currentCameraPosition.x)
            {
                var targetPosition = new Vector3(playerPositionX, currentCameraPosition.y,
                    currentCameraPosition.z);

                gameObject.transform.position =
                    Vector3.SmoothDamp(gameObject.transform.position, targetPosition, ref velocity, smoothTime);

                _previousPlayerPosition = playerPositionX;
            }
            else
            {
                // Clearing velocity stops SmoothDamp from carrying old speed into the next follow.
                velocity = Vector3.zero;
            }
        }
        else
        {
            // The camera first eases to the left border and starts following once within offset
            // (0.2) of it, from either side.
            if (Mathf.Abs(currentCameraPosition.x - _leftBorder) < offset)
            {
                startPosition = false;
                velocity = Vector3.zero;
            }
            else
            {
                var targetPosition = new Vector3(_leftBorder,
                    currentCameraPosition.y,
                    currentCameraPosition.z);

                gameObject.transform.position =
                    Vector3.SmoothDamp(gameObject.transform.position, targetPosition, ref velocity, smoothTime);
            }
        }

        // The player's x is recorded on every frame, including held and start-phase frames, so the
        // direction checks compare consecutive frames.
        if (_previousPlayerPosition != playerPositionX)
        {
            _previousPlayerPosition = playerPositionX;
        }
    }
}
