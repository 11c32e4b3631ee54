// Stand-in for Unity's runtime services (UnityEngine), made for this project: not Unity's code.
// Input is fed by the host; rendering and sound types only keep what is set.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Every frame reports the same fixed step in this stub, unlike Unity, where deltaTime is
        /// the measured time of the last frame.
        /// </summary>
        public static float deltaTime => Engine.FixedStep;
        public static float timeSinceLevelLoad => (float)(Engine.time - Engine.levelStart);
    }

    public enum KeyCode { Escape, LeftArrow, RightArrow, UpArrow, DownArrow }

    public static class Input
    {
        private static HashSet<string> down = new HashSet<string>(), next = new HashSet<string>();

        /// <summary>The key is down for the next frame only: a letter, up, down, left, right, escape, mouse0, mouse1.</summary>
        public static void Press(string key) => next.Add(key.ToLowerInvariant());

        internal static void BeginFrame()
        {
            down = next;
            next = new HashSet<string>();
        }

        internal static void Clear() => down = next = new HashSet<string>();

        public static bool GetKeyDown(string name) => down.Contains(name);

        public static bool GetKeyDown(KeyCode key) => down.Contains(key switch
        {
            KeyCode.Escape => "escape",
            KeyCode.LeftArrow => "left",
            KeyCode.RightArrow => "right",
            KeyCode.UpArrow => "up",
            _ => "down",
        });

        public static bool GetMouseButtonDown(int button) => down.Contains("mouse" + button);

        /// <summary>Unity's default axes: arrows and a/d for Horizontal, arrows and w/s for Vertical.</summary>
        public static float GetAxisRaw(string axis)
        {
            bool plus = axis == "Horizontal" ? down.Contains("right") || down.Contains("d") : down.Contains("up") || down.Contains("w");
            bool minus = axis == "Horizontal" ? down.Contains("left") || down.Contains("a") : down.Contains("down") || down.Contains("s");
            return (plus ? 1f : 0f) - (minus ? 1f : 0f);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogException(Exception e) => Console.WriteLine(e.GetType().Name + ": " + e.Message + " at " + e.TargetSite?.DeclaringType?.Name + "." + e.TargetSite?.Name);
    }

    public static class Application
    {
        public static void Quit() => Engine.QuitRequested = true;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal virtual Vector2 Size => new Vector2(0, 0);

        internal bool Overlaps(Collider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            return Math.Abs(a.x - b.x) < (Size.x + other.Size.x) / 2 && Math.Abs(a.y - b.y) < (Size.y + other.Size.y) / 2;
        }

        /// <summary>Distance from a point to the box, 0 inside it.</summary>
        internal float DistanceTo(Vector2 point)
        {
            Vector3 c = transform.position;
            float dx = Math.Max(0, Math.Abs(point.x - c.x) - Size.x / 2), dy = Math.Max(0, Math.Abs(point.y - c.y) - Size.y / 2);
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 Size => size;
    }

    public static class Physics2D
    {
        /// <summary>Colliders of active objects whose box touches the circle.</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
            => Engine.Colliders().Where(c => c.DistanceTo(point) <= radius).ToArray();
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Coroutine { }

    public class Animator : Behaviour
    {
        public readonly HashSet<string> triggers = new HashSet<string>();

        /// <summary>
        /// In Unity a set trigger drives the animator's state machine; this stub only records the
        /// name in triggers.
        /// </summary>
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        /// <summary>
        /// Play does nothing in this stub, unlike Unity, which starts playing the clip.
        /// </summary>
        public void Play() { }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        /// <summary>
        /// The width and height are ignored in this stub, unlike Unity, which makes a texture of
        /// that size.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
        public int sortingOrder;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}
