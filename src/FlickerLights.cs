/*
 * Blinks the Light on this object in off-then-on cycles chosen by its tag. The long-flicker tag
 * repeats forever, waiting either a fixed interval or random times between the min and max. The
 * short-flicker tag runs maxFlickering cycles and then stays lit. The isFlickering flag, shared by
 * Update and both coroutines, keeps a second run from starting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlickerLights : MonoBehaviour
{
    bool isFlickering = false;
    private const string FLICKERLIGHTS_TAG = "FlickerLights";
    private const string SHORTFLICKERSTAYON_TAG = "ShortFlickerLights";
    float flickerTimeDelay;

    [SerializeField] private int maxFlickering = 10;

    [SerializeField] bool specificInterval;
    [SerializeField] float specificIntervalTime;
    [SerializeField] float minFlickerTime;
    [SerializeField] float maxFlickerTime;

    void Update()
    {
        // StartCoroutine runs the coroutine up to its first yield at once, so isFlickering is
        // already true before the next frame.
        if (!isFlickering)
        {
            if (this.gameObject.CompareTag(FLICKERLIGHTS_TAG))
            {
                StartCoroutine(FlickeringLights());
            }

            if (this.gameObject.CompareTag(SHORTFLICKERSTAYON_TAG))
            {
                StartCoroutine(ShortFlickeringLightsToStayOn());
            }
        }
    }
    
    IEnumerator FlickeringLights()
    {
        if (specificInterval)
        {
            isFlickering = true;
            this.gameObject.GetComponent<Light>().enabled = false;
            yield return new WaitForSeconds(specificIntervalTime);
            this.gameObject.GetComponent<Light>().enabled = true;
            yield return new WaitForSeconds(specificIntervalTime);
            // Clearing the flag lets the next Update start a fresh cycle, which is what makes this
            // pattern repeat without end.
            isFlickering = false;
            
        }
        else
        {
            isFlickering = true;
            this.gameObject.GetComponent<Light>().enabled = false;
            flickerTimeDelay = Random.Range(minFlickerTime, maxFlickerTime);
            yield return new WaitForSeconds(flickerTimeDelay);
            this.gameObject.GetComponent<Light>().enabled = true;
            flickerTimeDelay = Random.Range(minFlickerTime, maxFlickerTime);
            yield return new WaitForSeconds(flickerTimeDelay);
            isFlickering = false;
        }
        
    }

    

    IEnumerator ShortFlickeringLightsToStayOn()
    {
        
        for (int i = 0; i < maxFlickering; i++)
        {
            isFlickering = true;
            this.gameObject.GetComponent<Light>().enabled = false;
            flickerTimeDelay = Random.Range(minFlickerTime, maxFlickerTime);
            yield return new WaitForSeconds(flickerTimeDelay);
            this.gameObject.GetComponent<Light>().enabled = true;
            flickerTimeDelay = Random.Range(minFlickerTime, maxFlickerTime);
            yield return new WaitForSeconds(flickerTimeDelay);
            // The flag goes false here and true again at the top of the next pass with no yield
            // between, so Update never sees it false mid-run.
            isFlickering = false;
        }
        // Leaving the flag true ends the flickering with the light on; with maxFlickering 0 the
        // loop is skipped and the light is left unchanged.
        isFlickering = true;
    }
}
