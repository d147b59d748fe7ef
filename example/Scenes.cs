using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's four scenes, built in code in their plainest form, in build order: 0 TitleScreen,
/// 1 TutorialScene, 2 CreditScreen, 3 SettingsScreen. TutorialScene is a short level along +x:
/// the floor's top is y 0, the path runs at z 0, the player walks 4 units a second.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Host.Register("TitleScreen", TitleScreen);
        Host.Register("TutorialScene", TutorialScene);
        Host.Register("CreditScreen", () => Make("SceneLoader").AddComponent<SceneLoader>());
        Host.Register("SettingsScreen", SettingsScreen);
    }

    static GameObject Make(string name, Vector3 position = default, Transform parent = null, string tag = "Untagged", int layer = 0)
    {
        var g = new GameObject(name) { tag = tag, layer = layer };
        g.transform.SetParent(parent);
        g.transform.localPosition = position;
        return g;
    }

    static GameObject Box(string name, Vector3 position, Vector3 scale, bool trigger = false, Transform parent = null, string tag = "Untagged", int layer = 0)
    {
        var g = Make(name, position, parent, tag, layer);
        g.transform.localScale = scale;
        g.AddComponent<BoxCollider>().isTrigger = trigger;
        return g;
    }

    static void AddAudioManager()
    {
        var manager = Make("AudioManager").AddComponent<AudioManager>();
        manager.soundEffectOnce = Make("EffectsSource", default, manager.transform, "EffectsSource").AddComponent<AudioSource>();
        manager.sceneMusic = Make("BackgroundSource", default, manager.transform, "BackgroundSource").AddComponent<AudioSource>();
        manager.clipArray = Enum.GetNames(typeof(AudioManager.Audio)).Select(n => new AudioClip { name = n }).ToArray();
    }

    static void TitleScreen()
    {
        AddAudioManager();
        var music = Make("SingeltonMusic").AddComponent<AudioSource>();
        music.clip = new AudioClip { name = "Music" };
        music.loop = true;
        music.Play();
        music.gameObject.AddComponent<SingeltonMusic>();
        Make("SceneLoader").AddComponent<SceneLoader>();
    }

    static void SettingsScreen()
    {
        Make("SceneLoader").AddComponent<SceneLoader>();
        Make("VolumeManager").AddComponent<VolumeManager>();
        Make("SliderMusic", tag: "SliderMusic").AddComponent<Slider>();
        Make("SliderEffects", tag: "SliderEffects").AddComponent<Slider>();
    }

    static void TutorialScene()
    {
        Physics.IgnoreLayerCollision(6, 7);
        Make("FlipsideHelper").AddComponent<FlipsideHelper>().Set("topLayer", 6).Set("bottomLayer", 7);
        AddAudioManager();
        Make("SceneLoader").AddComponent<SceneLoader>();
        var floor = Box("Floor", new(27.5f, -0.5f, 1), new(70, 1, 4), tag: "Floor", layer: 6);
        Box("BottomFloor", new(27.5f, -0.5f, 1), new(70, 1, 4), tag: "Floor", layer: 7);
        var left = Box("LeftBorder", new(-5, 5, 1), new(1, 10, 4));
        var right = Box("RightBorder", new(60, 5, 1), new(1, 10, 4));

        var player = Make("Player", new(6, 0, 0), tag: "Player", layer: 6);
        player.AddComponent<Rigidbody>();
        player.AddComponent<Renderer>();
        var body = player.AddComponent<BoxCollider>();
        body.center = new(0, 0.9f, 0);
        body.size = new(0.6f, 1.8f, 0.6f);
        var animator = player.AddComponent<Animator>();
        animator.applyRootMotion = true;
        animator.walkParameter = "MovementParameter";
        animator.walkSpeed = 4;
        animator.clips = new[] { ("Idle", 1f), ("Jumping", 0.8f), ("Swapping", 1f) }
            .Select(c => new AnimationClip { name = c.Item1, length = c.Item2 }).ToArray();
        player.AddComponent<PlayerController>().Set("jumpHeight", 2f).Set("_animator", animator);
        Make("PlayerModel", default, player.transform, "Untagged", 6);

        var camera = Make("Main Camera", new(15, 2, -11), tag: "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraMovement>().Set("_player", player).Set("_leftBorderObject", left)
            .Set("_rightBorderObject", right).Set("_floorObject", floor);
        var flipside = Make("FlipsideCamera", default, camera.transform, "FlipsideCamera").AddComponent<Camera>();
        Make("CameraRenderManager").AddComponent<CameraRenderManager>().Set("FlipsideCamera", flipside);

        var hint = Make("Hint", new(10, 3, 0));
        hint.SetActive(false);
        Box("HintZone", new(10, 1, 0), new(2, 2, 2), true).AddComponent<ActivateObjectOnTrigger>().Set("objectToActivate", hint);
        Box("NoSwapZone", new(14, 1, 0), new(2, 2, 2), true, tag: "!Switchable");

        var stand = Make("ButtonStand", new(18, 0, 1.5f));
        var door = Make("Door", new(21, 1.5f, 2.5f));
        door.AddComponent<MoveInteractionListener>().Set("moveVector", new Vector3(0, 3, 0)).Set("moveSpeed", 2f);
        var buttonLight = Make("ButtonLight", new(0, 2.5f, 0), stand.transform, "ButtonLight").AddComponent<Light>();
        var button = Box("Button", new(0, 1, -1), new(2, 2, 3), true, stand.transform, "Interactable");
        button.AddComponent<Renderer>();
        button.AddComponent<ButtonScript>().Set("oneTimeUse", true).Set("obj_light", buttonLight)
            .Set("listenerObjects", new List<GameObject> { door });
        Make("HandContactPosition", new(0, 1.2f, -0.5f), stand.transform);

        var gate = Make("Gate", new(26, 1.5f, 2.5f));
        gate.AddComponent<RotateInteractionListener>().Set("rotationVector", new Vector3(0, 90, 0)).Set("rotationSpeed", 180f);
        Box("Plate", new(24, 0.1f, 0), new(2, 0.2f, 2), true).AddComponent<GroundButtonScript>()
            .Set("reactOnTags", new List<string> { "Player" }).Set("listenerObjects", new List<GameObject> { gate });

        // The box stands beside the path, its zone reaching onto it; the switch is further along.
        var box = Make("Box", new(30, 0, 2));
        Box("BoxZone", new(0, 0.5f, -1), new(3, 1, 3), true, box.transform, "Movable");
        Box("BoxBody", new(0, 0.5f, 0), Vector3.one, false, box.transform, "Control");
        var switchDoor = Make("SwitchDoor", new(36, 1.5f, 2.5f));
        Box("Switch", new(35, 0.5f, 2), Vector3.one, true).AddComponent<Switch>().Set("_door", switchDoor)
            .Set("_switchDirection", Vector3.up);

        var window = Box("Window", new(44, 2, 4), new(4, 3, 0.2f), tag: "SeeThrough");
        window.AddComponent<Renderer>();
        Make("Occluded", new(44, 2, 8), layer: 6).AddComponent<ScaleOnOcclusion>().Set("_goalScale", 1.5f).Set("_edgeDistanceEpsilon", 40f);

        Box("Exit", new(56, 1, 0), new(1, 2, 2), true).AddComponent<SwitchLevelOnContact>().Set("sceneIndex", 2);
        var doorLight = Make("DoorLight", new(56, 4, 0));
        doorLight.AddComponent<DoorLight>().Set("spotLight", doorLight.AddComponent<Light>()).Set("timer", 3f);
        var flicker = Make("FlickerLight", new(20, 6, 0), tag: "FlickerLights");
        flicker.AddComponent<Light>();
        flicker.AddComponent<FlickerLights>().Set("minFlickerTime", 0.1f).Set("maxFlickerTime", 0.4f);
        var shortFlicker = Make("ShortFlickerLight", new(40, 6, 0), tag: "ShortFlickerLights");
        shortFlicker.AddComponent<Light>();
        shortFlicker.AddComponent<FlickerLights>().Set("maxFlickering", 3).Set("minFlickerTime", 0.1f).Set("maxFlickerTime", 0.3f);
        var followingLight = Make("FollowingLight", new(6, 6, -2));
        followingLight.AddComponent<Light>();
        followingLight.AddComponent<FollowingLight>().Set("player", player);

        var canvas = new GameObject("Canvas", typeof(RectTransform));
        ((RectTransform)canvas.transform).sizeDelta = new(1920, 1080);
        canvas.AddComponent<PromptController>().Set("following", player);
        AddPrompt("MovementPrompt", "Movement", canvas);
        var jumpPrompt = AddPrompt("JumpPrompt", "Jump", canvas);
        var swapPrompt = AddPrompt("SwapPrompt", "Swap", canvas);
        swapPrompt.SetActive(false);
        jumpPrompt.GetComponent<KeyboardPrompt>().Set("destroyOnSuccess", true);
        jumpPrompt.AddComponent<ActivateObjectOnDeactivate>().Set("objectToActivate", swapPrompt).Set("activateOnDestroy", true);
    }

    static GameObject AddPrompt(string name, string action, GameObject canvas)
    {
        var prompt = new GameObject(name, typeof(RectTransform));
        prompt.transform.SetParent(canvas.transform);
        prompt.AddComponent<CanvasGroup>();
        prompt.AddComponent<KeyboardPrompt>().Set("actionString", action).Set("animationSpeed", 1f);
        return prompt;
    }
}
