/*
 * Loads the scene at sceneIndex in build order when a collider with the chosen tag, Player by
 * default, enters.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SwitchLevelOnContact : MonoBehaviour
{
    [SerializeField] private int sceneIndex;
    [SerializeField] private string triggerOnTag = "Player";
    void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag(triggerOnTag))
        {
            SceneManager.LoadScene(sceneIndex);
        }       
    }
}
