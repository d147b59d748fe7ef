/*
 * These are end-to-end xUnit tests. They drive the game with the text commands of Program.Execute
 * and with Host.Frame, then inspect objects looked up by name. Every test instance starts from
 * Restart, and Dispose clears Host again and deletes the instance's prefs file. Host state is
 * static, so the assembly switches off parallel test runs. A reply from Do is matched by its
 * parts: "scene" and a scene name at the start, words such as a colour or "MovementParameter n",
 * and a "clips:" list at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example as a player would (TitleScreen, prefs in a fresh file) and plays it
/// with the example's own commands.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own temp file. A Restart inside a test keeps the same file, so
    /// that test can check what the previous start saved.
    /// </summary>
    readonly string prefs = Path.GetTempFileName();
    // The level's left and right borders, moved in by the half-width the camera sees at the floor.
    static readonly float halfWidth = 10 * MathF.Tan(MathF.PI / 6) * 16 / 9, leftStop = -5 + halfWidth, rightStop = 60 - halfWidth;

    public GameTests() => Restart();

    public void Dispose()
    {
        Host.Reset();
        File.Delete(prefs);
    }

    void Restart()
    {
        Host.Reset();
        PlayerPrefs.path = prefs;
        Program.Start();
    }

    static string Do(string command) => Program.Execute(command);
    static GameObject Find(string name) => Host.Find(name);
    static T Get<T>(string name) => Host.Find(name).GetComponent<T>();
    static Transform Player => Find("Player").transform;
    static Transform Camera => Find("Main Camera").transform;

    /// <summary>Holds D until the player has walked to x (4 units a second).</summary>
    static string WalkTo(float x) => Do("d " + (int)MathF.Ceiling((x - Player.position.x) * 15));

    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, $"{expected} != {actual}");

    [Fact]
    public void WalkTurnsThePlayerAndCarriesItByRootMotion()
    {
        Do("click StartGame");
        // 30 frames of D cover 2 units. The movement parameter reads 1 while the key is held and 0
        // one frame after it is released.
        Assert.Contains("MovementParameter 1", Do("d 30"));
        Assert.Equal(8, Player.position.x, 1);
        Near(new(1, 0, 0), Player.forward);
        Assert.Contains("MovementParameter 0", Do("wait 1"));
        // The facing stays +x after stopping, and 2 frames of A are enough to turn to -x.
        Near(new(1, 0, 0), Player.forward);
        Do("a 2");
        Near(new(-1, 0, 0), Player.forward);
    }

    [Fact]
    public void JumpRisesToItsHeightAndLandsButNotFromTheAir()
    {
        Do("click StartGame");
        Assert.EndsWith("clips: Jump", Do("space"));
        Assert.Equal("Jumping", Get<Animator>("Player").GetCurrentAnimatorClipInfo(0)[0].clip.name);
        var body = Get<Rigidbody>("Player");
        // One frame of gravity has already acted when the reply arrives, so adding it back gives
        // the launch speed. That speed must be √(2·9.81·2) ≈ 6.26, the speed that rises 2 units.
        Assert.Equal(MathF.Sqrt(2 * 9.81f * 2), body.velocity.y - Physics.gravity.y * Time.deltaTime, 3);
        Do("wait 20");
        var speed = body.velocity.y;
        // Space pressed 20 frames into the air changes the velocity by just one more frame of
        // gravity and plays no clip.
        Assert.EndsWith("clips: ", Do("space"));
        Assert.Equal(speed + Physics.gravity.y * Time.deltaTime, body.velocity.y, 3);
        var top = 0f;
        // The height is read before each frame runs. The 80 frames after the jump outlast the
        // flight, 2·6.26/9.81 ≈ 1.28 s or about 77 frames, so the player is back at y = 0.
        for (var i = 0; i < 60; i++, Host.Frame()) top = MathF.Max(top, Player.position.y);
        Assert.InRange(top, 1.9f, 2.05f);
        Assert.Equal(0, Player.position.y, 2);
    }

    [Fact]
    public void SwapMovesThePlayerToTheBottomSideAndBack()
    {
        Do("click StartGame");
        Assert.Contains("black MovementParameter 0 | clips: Swap", Do("q"));
        Do("wait 60");
        // The player's layer goes from 6 to 7 within 60 frames of q, and its model follows.
        Assert.Equal(7, Find("Player").layer);
        Assert.Equal(7, Find("PlayerModel").layer);
        Do("wait 30");
        Assert.Equal(0, Player.position.y, 2);
        Do("q");
        Do("wait 60");
        Assert.Equal(6, Find("Player").layer);
    }

    [Fact]
    public void SwapIsBlockedInsideATriggerAndWhilePullingOnly()
    {
        Do("click StartGame");
        WalkTo(10);
        // At x = 10 the reply shows red and the layer stays 6 afterwards.
        Assert.Contains("red", Do("q"));
        Do("wait 60");
        Assert.Equal(6, Find("Player").layer);
        WalkTo(29);
        Do("f");
        // While the box is held, q plays no clip. Once the second f releases the box, the same key
        // at x = 33 plays Swap.
        Assert.EndsWith("clips: ", Do("q"));
        Do("wait 60");
        Assert.Equal(6, Find("Player").layer);
        Do("f");
        WalkTo(33);
        Assert.EndsWith("clips: Swap", Do("q"));
    }

    [Fact]
    public void PullCarriesTheBoxUntilReleased()
    {
        Do("click StartGame");
        WalkTo(29);
        Assert.EndsWith("clips: Pull", Do("f"));
        var box = Find("Box").transform;
        var effects = Get<AudioSource>("EffectsSource");
        Assert.True(Get<Animator>("Player").GetBool("GrabBox"));
        Assert.Same(Player, box.parent);
        Assert.True(effects.loop && effects.isPlaying);
        // 15 frames each way move the box by 1 unit, from 30 to 31 and back. Walking back with A
        // leaves the player facing +x.
        Do("d 15");
        Assert.Equal(31, box.position.x, 1);
        Do("a 15");
        Assert.Equal(30, box.position.x, 1);
        Near(new(1, 0, 0), Player.forward);
        // A jump while pulling must leave the player on the ground: 6 frames after space, y is
        // still 0.
        Do("space");
        Do("wait 5");
        Assert.Equal(0, Player.position.y, 2);
        Do("f");
        Assert.False(Get<Animator>("Player").GetBool("GrabBox"));
        Assert.Null(box.parent);
        Assert.False(effects.loop || effects.isPlaying);
    }

    [Fact]
    public void ButtonPressMovesTheDoorOnce()
    {
        Do("click StartGame");
        WalkTo(18);
        Do("e");
        Assert.EndsWith("clips: ", Do("wait 28"));
        // The clips start between frame 29 and frame 33 after e, not at once.
        Assert.EndsWith("clips: Action, Button", Do("wait 5"));
        Do("wait 90");
        Assert.Equal(4.5f, Find("Door").transform.position.y, 1);
        Assert.Equal(Color.gray, Get<Renderer>("Button").material.color);
        Assert.False(Get<Light>("ButtonLight").enabled);
        Assert.Equal("Untagged", Find("ButtonLight").tag);
        // A second press plays nothing for 60 frames, so the button works only once.
        Do("e");
        Assert.EndsWith("clips: ", Do("wait 60"));
    }

    [Fact]
    public void PlateTurnsTheGateWhileStoodOn()
    {
        Do("click StartGame");
        var gate = Find("Gate").transform;
        WalkTo(24);
        Do("wait 30");
        // Quaternion == allows a tolerance, so the gate only has to be close to 90° about y.
        Assert.True(gate.rotation == Quaternion.Euler(0, 90, 0));
        WalkTo(27);
        Do("wait 30");
        Assert.True(gate.rotation == Quaternion.identity);
    }

    [Fact]
    public void PlateStaysDownUntilTheLastOfTwoCollidersLeaves()
    {
        Do("click StartGame");
        // The crate is tagged Player like the player, and as a trigger it is not pushed out of
        // other colliders. The Rigidbody gives it a body of its own, because Physics.Step skips
        // pairs whose colliders share a body, including two colliders with none; gravity is off so
        // it stays in place.
        var crate = new GameObject("Crate") { tag = "Player" };
        crate.transform.position = new(24, 0.1f, 0);
        crate.AddComponent<BoxCollider>().isTrigger = true;
        crate.AddComponent<Rigidbody>().useGravity = false;
        var gate = Find("Gate").transform;
        WalkTo(24);
        WalkTo(27);
        Do("wait 30");
        Assert.True(gate.rotation == Quaternion.Euler(0, 90, 0));
        crate.transform.position = new(24, 10, 0);
        Do("wait 30");
        Assert.True(gate.rotation == Quaternion.identity);
    }

    [Fact]
    public void BoxInTheSwitchTurnsItsDoorOnce()
    {
        Do("click StartGame");
        WalkTo(29);
        Do("f");
        // 75 frames carry the pulled box 5 units to the right. Moving it out with A and back with
        // D must leave the door as it was.
        Do("d 75");
        Assert.True(Find("SwitchDoor").transform.rotation == Quaternion.Euler(0, 90, 0));
        Do("a 30");
        Do("d 30");
        Assert.True(Find("SwitchDoor").transform.rotation == Quaternion.Euler(0, 90, 0));
    }

    [Fact]
    public void ExitLoadsTheCredits()
    {
        Do("click StartGame");
        // The tutorial scene is still loaded at x = 55; 10 more frames of D, 2/3 of a unit, load
        // the credits.
        Assert.StartsWith("scene TutorialScene", WalkTo(55));
        Assert.StartsWith("scene CreditScreen", Do("d 10"));
    }

    [Fact]
    public void HintShowsOnlyWhileThePlayerIsInItsZone()
    {
        Do("click StartGame");
        Assert.False(Find("Hint").activeSelf);
        WalkTo(10);
        Assert.True(Find("Hint").activeSelf);
        WalkTo(12);
        Assert.False(Find("Hint").activeSelf);
    }

    [Fact]
    public void JumpPromptGivesWayToTheSwapPrompt()
    {
        Do("click StartGame");
        Do("space");
        Do("wait 40");
        Assert.Null(Find("JumpPrompt"));
        Assert.True(Find("SwapPrompt").activeSelf);

        Restart();
        Do("click StartGame");
        Find("JumpPrompt").GetComponent<ActivateObjectOnDeactivate>().Set("activateOnDestroy", false);
        Find("JumpPrompt").SetActive(false);
        Assert.True(Find("SwapPrompt").activeSelf);
    }

    [Fact]
    public void CameraEasesToTheLeftStopThenFollowsThePlayer()
    {
        Do("click StartGame");
        var nearest = float.MaxValue;
        // Each reading comes before a frame. The lowest camera x over 60 frames must lie between
        // about 5.26 and 5.46, never left of leftStop.
        for (var i = 0; i < 60; i++, Do("wait 1")) nearest = MathF.Min(nearest, Camera.position.x);
        Assert.InRange(nearest, leftStop, leftStop + 0.2f);
        WalkTo(30);
        Do("wait 90");
        Assert.Equal(30, Camera.position.x, 1);

        // A camera that starts left of the stop eases up to it from below and follows as well.
        Restart();
        Do("click StartGame");
        Camera.position = new(0, 2, -11);
        Do("wait 60");
        WalkTo(30);
        Do("wait 90");
        Assert.Equal(30, Camera.position.x, 1);
    }

    [Fact]
    public void CameraStopsAtEachBorder()
    {
        Do("click StartGame");
        Do("wait 60");
        Do("a 150");
        // 150 frames of A are 10 units to the left. The camera ends within 0.1 at or below
        // leftStop, and at x = 52 within 0.1 at or above rightStop.
        Assert.InRange(Camera.position.x, leftStop - 0.1f, leftStop);
        WalkTo(52);
        Do("wait 60");
        Assert.InRange(Camera.position.x, rightStop, rightStop + 0.1f);
    }

    [Fact]
    public void FlipsideCameraIsMirroredAndRendersWithInvertedCulling()
    {
        Do("click StartGame");
        var main = Get<Camera>("Main Camera").projectionMatrix;
        var flipside = Get<Camera>("FlipsideCamera").projectionMatrix;
        // Row 0 equal and row 1 negated in every column means the flipside projection mirrors only
        // screen y.
        for (var column = 0; column < 4; column++)
        {
            Assert.Equal(main[0, column], flipside[0, column]);
            Assert.Equal(-main[1, column], flipside[1, column]);
        }
        var culling = new List<(string, bool)>();
        // The handler records each camera's tag together with the culling flag as that camera
        // begins rendering. One frame must give the main camera with normal culling first, then
        // the flipside camera with inverted culling, and leave culling normal afterwards.
        RenderPipelineManager.beginCameraRendering += (_, camera) => culling.Add((camera.tag, GL.invertCulling));
        Do("wait 1");
        Assert.Equal(new[] { ("MainCamera", false), ("FlipsideCamera", true) }, culling);
        Assert.False(GL.invertCulling);
    }

    [Fact]
    public void PromptSitsAtThePlayerAndFadesOnItsKey()
    {
        Do("click StartGame");
        var prompt = Find("MovementPrompt").transform;
        var group = prompt.GetComponent<CanvasGroup>();
        var screen = UnityEngine.Camera.main.WorldToScreenPoint(Player.position);
        Near(new(screen.x, screen.y, 0), prompt.localPosition);
        Do("d 10");
        // After 10 frames of D, alpha has lost 1/3 and the scale has gained 1/6. 30 frames later
        // the prompt is hidden, with alpha and scale back at 1.
        Assert.Equal(2f / 3, group.alpha, 2);
        Assert.Equal(1 + 1f / 6, prompt.localScale.x, 2);
        Do("d 30");
        Assert.False(prompt.gameObject.activeSelf);
        Assert.Equal(1, group.alpha);
        Near(new(1, 1, 1), prompt.localScale);
    }

    [Fact]
    public void PromptIsMirroredForTheBottomSide()
    {
        Do("click StartGame");
        Do("q");
        Do("wait 61");
        var screen = UnityEngine.Camera.main.WorldToScreenPoint(Player.position);
        // On the other side, the expected y is mirrored about the screen height.
        Near(new(screen.x, Screen.height - screen.y, 0), Find("JumpPrompt").transform.localPosition);
    }

    [Fact]
    public void OccludedObjectScalesInsideTheWindowEdgeUpToItsGoal()
    {
        Do("click StartGame");
        var occluded = Find("Occluded").transform;
        WalkTo(37);
        Do("wait 60");
        // The scale is between 0.5 and 1 at x = 37, exactly 1.5 at x = 44, and 0 at 20 frames
        // after a jump.
        Assert.InRange(occluded.localScale.x, 0.5f, 1f);
        WalkTo(44);
        Do("wait 60");
        Assert.Equal(1.5f, occluded.localScale.x);
        Do("space");
        Do("wait 20");
        Assert.Equal(0, occluded.localScale.x);
    }

    [Fact]
    public void LightsSwitchOnFlickerAndFollowThePlayer()
    {
        Do("click StartGame");
        Light door = Get<Light>("DoorLight"), flicker = Get<Light>("FlickerLight"), shortFlicker = Get<Light>("ShortFlickerLight");
        Assert.False(door.enabled);
        int flickerOns = 0, shortOns = 0;
        // 240 frames are 4 seconds. An off-to-on change counts as one switch-on, and the door
        // light must still be off at frame 170 but on by the end.
        for (var i = 0; i < 240; i++)
        {
            bool flickerWas = flicker.enabled, shortWas = shortFlicker.enabled;
            Host.Frame();
            flickerOns += !flickerWas && flicker.enabled ? 1 : 0;
            shortOns += !shortWas && shortFlicker.enabled ? 1 : 0;
            if (i == 170) Assert.False(door.enabled);
        }
        Assert.True(door.enabled);
        Assert.True(flickerOns >= 3);
        Assert.Equal(3, shortOns);
        Assert.True(shortFlicker.enabled);
        var following = Find("FollowingLight").transform;
        Near((Player.position - following.position).normalized, following.forward);
        // 1 << 6 = 64 selects layer 6 only; after the swap the mask is 1 << 7 = 128.
        Assert.Equal(1 << 6, Get<Light>("FollowingLight").cullingMask);
        Do("q");
        Do("wait 61");
        Assert.Equal(1 << 7, Get<Light>("FollowingLight").cullingMask);
    }

    [Fact]
    public void OneAudioManagerAndMusicSurviveLoadsAndPlay()
    {
        // The instances are taken before any scene load, so Assert.Same shows that they outlive
        // the loads.
        var manager = AudioManager.instance;
        var music = SingeltonMusic.instance;
        Do("click StartGame");
        Do("escape");
        Do("wait 1");
        Assert.Single(Host.All<AudioManager>());
        Assert.Single(Host.All<SingeltonMusic>());
        Assert.Same(manager, AudioManager.instance);
        Assert.Same(music, SingeltonMusic.instance);
        var effects = manager.soundEffectOnce;
        // The list is cleared so that only the clips played below are compared.
        effects.played.Clear();
        manager.PlayEffects(AudioManager.Audio.Jump);
        manager.PlayEffectsOnLoop(AudioManager.Audio.Pull);
        Assert.True(effects.loop && effects.isPlaying);
        manager.StopAudio(AudioManager.Audio.Pull);
        Assert.False(effects.loop || effects.isPlaying);
        Assert.Equal(new[] { "Jump", "Pull" }, effects.played.Select(c => c.name));
        var theme = new AudioClip { name = "Theme" };
        manager.PlayBackgroundMusic(theme);
        Assert.Same(theme, manager.sceneMusic.played.Last());
        Assert.True(manager.sceneMusic.isPlaying);
    }

    [Fact]
    public void VolumesStartAtHalfAreSavedAndReadOnTheNextStart()
    {
        Do("click DisplaySettings");
        Assert.Equal(0.5f, Get<Slider>("SliderMusic").value);
        Assert.Equal(0.5f, Get<Slider>("SliderEffects").value);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("BackgroundPref"));
        Do("slide music 0.8");
        Assert.Equal(0.8f, Get<AudioSource>("BackgroundSource").volume);
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("BackgroundPref"));
        // The slider is set directly rather than through a command, and the pref is only checked
        // after Host.End.
        Get<Slider>("SliderEffects").value = 0.3f;
        Host.End();
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("SoundEffectsPref"));

        // The second start reads the same prefs file, so it must show 0.8 and 0.3.
        Restart();
        Do("click DisplaySettings");
        Assert.Equal(0.8f, Get<Slider>("SliderMusic").value);
        Assert.Equal(0.3f, Get<Slider>("SliderEffects").value);
    }

    [Fact]
    public void MenusLoadTheirScenesEscapeReturnsAndQuitEnds()
    {
        Assert.StartsWith("scene TutorialScene", Do("click StartGame"));
        Assert.StartsWith("scene CreditScreen", Do("click DisplayCredits"));
        Assert.StartsWith("scene TitleScreen", Do("click GoToTitleScreen"));
        Assert.StartsWith("scene SettingsScreen", Do("click DisplaySettings"));
        Assert.StartsWith("scene TitleScreen", Do("escape"));
        Do("click StartGame");
        AudioManager.instance.PlayEffectsOnLoop(AudioManager.Audio.Pull);
        Assert.StartsWith("scene TitleScreen", Do("escape"));
        Assert.False(AudioManager.instance.soundEffectOnce.isPlaying);
        Do("click QuitGame");
        Assert.True(Host.quitting);
    }
}
