/*
 * Each frame aims this light at the player and limits it to lighting only the player's current
 * layer.
 */
using UnityEngine;

public class FollowingLight : MonoBehaviour
{
    [SerializeField] GameObject player;
    Light _lightSource;

    private void Start()
    {
        _lightSource = GetComponent<Light>();
    }

    void Update()
    {
        transform.LookAt(player.transform);
        _lightSource.cullingMask = 1 << player.layer;
    }
}
