using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: registers the scenes, loads TitleScreen and plays commands from standard input,
/// one a line, printing a status line after each; it ends at the end of input or on Quit.
/// </summary>
public static class Program
{
    static readonly string[] Keys = { "a", "d", "w", "s", "q", "e", "f", "space", "escape" };
    static readonly string Help = $"commands: KEY[+KEY...] [N] (keys {string.Join(' ', Keys)}; held N frames, default 1), "
        + "wait N, click METHOD (StartGame, DisplayCredits, DisplaySettings, GoToTitleScreen, QuitGame), "
        + "slide music|effects VALUE, show NAME";

    public static void Main()
    {
        Start();
        for (string line; !Host.quitting && (line = Console.ReadLine()) != null;)
            Console.WriteLine(Execute(line));
        Host.End();
    }

    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene("TitleScreen");
        Run(2);
    }

    static void Run(int frames)
    {
        for (var i = 0; i < frames && !Host.quitting; i++) Host.Frame();
    }

    /// <summary>Plays one command; returns the status line, or what the commands are.</summary>
    public static string Execute(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int count = 1;
        float value = 0;
        var countGiven = words.Length == 2 && int.TryParse(words[1], out count);
        if (words.Length == 0) return Help;
        var held = words[0].Split('+');
        if (words.Length <= 2 && (words.Length == 1 || countGiven) && held.All(Keys.Contains))
        {
            foreach (var key in held) Host.Press(key);
            Run(count);
            foreach (var key in held) Host.Release(key);
        }
        else if (words[0] == "wait" && countGiven) Run(count);
        else if (words[0] == "click" && words.Length == 2 && typeof(SceneLoader).GetMethod(words[1]) is { } method
                 && Host.All<SceneLoader>().FirstOrDefault() is { } loader)
        {
            method.Invoke(loader, null);
            Run(2);
        }
        else if (words[0] == "slide" && words.Length == 3 && (words[1] == "music" || words[1] == "effects")
                 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out value)
                 && Host.All<VolumeManager>().FirstOrDefault() is { } volume)
        {
            var music = words[1] == "music";
            GameObject.FindGameObjectWithTag(music ? "SliderMusic" : "SliderEffects").GetComponent<Slider>().value = value;
            if (music) volume.SoundUpdate();
            else volume.EffectsUpdate();
        }
        else if (words[0] == "show" && words.Length >= 2) return Show(string.Join(' ', words.Skip(1)));
        else return Help;
        return Status();
    }

    static string Status()
    {
        var player = GameObject.FindGameObjectWithTag("Player");
        var sources = Host.All<AudioSource>();
        var clips = sources.SelectMany(s => s.played).Select(c => c.name).ToList();
        sources.ForEach(s => s.played.Clear());
        var playerText = player == null ? "no player" : $"player {player.transform.position} layer {player.layer} "
            + $"{ColorName(player.GetComponent<Renderer>().material.color)} MovementParameter "
            + player.GetComponent<Animator>().GetFloat("MovementParameter").ToString(CultureInfo.InvariantCulture);
        return $"scene {Host.scene} | {playerText} | clips: {string.Join(", ", clips)}";
    }

    static string ColorName(Color c) =>
        c == Color.white ? "white" : c == Color.black ? "black" : c == Color.red ? "red" : c == Color.gray ? "gray" : c.ToString();

    static string Show(string name)
    {
        var g = Host.Find(name);
        if (g == null) return $"no object named {name}";
        var light = g.GetComponent<Light>();
        return $"{name}: position {g.transform.position} rotation {g.transform.rotation.eulerAngles} scale {g.transform.localScale} "
            + $"active {g.activeInHierarchy} layer {g.layer}" + (light == null ? "" : $" light {(light.enabled ? "on" : "off")} mask {light.cullingMask}");
    }
}
