// Stand-in for the Unity engine, which is not rebuilt here: values, components and services the game's
// scripts call, each with only those members. Forces and triggers are remembered; no physics or animation runs.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 left => new Vector2(-1, 0);
        public static Vector2 right => new Vector2(1, 0);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y) : this(x, y, 0) { }

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public static class Time
    {
        /// <summary>
        /// Game time advances a fixed 1/30 s per Engine.Frame and never follows the wall clock,
        /// unlike Unity's measured frame times.
        /// </summary>
        public static float deltaTime => 1 / 30f;
        public static float time => Engine.frame / 30f;
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static string loadedLevelName;

        public static void LoadLevel(string name) => Engine.pendingLevel = name;
        // There is no browser: the address is printed.
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed) => random = new System.Random(seed);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Engine.Assets.TryGetValue(path, out Object asset) ? asset as T : null;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Unlike Unity, which takes the first enabled camera tagged MainCamera, any camera on an
        /// active object qualifies, whatever its tag.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault();
    }

    public class Animator : Behaviour
    {
        public string trigger;

        public void SetTrigger(string name) => trigger = name;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 force;

        /// <summary>
        /// Force only accumulates: nothing moves the body, whereas Unity's physics would.
        /// </summary>
        public void AddForce(Vector2 force) => this.force += force;
    }

    public class Material
    {
        public Color color;
    }

    public class SpriteRenderer : Component
    {
        public bool flipX;
        public int sortingOrder;
        private Material ownMaterial;

        public Material material => ownMaterial ??= new Material();
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D { }

    public class PolygonCollider2D : Collider2D { }

    public class Collision2D
    {
        public Collision2D(GameObject gameObject) => this.gameObject = gameObject;

        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
    }

    public struct RaycastHit2D
    {
        public Transform transform;
    }

    public static class Physics2D
    {
        // The nearest enabled collider of an active object lying within half a unit of the segment.
        public static RaycastHit2D Linecast(Vector3 start, Vector3 end)
        {
            // Unlike Unity, collider shape, size and layer are ignored: each enabled collider
            // counts as a point at its position.
            float length2 = (end.x - start.x) * (end.x - start.x) + (end.y - start.y) * (end.y - start.y);
            Collider2D hit = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled)
                .Select(c => new { c, t = length2 == 0 ? 0 : Math.Clamp(((c.transform.position.x - start.x) * (end.x - start.x) + (c.transform.position.y - start.y) * (end.y - start.y)) / length2, 0f, 1f) })
                .Where(h => Distance(start + (end - start) * h.t, h.c.transform.position) <= 0.5f)
                .OrderBy(h => h.t).Select(h => h.c).FirstOrDefault();
            return new RaycastHit2D { transform = hit ? hit.transform : null };
        }

        private static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
    }

    public class TextMesh : Component
    {
        public string text;
    }
}
