// Stand-in for the Unity engine and TextMeshPro, with only the members that src/ and the start
// call. It runs frames, moves bodies, sends trigger messages, loads scenes and keeps PlayerPrefs in
// memory, but draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    // Depth is not simulated.
    public struct Vector3
    {
        public float x, y;
        public static implicit operator Vector3(Vector2 v) => new Vector3 { x = v.x, y = v.y };
    }

    // Rotation is not simulated.
    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public struct Color
    {
        public float r, g, b;
    }

    public static class ColorUtility
    {
        // Reads "#RRGGBB".
        public static bool TryParseHtmlString(string html, out Color color)
        {
            // Unlike Unity, which also reads short, alpha and named colors and returns false on
            // text it cannot read, this stub reads only six hex digits after one leading character
            // and throws on anything else.
            int rgb = Convert.ToInt32(html.Substring(1), 16);
            color = new Color { r = (rgb >> 16) / 255f, g = (rgb >> 8 & 255) / 255f, b = (rgb & 255) / 255f };
            return true;
        }

        public static string ToHtmlStringRGB(Color color) =>
            string.Concat(new[] { color.r, color.g, color.b }.Select(c => ((int)Math.Round(c * 255)).ToString("X2")));
    }

    public enum KeyCode { A, D, I, J, K, L, S, W, Space, UpArrow, DownArrow, RightArrow, LeftArrow }

    public static class Input
    {
        // The keys held down; the start sets them (the stand-in's own member).
        public static readonly HashSet<KeyCode> held = new();

        public static bool GetKey(KeyCode key) => held.Contains(key);
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at one sixtieth of a second, while Unity reports the measured length of each
        /// frame.
        /// </summary>
        public static float deltaTime => 1f / 60f;
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) => generator = new System.Random(seed);
        public static int Range(int min, int max) => generator.Next(min, max);
        /// <summary>
        /// Unity's float version can return max itself; here the result stays below it.
        /// </summary>
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new();

        public static int GetInt(string key) => values.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) => values[key] = value;
    }

    public static class Application
    {
        // Set by Quit; the start ends its run on it (the stand-in's own member).
        public static bool quitting;

        public static void Quit() => quitting = true;
    }

    public class GameObject
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new();

        // One made while a scene loads joins that scene; one made outside a load is a prefab.
        public GameObject()
        {
            AddComponent<Transform>();
            if (SceneManager.loading) SceneManager.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];

        /// <summary>
        /// Only flips the flag; Unity also sends OnEnable or OnDisable to the object's behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// An undefined tag gives an empty array here, where Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            SceneManager.objects.Where(o => o.activeSelf && o.tag == tag).ToArray();

        // Calls a message on each behaviour, private ones too, as Unity does.
        internal void Send(string message, params object[] args)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                behaviour.Send(message, args);
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Transform parent;

        /// <summary>
        /// Only records the parent; unlike Unity, the child's position does not follow it.
        /// </summary>
        public void SetParent(Transform p) => parent = p;
    }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// No gravity or drag acts here, unlike a dynamic Unity body, so only this velocity moves
        /// it.
        /// </summary>
        public Vector2 velocity;
    }

    public class Collider2D : Component
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color { r = 1, g = 1, b = 1 };
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        internal void Send(string message, params object[] args) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, args);

        public static GameObject Instantiate(GameObject original) =>
            Instantiate(original, original.transform.position, Quaternion.identity);

        // Copies the tag, the active state and the components with their fields; a field that points at
        // a part of the original points at the copy's. The copy joins the running scene.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject { tag = original.tag };
            copy.SetActive(original.activeSelf);
            foreach (var component in original.components.Skip(1))
            {
                var made = (Component)Activator.CreateInstance(component.GetType());
                made.gameObject = copy;
                copy.components.Add(made);
            }
            for (int i = 0; i < copy.components.Count; i++)
                for (var type = copy.components[i].GetType(); type != typeof(object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(original.components[i]);
                        if (ReferenceEquals(value, original)) value = copy;
                        else if (value is Component part && part.gameObject == original)
                            value = copy.components[original.components.IndexOf(part)];
                        field.SetValue(copy.components[i], value);
                    }
            copy.transform.position = position;
            SceneManager.objects.Add(copy);
            copy.Send("Awake");
            return copy;
        }

        // Removes the object at the end of the frame that is t seconds of frames away.
        public static void Destroy(GameObject obj, float t = 0) =>
            SceneManager.destroying[obj] = SceneManager.frame + (int)Math.Round(t / Time.deltaTime);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new();
        static int active = -1, pending = -1;
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new();
        internal static readonly List<GameObject> objects = new();
        internal static readonly Dictionary<GameObject, int> destroying = new();
        internal static bool loading;
        internal static int frame;

        // Adds a scene to the build, in build order (the stand-in's own member).
        public static void Register(string name, Action build) => scenes.Add((name, build));

        public static void LoadScene(string sceneName) => pending = scenes.FindIndex(s => s.name == sceneName);
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        public static Scene GetActiveScene() =>
            new Scene { buildIndex = active, name = scenes[active].name };

        // One frame (the stand-in's own member): Start and Update, bodies, triggers, Destroy, LoadScene.
        public static void RunFrame()
        {
            var behaviours = Live<MonoBehaviour>().ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (var behaviour in behaviours) behaviour.Send("Update");

            foreach (var body in Live<Rigidbody2D>())
            {
                var p = body.transform.position;
                body.transform.position = new Vector2(p.x + body.velocity.x * Time.deltaTime, p.y + body.velocity.y * Time.deltaTime);
            }

            var boxes = Live<BoxCollider2D>().ToList();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                    if (Overlap(boxes[i], boxes[j])) now.Add((boxes[i], boxes[j]));
            // Any two overlapping boxes get OnTriggerEnter2D here, while Unity sends it only when
            // one collider is a trigger and a Rigidbody2D is involved.
            foreach (var (a, b) in now.Except(touching).ToList())
            {
                a.gameObject.Send("OnTriggerEnter2D", b);
                b.gameObject.Send("OnTriggerEnter2D", a);
            }
            touching = now;

            foreach (var obj in destroying.Where(d => d.Value <= frame).Select(d => d.Key).ToList())
            {
                destroying.Remove(obj);
                objects.Remove(obj);
            }
            frame++;

            if (pending < 0) return;
            active = pending;
            pending = -1;
            objects.Clear();
            destroying.Clear();
            touching.Clear();
            loading = true;
            scenes[active].build();
            loading = false;
            foreach (var obj in objects.ToList()) obj.Send("Awake");
        }

        static IEnumerable<T> Live<T>() => objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>());

        static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            Vector3 pa = a.transform.position, pb = b.transform.position;
            return Math.Abs(pa.x - pb.x) * 2 < a.size.x + b.size.x && Math.Abs(pa.y - pb.y) * 2 < a.size.y + b.size.y;
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
