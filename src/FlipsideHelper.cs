/*
 * Scene-wide singleton that holds the top and bottom layer numbers and converts world positions to
 * screen positions, mirroring the height about the screen centre for anything not on the top
 * layer. A second instance removes its own component in Awake.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class FlipsideHelper : MonoBehaviour
{
    [SerializeField, Layer] private int topLayer;
    [SerializeField, Layer] private int bottomLayer;
    

    public int TopsideLayer => topLayer;
    public int BotsideLayer => bottomLayer;
    public static FlipsideHelper Instance { get; private set; }
    
    private void Awake()
    {
        if (Instance != null && Instance != this) 
        { 
            Destroy(this); 
        } 
        else 
        { 
            Instance = this; 
        } 
    }

    public Vector2 ObjectToScreenPosition(GameObject gameObject)
    {
        Vector3 position = Camera.main.WorldToScreenPoint(gameObject.transform.position);
        // Example: a screen height of 1080 gives a centre of 540, and a point at y 700 stays at
        // 700 on the top layer and becomes 380 otherwise.
        float centerScreenHeight = Screen.height / 2.0f;
        float difference = position.y - centerScreenHeight;
        return new Vector2(position.x, centerScreenHeight + (gameObject.layer == topLayer ? difference : -difference));
    }

    public Vector2 WorldToScreenPosition(Vector3 worldPos)
    {
        Vector3 position = Camera.main.WorldToScreenPoint(worldPos);
        float centerScreenHeight = Screen.height / 2.0f;
        float difference = position.y - centerScreenHeight;
        // Here the mirroring is chosen by the layer of this helper's own object, not by the point.
        return new Vector2(position.x, centerScreenHeight + (gameObject.layer == topLayer ? difference : -difference));
    }
}
