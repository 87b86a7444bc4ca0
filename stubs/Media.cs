// Stand-in for Unity (not the engine): time, input, scenes, and what a player sees or hears. Nothing
// is drawn or played: an Animator trigger, a sound that starts, a text that changes and a scene
// loaded or unloaded each print one line with the game time.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime => 0.02f;
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public enum KeyCode { R = 114, Mouse0 = 323 }

    // Holds what the host hands in for the coming frames.
    public static class Input
    {
        internal static Dictionary<string, float> axes = new();
        internal static HashSet<string> held = new(), pressed = new();

        public static Vector3 mousePosition { get; internal set; }
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);
        public static bool GetKey(KeyCode key) => held.Contains(key.ToString());
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key.ToString());
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new();

        public void SetTrigger(string name) => Host.Say(gameObject.name, "trigger " + name);

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0;
    }

    // Every sound lasts one second of real time.
    public class AudioSource : Behaviour
    {
        int startFrame = int.MinValue / 2;

        public bool isPlaying => Host.frame < startFrame + 50;

        public void Play()
        {
            startFrame = Host.frame;
            Host.Say(gameObject.name, "sound");
        }
    }

    public class ParticleSystem : Component
    {
        public MainModule main => new();

        public struct MainModule
        {
        }
    }

    // Sees a 1920 x 1080 screen through a perspective of fieldOfView degrees.
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main =>
            Host.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float f = 540 / System.MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new(960 + v.x * f / v.z, 540 + v.y * f / v.z, v.z);
        }
    }

    // Gizmos show in the editor only.
    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }
    }
}

namespace UnityEngine.Audio
{
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Additive = 1 }

    public static class SceneManager
    {
        // Builds what the host registered under that name at the end of the frame.
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Host.pending.Add(sceneName);
        }

        public static void UnloadScene(string sceneName)
        {
            Host.objects.Where(g => g.scene == sceneName).ToList().ForEach(Object.Destroy);
            Host.Say("SceneManager", $"scene {sceneName} unloaded");
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        string shown;

        public string text
        {
            get => shown;
            set
            {
                if (value != shown)
                {
                    UnityEngine.Host.Say(gameObject.name, $"text \"{value}\"");
                }
                shown = value;
            }
        }
    }
}
