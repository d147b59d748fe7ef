/*
 * Public methods that load a scene by name or quit, plus an Escape check each frame that returns
 * to the title screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public void StartGame()
    {
        Debug.Log("Starting game...");
        SceneManager.LoadScene("TutorialScene");
    }

    public void Update()
    {
       if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("End Game");
            // PlayerController starts the pull sound on loop, so it is stopped here before the
            // level is left.
            AudioManager.instance.StopAudio(AudioManager.Audio.Pull);
            SceneManager.LoadScene("TitleScreen");
        }
    }

    public void DisplayCredits()
    {
        Debug.Log("Going to credits...");
        SceneManager.LoadScene("CreditScreen");
    }

    public void DisplaySettings()
    {
        Debug.Log("Going to settings...");
        SceneManager.LoadScene("SettingsScreen");
    }

    public void GoToTitleScreen()
    {
        Debug.Log("Returning to title screen...");
        SceneManager.LoadScene("TitleScreen");
    }

    public void QuitGame()
    {
        Debug.Log("Quitting game...");
        Application.Quit();
    }
}
