// Stand-in for the Unity engine: only what the game's scripts call, plus Host, which does the
// engine's part (frame step, lifecycle calls, box triggers, new scene). Nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static implicit operator bool(Object o) => o != null;

        /// <summary>
        /// Copies the object with its components; references between its own parts point at the
        /// copy's parts. A clone of an active original wakes at once.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            // The copy keeps the original's name, whereas Unity names a copy after its original
            // with "(Clone)" added.
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            var map = new Dictionary<object, object> { [original] = copy };
            foreach (var c in original.components)
            {
                var cc = (Component)((Object)c).MemberwiseClone();
                cc.gameObject = copy;
                if (cc is MonoBehaviour b)
                    b.awoken = b.started = false;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (var cc in copy.components)
                foreach (var f in cc.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (f.GetValue(cc) is object v && map.TryGetValue(v, out var mine))
                        f.SetValue(cc, mine);
            if (copy.activeSelf)
                Host.Wake(copy.components.OfType<MonoBehaviour>().ToList());
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = Instantiate(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Component =>
            Host.ActiveComponents().OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public readonly Transform transform = new Transform();
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Host.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf;

        public void SetActive(bool value)
        {
            // Switching an object off calls no OnDisable here, unlike Unity; switching it on calls
            // Awake where needed, then OnEnable.
            bool wakes = value && !activeSelf;
            activeSelf = value;
            if (wakes)
                Host.Wake(components.OfType<MonoBehaviour>().ToList());
        }

        /// <summary>
        /// Public fields of a [Serializable] class type start filled, as Unity's serializer leaves them.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            // The new component is not woken here: its Awake and OnEnable wait for the next
            // Host.Step, whereas Unity runs them inside AddComponent on an active object.
            var c = new T { gameObject = this };
            foreach (var f in typeof(T).GetFields())
                if (f.GetValue(c) == null && f.FieldType.IsDefined(typeof(SerializableAttribute), false) && f.FieldType.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            components.Add(c);
            return c;
        }

        // The stand-in has no child objects, so only the object's own components are searched.
        public T GetComponentInChildren<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Host.invokes.Add(new Host.Repeating { behaviour = this, method = methodName, next = Time.time + time, rate = repeatRate });
    }

    public class Transform
    {
        public Vector3 position;
        public Quaternion rotation;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    // Rotations here are only ever Euler angles, kept in 0-360 as Unity reports them.
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => new Quaternion();
        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion { eulerAngles = new Vector3((x % 360 + 360) % 360, (y % 360 + 360) % 360, (z % 360 + 360) % 360) };
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Abs(float f) => Math.Abs(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
    }

    public static class Input
    {
        // The host sets the touches of the coming frame.
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    // A box centred on its object.
    public class Collider2D : Component
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public bool isStopped => !isPlaying;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    /// <summary>
    /// Any parameter name is accepted and kept, and a trigger stays true; Unity's Animator only
    /// knows its controller's parameters and clears a trigger once a transition uses it.
    /// </summary>
    public class Animator : Component
    {
        public float speed = 1;
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetTrigger(string name) => parameters[name] = true;
    }

    /// <summary>
    /// isPlaying stays true until Stop, unlike Unity, where it turns false once a clip that does
    /// not loop has finished.
    /// </summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop, isPlaying;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>
    /// Linear between keys, flat beyond the ends.
    /// </summary>
    public class AnimationCurve
    {
        readonly List<Keyframe> list;

        /// <summary>
        /// Keys made from a time and a value alone are joined by straight lines here; in Unity they
        /// get flat tangents, so the curve eases in and out between them.
        /// </summary>
        public AnimationCurve(params Keyframe[] keys)
        {
            list = keys.OrderBy(k => k.time).ToList();
        }

        public Keyframe[] keys => list.ToArray();

        /// <summary>
        /// A key at a time already used is added beside the old one; Unity's AddKey returns -1 and
        /// adds nothing.
        /// </summary>
        public int AddKey(float time, float value)
        {
            int i = list.Count(k => k.time < time);
            list.Insert(i, new Keyframe(time, value));
            return i;
        }

        public void RemoveKey(int index) => list.RemoveAt(index);

        public float Evaluate(float time)
        {
            if (list.Count == 0)
                return 0;
            int i = list.Count(k => k.time <= time);
            if (i == 0)
                return list[0].value;
            if (i == list.Count)
                return list[i - 1].value;
            Keyframe a = list[i - 1], b = list[i];
            return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
        }
    }

    public struct GradientColorKey
    {
        public Color color;
    }

    public struct GradientAlphaKey
    {
        public float alpha;
    }

    public class Gradient
    {
        public GradientColorKey[] colorKeys;
        public GradientAlphaKey[] alphaKeys;
    }

    // Kept in a small text file in the working folder, so values survive a restart.
    public static class PlayerPrefs
    {
        public static string path = "PlayerPrefs.txt";

        static Dictionary<string, int> Load() => File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Load().TryGetValue(key, out int value) ? value : 0;

        /// <summary>
        /// Writes the file at once, whereas Unity keeps the value in memory until PlayerPrefs.Save
        /// or quitting.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            var all = Load();
            all[key] = value;
            File.WriteAllLines(path, all.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class LocalUser
    {
        // No sign-in service here: only a test's own call sets it.
        public bool authenticated;
    }

    // Stand-in for the social platform: keeps the best score reported per board while signed in.
    public static class Social
    {
        public static readonly LocalUser localUser = new LocalUser();
        public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (localUser.authenticated)
                scores[board] = Math.Max(score, scores.GetValueOrDefault(board));
            callback(localUser.authenticated);
        }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SerializeField : Attribute
    {
    }

    /// <summary>
    /// Does the engine's part: builds nothing itself, but runs frames over every object made.
    /// </summary>
    public static class Host
    {
        internal class Repeating
        {
            public MonoBehaviour behaviour;
            public string method;
            public float next, rate;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Repeating> invokes = new List<Repeating>();
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// Drops every object for a new scene and starts its clock at zero.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            invokes.Clear();
            touching.Clear();
            Input.touches = new Touch[0];
            Time.time = 0;
        }

        internal static IEnumerable<Component> ActiveComponents() => objects.Where(o => o.activeSelf).SelectMany(o => o.components);

        static List<MonoBehaviour> Active() => ActiveComponents().OfType<MonoBehaviour>().ToList();

        static void Call(MonoBehaviour b, string method, params object[] args)
        {
            if (b.gameObject.activeSelf)
                b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
        }

        // All Awakes before the OnEnables, so singletons are set.
        internal static void Wake(List<MonoBehaviour> behaviours)
        {
            foreach (var b in behaviours.Where(b => !b.awoken))
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            foreach (var b in behaviours)
                Call(b, "OnEnable");
        }

        /// <summary>
        /// Runs one frame of deltaTime seconds.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Wake(Active().Where(b => !b.awoken).ToList());
            foreach (var b in Active().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in Active())
                Call(b, "Update");
            foreach (var r in invokes.ToList())
                for (; r.next <= Time.time; r.next += r.rate)
                    Call(r.behaviour, r.method);
            // Triggers fire here after every Update and repeating invoke of the frame; in Unity
            // the physics step and OnTriggerEnter2D run before Update.
            Physics();
            foreach (var b in Active())
                Call(b, "LateUpdate");
        }

        // Bodies move by their velocity; a box that starts to overlap another sends OnTriggerEnter2D
        // to both objects' behaviours.
        static void Physics()
        {
            var colliders = ActiveComponents().OfType<Collider2D>().ToList();
            foreach (var body in ActiveComponents().OfType<Rigidbody2D>().ToList())
            {
                body.transform.position += new Vector3(body.velocity.x * Time.deltaTime, body.velocity.y * Time.deltaTime, 0);
                foreach (var mine in body.gameObject.components.OfType<Collider2D>())
                    foreach (var other in colliders.Where(c => c.gameObject != body.gameObject))
                    {
                        Vector3 a = mine.transform.position, b = other.transform.position;
                        bool overlap = Math.Abs(a.x - b.x) * 2 < mine.size.x + other.size.x && Math.Abs(a.y - b.y) * 2 < mine.size.y + other.size.y;
                        if (!overlap)
                            touching.Remove((mine, other));
                        else if (touching.Add((mine, other)))
                        {
                            foreach (var s in other.gameObject.components.OfType<MonoBehaviour>().ToList())
                                Call(s, "OnTriggerEnter2D", mine);
                            foreach (var s in body.gameObject.components.OfType<MonoBehaviour>().ToList())
                                Call(s, "OnTriggerEnter2D", other);
                        }
                    }
            }
        }
    }
}
