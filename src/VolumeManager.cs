/*
 * Links two tagged sliders to the music and effects AudioSources and keeps their values in
 * PlayerPrefs. Awake finds all four objects by tag. Start loads stored values into the sliders, or
 * stores 0.5 defaults on the first run. SoundUpdate and EffectsUpdate apply a slider's value to
 * its source's volume and save it. Losing focus saves both values.
 */
using UnityEngine;
using UnityEngine.UI;

public class VolumeManager : MonoBehaviour
{
    [SerializeField] private AudioSource backgroundSource;
    [SerializeField] private AudioSource effectSource;

    private const string SLIDER_MUSIC_TAG = "SliderMusic";
    private const string SLIDER_EFFECTS_TAG = "SliderEffects";
    private const string BACKGROUND_SOURCE = "BackgroundSource";
    private const string EFFECTS_SOURCE = "EffectsSource";
    private static readonly string FirstTimePlay = "FirstTimePlay";
    private static readonly string BackgroundPref = "BackgroundPref";
    private static readonly string SoundEffectsPref = "SoundEffectsPref";
    private Slider backgroundSlider;
    private Slider effectsSlider;
    private float backgroundValue;
    private float effectsValue;
    private int firstTimePlayingInt;

    private void Awake()
    {
        // FindGameObjectWithTag returns null when no active object has the tag, so each of these
        // four tags must be on an active object when Awake runs.
        backgroundSource = GameObject.FindGameObjectWithTag(BACKGROUND_SOURCE).GetComponent<AudioSource>();
        effectSource = GameObject.FindGameObjectWithTag(EFFECTS_SOURCE).GetComponent<AudioSource>();
        backgroundSlider = GameObject.FindGameObjectWithTag(SLIDER_MUSIC_TAG).GetComponent<Slider>();
        effectsSlider = GameObject.FindGameObjectWithTag(SLIDER_EFFECTS_TAG).GetComponent<Slider>();
    }

    private void Start()
    {
        DontDestroyOnLoad(backgroundSlider);
        DontDestroyOnLoad(effectsSlider);
        DontDestroyOnLoad(gameObject);
        // GetInt returns 0 for a missing key, so 0 means the flag has never been stored.
        firstTimePlayingInt = PlayerPrefs.GetInt(FirstTimePlay);

        if (firstTimePlayingInt == 0)
        {
            backgroundValue = 0.5f;
            effectsValue = 0.5f;
            backgroundSlider.value = backgroundValue;
            effectsSlider.value = effectsValue;
            PlayerPrefs.SetFloat(BackgroundPref, backgroundValue);
            PlayerPrefs.SetFloat(SoundEffectsPref, effectsValue);
            // Any nonzero flag skips the defaults on later runs; -1 is the value written here.
            PlayerPrefs.SetInt(FirstTimePlay, -1);
        }
        else
        {
            // This branch only sets the sliders. Source volumes change only when SoundUpdate or
            // EffectsUpdate runs.
            backgroundValue = PlayerPrefs.GetFloat(BackgroundPref);
            backgroundSlider.value = backgroundValue;

            effectsValue = PlayerPrefs.GetFloat(SoundEffectsPref);
            effectsSlider.value = effectsValue;
            Debug.Log("Else" + effectsValue);
        }
    }

    /// <summary>
    /// Copies the music slider's value to the background source's volume and stores it. For
    /// example, a value of 0.3 makes the volume 0.3.
    /// </summary>
    public void SoundUpdate()
    {
        backgroundSource.volume = backgroundSlider.value;
        PlayerPrefs.SetFloat(BackgroundPref, backgroundSlider.value);
    }

    public void EffectsUpdate()
    {
        effectSource.volume = effectsSlider.value;
        PlayerPrefs.SetFloat(SoundEffectsPref, effectsSlider.value);
        Debug.Log("Value" + effectsSlider.value);
    }

    /// <summary>
    /// Stores the music slider's value without changing any source volume.
    /// </summary>
    public void SaveSettings()
    {
        PlayerPrefs.SetFloat(BackgroundPref, backgroundSlider.value);
    }

    public void SaveEffects()
    {
        PlayerPrefs.SetFloat(SoundEffectsPref, effectsSlider.value);
    }

    private void OnApplicationFocus(bool focus)
    {
        // Saving on focus loss keeps both values stored even if no update handler ran. The sliders
        // are not root objects, so a scene load destroys them; their last values were stored by then.
        if (!focus && backgroundSlider && effectsSlider)
        {
            SaveSettings();
            SaveEffects();
        }
    }
}
