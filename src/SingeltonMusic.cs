/*
 * Keeps the first instance alive across scene loads and destroys any later copy.
 */
using UnityEngine;

public class SingeltonMusic : MonoBehaviour
{
    public static SingeltonMusic instance;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }
}
