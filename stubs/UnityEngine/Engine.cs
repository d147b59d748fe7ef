// Stand-in for Unity's rendering, animation, audio, prefs and UI (Unity is not here): nothing is drawn
// or heard. Cameras map world points to a 1920 x 1080 screen and send the per-camera render events;
// the Animator plays named clips by time and moves by root motion, with no state machine, blending
// or real IK; an AudioSource keeps the clips it was asked to play; PlayerPrefs is a key=value file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class GL
    {
        public static bool invertCulling;
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material material = new();
        public Bounds bounds => new(transform.position, transform.lossyScale);
    }

    public class Light : Behaviour
    {
        public int cullingMask = -1;
    }

    /// <summary>A perspective camera looking along its forward.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;
        Matrix4x4? projection;

        public static Camera main => Host.All<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"));
        public float aspect => (float)Screen.width / Screen.height;
        float tangent => Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        public Matrix4x4 projectionMatrix
        {
            get
            {
                float n = nearClipPlane, f = farClipPlane;
                return projection ?? new Matrix4x4 { m = new(1 / (tangent * aspect), 0, 0, 0, 0, 1 / tangent, 0, 0,
                    0, 0, (n + f) / (n - f), 2 * n * f / (n - f), 0, 0, -1, 0) };
            }
            set => projection = value;
        }

        /// <summary>Pixels from the bottom left; z is the depth.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new((v.x / (v.z * tangent * aspect) + 1) * Screen.width / 2, (v.y / (v.z * tangent) + 1) * Screen.height / 2, v.z);
        }
    }

    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    public class AnimationClip : Object
    {
        public float length;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    public class Animator : Behaviour
    {
        /// <summary>The controller's clips, set by the scene; the first is the default.</summary>
        public AnimationClip[] clips;
        public bool applyRootMotion;
        /// <summary>The walk clip's motion: along forward by this parameter x walkSpeed per second.</summary>
        public string walkParameter;
        public float walkSpeed;
        readonly Dictionary<string, object> values = new();
        AnimationClip current;
        float until;

        public void SetBool(string name, bool value) => values[name] = value;
        public bool GetBool(string name) => values.TryGetValue(name, out var v) && (bool)v;
        public void SetFloat(string name, float value) => values[name] = value;
        public float GetFloat(string name) => values.TryGetValue(name, out var v) ? (float)v : 0;

        /// <summary>Plays the clip of that name for its length, then the default again.</summary>
        public void SetTrigger(string name)
        {
            var clip = clips.FirstOrDefault(c => c.name == name);
            if (clip == null) return;
            current = clip;
            until = Time.time + clip.length;
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
            new[] { new AnimatorClipInfo { clip = Time.time < until ? current : clips[0] } };

        public void SetLookAtWeight(float weight) => values["LookAtWeight"] = weight;
        public void SetLookAtPosition(Vector3 position) => values["LookAtPosition"] = position;
        public void SetIKPositionWeight(AvatarIKGoal goal, float weight) => values["IKPositionWeight" + goal] = weight;
        public void SetIKRotationWeight(AvatarIKGoal goal, float weight) => values["IKRotationWeight" + goal] = weight;
        public void SetIKPosition(AvatarIKGoal goal, Vector3 position) => values["IKPosition" + goal] = position;
        public void SetIKRotation(AvatarIKGoal goal, Quaternion rotation) => values["IKRotation" + goal] = rotation;

        internal void Step()
        {
            if (applyRootMotion && walkParameter != null)
                transform.position += transform.forward * (GetFloat(walkParameter) * walkSpeed * Time.deltaTime);
            Host.SendAll(gameObject, "OnAnimatorIK", 0);
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        float level = 1;
        public AudioClip clip;
        public bool loop, isPlaying;
        /// <summary>Every clip it was asked to play, in order.</summary>
        public readonly List<AudioClip> played = new();

        public float volume { get => level; set => level = Math.Clamp(value, 0, 1); }

        public void Play()
        {
            isPlaying = true;
            played.Add(clip);
        }

        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip oneShot) => played.Add(oneShot);
    }

    /// <summary>Kept in a key=value file at path, read and written on each call.</summary>
    public static class PlayerPrefs
    {
        public static string path = "playerprefs.txt";

        static Dictionary<string, string> Load() => File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        static string Get(string key) => Load().GetValueOrDefault(key, "0");

        static void Set(string key, IFormattable value)
        {
            var all = Load();
            all[key] = value.ToString(null, CultureInfo.InvariantCulture);
            File.WriteAllLines(path, all.Select(p => p.Key + "=" + p.Value));
        }

        public static int GetInt(string key) => int.Parse(Get(key), CultureInfo.InvariantCulture);
        public static float GetFloat(string key) => float.Parse(Get(key), CultureInfo.InvariantCulture);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
    }

    public class CanvasGroup : Behaviour
    {
        float value = 1;
        public float alpha { get => value; set => this.value = Math.Clamp(value, 0, 1); }
    }
}

namespace UnityEngine.Rendering
{
    public struct ScriptableRenderContext { }

    public static class RenderPipelineManager
    {
        public static event Action<ScriptableRenderContext, Camera> beginCameraRendering, endCameraRendering;

        internal static void Render(Camera camera)
        {
            beginCameraRendering?.Invoke(default, camera);
            endCameraRendering?.Invoke(default, camera);
        }

        internal static void Clear() => beginCameraRendering = endCameraRendering = null;
    }
}

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace Unity.VisualScripting
{
    public static class UnityObjectUtility
    {
        /// <summary>Destroyed, as opposed to never set.</summary>
        public static bool IsDestroyed(this UnityEngine.Object target) => target == null && (object)target != null;
    }
}
