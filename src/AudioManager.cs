/*
 * Keeps one AudioManager across scene loads, playing music on sceneMusic and effects on
 * soundEffectOnce. Start fills a map from each Audio value to a clip, which PlayEffects,
 * PlayEffectsOnLoop and StopAudio then use through the shared effects source.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public enum Audio
    {
        Button,
        Jump,
        Pull,
        Swap,
        Action
    };

    public static AudioManager instance;

    [SerializeField] public AudioSource soundEffectOnce;
    [SerializeField] public AudioSource sceneMusic;

    [SerializeField] public AudioClip[] clipArray;

    private Dictionary<Audio, AudioClip> clips = new Dictionary<Audio, AudioClip>();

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

    private void Start()
    {
        for (var i = 0; i < clipArray.Length; i++)
        {
            // Clips pair with enum values by position: clipArray[0] is Button and clipArray[4] is
            // Action.
            clips.Add((Audio)i, clipArray[i]);
        }
    }

    public void PlayEffects(Audio audio)
    {
        soundEffectOnce.loop = false;
        // Looking up a key with no clip, or calling before Start fills the map, throws
        // KeyNotFoundException.
        soundEffectOnce.PlayOneShot(clips[audio]);
    }

    public void PlayBackgroundMusic(AudioClip clip)
    {
        sceneMusic.clip = clip;
        sceneMusic.Play();
    }

    public void PlayEffectsOnLoop(Audio audio)
    {
        soundEffectOnce.clip = clips[audio];
        soundEffectOnce.loop = true;
        soundEffectOnce.Play();
    }

    public void StopAudio(Audio audio)
    {
        soundEffectOnce.loop = false;
        soundEffectOnce.Stop();
    }
}
