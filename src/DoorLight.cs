/*
 * Keeps the spotlight off from Start, counts the timer down by frame time each Update, and
 * switches the light on once it reaches zero.
 */
using UnityEngine;

public class DoorLight : MonoBehaviour
{
    [SerializeField] Light spotLight;
    [SerializeField] float timer;

    private void Start()
    {
        spotLight.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        TurnLightOn();
        
    }

    void TurnLightOn()
    {
        if (timer > 0)
        {
            timer -= Time.deltaTime;
        }
        else
            spotLight.enabled = true;
    }
}
