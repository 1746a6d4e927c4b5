// A plain stand-in for the Unity engine, which can't be had here: only the types and members that
// src/ calls, and Engine, which runs the engine's loop for the example. What a player would see or
// hear (a Text set, a clip played, Debug.Log) is printed to the console.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static float Distance(Vector3 a, Vector3 b) { Vector3 d = a - b; return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        // Unity's order: z first, then x, then y.
        public static Quaternion Euler(Vector3 e) => Axis(0, 1, 0, e.y) * Axis(1, 0, 0, e.x) * Axis(0, 0, 1, e.z);

        private static Quaternion Axis(float x, float y, float z, float degrees)
        {
            float s = (float)Math.Sin(degrees * Math.PI / 360), c = (float)Math.Cos(degrees * Math.PI / 360);
            return new Quaternion(x * s, y * s, z * s, c);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 57.29578f;
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        public static float time;
    }

    /// <summary>The example feeds the mouse; a press or release lasts one step.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool Pressed, Released;
        /// <summary>
        /// The button argument is ignored here, so any button reports the one press, whereas Unity
        /// keeps each mouse button apart.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => Pressed;
        public static bool GetMouseButtonUp(int button) => Released;
    }

    public enum ForceMode { Force, Impulse }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2 }

    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// Only a GameObject's own flag is checked by the engine, so destroying a component here
        /// does nothing, while Unity removes that component.
        /// </summary>
        public static void Destroy(Object obj) => obj.destroyed = true;

        public static GameObject Instantiate(GameObject original)
        {
            GameObject clone = new GameObject(original.name + "(Clone)") { tag = original.tag, activeSelf = original.activeSelf };
            clone.transform.position = original.transform.position;
            clone.transform.rotation = original.transform.rotation;
            foreach (Component c in original.components)
                clone.components.Add(c.Clone(clone));
            return clone;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        public readonly Transform transform = new Transform();
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name) { this.name = name; Engine.Objects.Add(this); }

        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string value) => tag == value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Awake is never called in this stub, though Unity calls it inside AddComponent.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        /// <summary>
        /// A tag that is not defined gives null here, while Unity throws for a tag missing from its
        /// tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Objects.Find(o => o.activeSelf && !o.destroyed && o.tag == tag);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
    }

    public class Transform
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public void LookAt(Transform target)
        {
            Vector3 d = target.position - position;
            float flat = (float)Math.Sqrt(d.x * d.x + d.z * d.z);
            rotation = Quaternion.Euler(new Vector3(-Mathf.Atan2(d.y, flat) * Mathf.Rad2Deg, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0));
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component Clone(GameObject owner)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = owner;
            return c;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs to the first yield now; the engine resumes it on simulated time.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
        /// <summary>
        /// The engine's physics never reads constraints, so FreezePositionX does not stop motion
        /// along x, as it would in Unity.
        /// </summary>
        public RigidbodyConstraints constraints;
        public float mass = 1;
        internal Vector3 force;

        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Impulse) velocity += f * (1 / mass);
            else force += f;
        }

        public void AddRelativeForce(Vector3 f, ForceMode mode = ForceMode.Force) => AddForce(transform.rotation * f, mode);
    }

    public class ConstantForce : Behaviour
    {
        public Vector3 force;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    /// <summary>An axis-aligned box around its object's position.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 size;

        internal bool Contains(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return Math.Abs(d.x) <= size.x / 2 && Math.Abs(d.y) <= size.y / 2 && Math.Abs(d.z) <= size.z / 2;
        }
    }

    public class Collision
    {
        public readonly GameObject gameObject;
        public Collision(GameObject gameObject) { this.gameObject = gameObject; }
    }

    /// <summary>A sound; the stand-in has no audio data.</summary>
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() => Console.WriteLine("[sound] " + clip.name);
    }

    /// <summary>
    /// The engine's loop in fixed steps of 0.02 s, in Unity's order, over the objects made so far.
    /// The ball is a point; a box it enters calls OnTriggerEnter or OnCollisionEnter once per contact,
    /// and a solid box stops it.
    /// </summary>
    public static class Engine
    {
        public const float StepSeconds = 0.02f;
        public static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        private static readonly HashSet<(Rigidbody, Collider)> touching = new HashSet<(Rigidbody, Collider)>();
        private static readonly List<(MonoBehaviour owner, IEnumerator routine, float wake)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        private static int steps;

        public static void Clear()
        {
            Objects.Clear(); started.Clear(); touching.Clear(); routines.Clear();
            steps = 0;
            Time.time = 0;
        }

        private static bool Live(Component c) => c.gameObject.activeSelf && !c.gameObject.destroyed && (!(c is Behaviour b) || b.enabled);

        private static List<T> All<T>() => Objects.SelectMany(o => o.components.OfType<T>()).ToList();

        private static void Send(string message)
        {
            foreach (MonoBehaviour b in All<MonoBehaviour>().Where(b => started.Contains(b) && Live(b)))
                Call(b, message);
        }

        private static void Call(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { m?.Invoke(b, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        public static void Step()
        {
            foreach (MonoBehaviour b in All<MonoBehaviour>().Where(Live).ToList())
                if (started.Add(b)) Call(b, "Start");
            Send("FixedUpdate");
            Physics();
            Send("Update");
            // Only destroyed owners end their coroutines here; Unity also stops a coroutine when
            // its GameObject is deactivated.
            foreach (var r in routines.ToList())
                if (Time.time >= r.wake && routines.Remove(r) && !r.owner.gameObject.destroyed)
                    Resume(r.owner, r.routine);
            Send("LateUpdate");
            Objects.RemoveAll(o => o.destroyed);
            Input.Pressed = Input.Released = false;
            Time.time = ++steps * StepSeconds;
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((owner, routine, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0)));
        }

        private static void Physics()
        {
            List<BoxCollider> boxes = All<BoxCollider>().Where(Live).ToList();
            // Contacts here need no collider on the moving body, while Unity fires collision and
            // trigger messages only when both objects have colliders.
            foreach (Rigidbody body in All<Rigidbody>().Where(r => Live(r) && !r.isKinematic))
            {
                ConstantForce cf = body.GetComponent<ConstantForce>();
                Vector3 pull = body.force + (cf != null && cf.enabled ? cf.force : Vector3.zero);
                body.velocity += pull * (StepSeconds / body.mass) + new Vector3(0, body.useGravity ? -9.81f * StepSeconds : 0, 0);
                body.force = Vector3.zero;
                Vector3 next = body.transform.position + body.velocity * StepSeconds;
                bool stopped = false;
                foreach (BoxCollider box in boxes)
                {
                    if (!box.Contains(next)) { touching.Remove((body, box)); continue; }
                    stopped |= !box.isTrigger;
                    if (!touching.Add((body, box))) continue;
                    foreach (MonoBehaviour b in body.gameObject.components.OfType<MonoBehaviour>())
                        if (box.isTrigger) Call(b, "OnTriggerEnter", box);
                        else Call(b, "OnCollisionEnter", new Collision(box.gameObject));
                }
                if (stopped) body.velocity = Vector3.zero;
                else body.transform.position = next;
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        private string value;
        public string text
        {
            get => value;
            set { this.value = value; Console.WriteLine($"[{gameObject.name}] {value}"); }
        }
    }
}
