// A plain stand-in for the Unity engine, which can't be had here: only the members the scripts
// call, and Host, which holds the scene, loads scenes registered by name and runs frames.
// No renderer, audio or physics.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public static List<GameObject> objects = new List<GameObject>();
        public static Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
        public static List<string> played = new List<string>();
        public static bool quit;
        internal static double clock;
        internal static List<(MonoBehaviour b, IEnumerator e, double due)> routines = new List<(MonoBehaviour, IEnumerator, double)>();

        public static void add(params GameObject[] os)
        {
            foreach (var o in os) { o.live = true; objects.Add(o); }
        }

        public static void load(string name)
        {
            var build = scenes[name];
            foreach (var o in objects.ToArray()) Object.Destroy(o);
            build();
            foreach (var o in objects.ToArray()) o.send("Awake", null);
        }

        public static void frame(float dt)
        {
            Time.deltaTime = dt;
            clock += dt;
            var now = objects.FindAll(o => o.activeSelf);
            foreach (var o in now)
                if (o.live && !o.started) { o.started = true; o.send("Start", null); }
            foreach (var o in now)
                if (o.live) o.send("Update", null);
            foreach (var r in routines.FindAll(r => r.due <= clock))
                if (routines.Remove(r)) step(r.b, r.e);
        }

        internal static void step(MonoBehaviour b, IEnumerator e)
        {
            if (e.MoveNext()) routines.Add((b, e, clock + ((e.Current as WaitForSeconds)?.s ?? 0)));
        }
    }

    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject p, Vector3 at, Quaternion q)
        {
            var o = new GameObject { name = p.name, tag = p.tag };
            o.transform.position = at;
            foreach (var c in p.components)
            {
                var k = (Component)c.MemberwiseClone();
                k.gameObject = o;
                o.components.Add(k);
            }
            Host.add(o);
            o.send("Awake", null);
            return o;
        }

        public static void Destroy(GameObject o)
        {
            // Removes the object at once, unlike Unity, which destroys it only after the current
            // frame's updates.
            o.live = false;
            Host.objects.Remove(o);
            Host.routines.RemoveAll(r => r.b.gameObject == o);
        }
    }

    public class GameObject : Object
    {
        public string tag;
        public bool activeSelf = true;
        public Transform transform = new Transform();
        internal List<Component> components = new List<Component>();
        internal bool live, started;

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }

        /// <summary>
        /// Only sets the flag; Unity also sends OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool on) => activeSelf = on;

        public void SendMessage(string name, object arg = null)
        {
            // Throws when no MonoBehaviour on the object has the method, unlike Unity, which logs
            // an error and carries on.
            if (!send(name, arg)) throw new System.MissingMethodException(GetType().Name, name);
        }

        internal bool send(string name, object arg)
        {
            bool found = false;
            foreach (var c in components.ToArray())
            {
                var m = c is MonoBehaviour ? c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
                if (m == null) continue;
                found = true;
                m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
            }
            return found;
        }

        public static GameObject FindGameObjectWithTag(string tag) => Host.objects.Find(o => o.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator e) => Host.step(this, e);
    }

    public class Transform
    {
        public Vector3 position;
        public void Translate(float x, float y, float z) => position = new Vector3(position.x + x, position.y + y, position.z + z);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Quaternion
    {
        public static Quaternion identity;
    }

    public struct Color
    {
        public float r, g, b;
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public void Play() => Host.played.Add(clip.name);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 force;
        /// <summary>
        /// Keeps only the last force and moves nothing, unlike Unity, which adds forces up and
        /// applies them in its physics step.
        /// </summary>
        public void AddForce(Vector2 f) => force = f;
    }

    public class WaitForSeconds
    {
        internal float s;
        public WaitForSeconds(float s) => this.s = s;
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int)System.Math.Round(f);
    }

    public static class Random
    {
        static System.Random r = new System.Random();
        public static int Range(int min, int max) => r.Next(min, max);
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Application
    {
        public static void LoadLevel(string name) => Host.load(name);
        public static void Quit() => Host.quit = true;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
