// Stand-in for the game engine's components and services (UnityEngine, UI, EventSystems,
// SceneManagement, SocialPlatforms and TextMeshPro): they keep their state and print what a player
// would see or hear. Art is a blank placeholder (a sprite is a name); the leaderboard service is
// not rebuilt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Component
    {
        Sprite current;
        public bool enabled = true;
        public Color color = new Color(1f, 1f, 1f);
        public bool flipX;
        public int sortingOrder;

        public Sprite sprite
        {
            get { return current; }
            set { current = value; Engine.Print("[sprite] " + name + ": " + value?.name); }
        }

        public override string ToString() => "sprite " + current?.name + ", color " + color + ", flipX " + flipX + ", enabled " + enabled;
    }

    public class Animator : Behaviour
    {
        public string state;

        public void Play(string stateName)
        {
            state = stateName;
            Engine.Print("[anim] " + name + ": " + stateName);
        }

        /// <summary>
        /// Unlike Unity's Animator, which stores the parameter and lets it drive transitions, this
        /// stub only prints it, and the state changes only through Play.
        /// </summary>
        public void SetBool(string parameter, bool value)
        {
            Engine.Print("[anim] " + name + ": " + parameter + " = " + value);
        }

        public void SetTrigger(string parameter)
        {
            Engine.Print("[anim] " + name + ": " + parameter);
        }

        public override string ToString() => "state " + state;
    }

    public class AudioSource : Behaviour
    {
        public bool mute;

        public void Play()
        {
            if (!mute) Engine.Print("[sound] " + name);
        }

        public override string ToString() => "mute " + mute;
    }

    public class CanvasGroup : Component
    {
        float value = 1f;
        public bool interactable = true, blocksRaycasts = true;

        public float alpha
        {
            get { return value; }
            set
            {
                if (value > 0f != this.value > 0f) Engine.Print("[window] " + name + (value > 0f ? " visible" : " invisible"));
                this.value = value;
            }
        }

        public override string ToString() => "alpha " + value + ", blocksRaycasts " + blocksRaycasts;
    }

    public enum RigidbodyConstraints2D { None = 0, FreezeRotation = 4, FreezeAll = 7 }

    public enum ForceMode2D { Force, Impulse }

    /// <summary>Keeps its constraints and records the forces added; nothing is simulated.</summary>
    public class Rigidbody2D : Component
    {
        public RigidbodyConstraints2D constraints;
        public Vector2 lastForce;

        /// <summary>
        /// The force and its mode are not applied, so no velocity or position changes, unlike
        /// Unity, where the body moves in the physics step; only the last force is kept.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            lastForce = force;
        }

        public override string ToString() => "constraints " + constraints + ", last force " + lastForce;
    }

    /// <summary>A box around the object's position; overlapping boxes are in contact.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal bool Overlaps(Collider2D other)
        {
            var d = transform.position - other.transform.position;
            return Math.Abs(d.x) < (size.x + other.size.x) / 2f && Math.Abs(d.y) < (size.y + other.size.y) / 2f;
        }

        public override string ToString() => "size " + size;
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        internal static bool mouseDown;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition;

        /// <summary>
        /// Only button 0 is modelled, so any other button is always up here, whereas Unity reports
        /// buttons 1 and 2 too.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        /// <summary>The key is down for the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        internal static void Clear()
        {
            mouseDown = false;
            keysDown.Clear();
        }
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        public static string version = "1.0";

        /// <summary>
        /// Never reports IPhonePlayer, and any system other than macOS or Windows reads as Linux;
        /// Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform =>
            OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;

        public static void OpenURL(string url)
        {
            Engine.Print("[url] " + url);
        }

        public static void Quit()
        {
            Engine.Print("[app] quit");
            Engine.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Print("[log] " + message);
        }
    }

    /// <summary>Saved ints in a plain text file, "key=value" a line.</summary>
    public static class PlayerPrefs
    {
        static string path = "playerprefs.sav";
        static Dictionary<string, int> values;

        public static string Path
        {
            get { return path; }
            set { path = value; values = null; }
        }

        static Dictionary<string, int> Values => values ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out var v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };

        /// <summary>The scene is loaded at the start of the next frame.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.pendingScene = sceneBuildIndex;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public static class Social
    {
        public static void ShowLeaderboardUI()
        {
            Engine.Print("[leaderboard] asked to show the leaderboard (the service is not here)");
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        Sprite current;

        public Sprite sprite
        {
            get { return current; }
            set { current = value; Engine.Print("[sprite] " + name + ": " + value?.name); }
        }

        public override string ToString() => "sprite " + current?.name;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;

        public override string ToString() => "interactable " + interactable;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        /// <summary>The pointer is over UI while a visible window blocks raycasts: the windows cover the screen.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            // The pointer position is ignored, unlike Unity, which hits only UI under the pointer:
            // here any visible, raycast-blocking canvas group counts.
            foreach (var g in Engine.objects.Where(g => g.activeInHierarchy))
            {
                var group = g.GetComponent<CanvasGroup>();
                if (group != null && group.alpha > 0f && group.blocksRaycasts) raycastResults.Add(new RaycastResult { gameObject = g });
            }
        }
    }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        string current;

        public string text
        {
            get { return current; }
            set
            {
                if (value != current) UnityEngine.Engine.Print("[text] " + name + ": " + value);
                current = value;
            }
        }

        public override string ToString() => "\"" + current + "\"";
    }
}
