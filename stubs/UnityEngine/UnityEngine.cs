// Stand-in for the Unity engine: only the members that the scripts, the example and the tests call, a frame loop,
// plain box physics, key input and scenes, without rendering. Engine is the stand-in's own, not Unity's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new();
        internal static string scene, nextScene;
        static List<(MonoBehaviour owner, IEnumerator routine, float due)> coroutines = new();

        public static void Reset(string sceneName)
        {
            objects.Clear();
            coroutines.Clear();
            Input.held.Clear();
            Time.time = 0;
            (scene, nextScene) = (sceneName, null);
        }

        public static List<GameObject> Active() => objects.Where(o => o.activeSelf && !o.destroyed).ToList();

        internal static List<T> All<T>() => Active().SelectMany(o => o.components.OfType<T>()).ToList();

        public static void Step(params KeyCode[] held)
        {
            (Input.last, Input.held) = (Input.held, new HashSet<KeyCode>(held));
            Time.time += Time.deltaTime;
            foreach (var b in All<MonoBehaviour>().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            Message("FixedUpdate");
            Physics2D.Simulate();
            Message("Update");
            foreach (var c in coroutines.Where(c => Time.time >= c.due - 1e-4f).ToList())
            {
                coroutines.Remove(c);
                Run(c.owner, c.routine);
            }
            var cameras = All<Camera>();
            foreach (var o in Active())
            {
                bool seen = cameras.Any(c => c.Sees(o.transform.position));
                if (o.visible && !seen)
                {
                    Send(o, "OnBecameInvisible");
                }
                o.visible = seen;
            }
            if (nextScene != null)
            {
                objects.ForEach(Object.Destroy);
                objects.Clear();
                (scene, nextScene) = (nextScene, null);
            }
        }

        public static void Send(GameObject target, string message, params object[] args)
        {
            foreach (var b in target.components.OfType<MonoBehaviour>().ToList())
            {
                Call(b, message, args);
            }
        }

        static void Message(string message) => All<MonoBehaviour>().Where(b => b.started).ToList().ForEach(b => Call(b, message));

        internal static void Call(MonoBehaviour b, string message, params object[] args)
        {
            var method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (b != null && method != null)
            {
                method.Invoke(b, method.GetParameters().Length == 0 ? null : args);
            }
        }

        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner != null && routine.MoveNext())
            {
                coroutines.Add((owner, routine, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0)));
            }
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // The copy here is always active, even when it is made from an inactive template,
            // unlike Unity, which keeps the original's active state.
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            (copy.transform.position, copy.transform.rotation) = (position, rotation);
            foreach (var c in original.components)
            {
                var clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // The flag is set at once, so the object compares equal to null in the same frame,
            // unlike Unity, which destroys it at the end of the frame.
            obj.destroyed = true;
            (obj as GameObject)?.components.ForEach(c => c.destroyed = true);
        }

        public static T FindObjectOfType<T>() where T : Object => Engine.All<T>().FirstOrDefault();

        static bool Gone(Object o) => (object)o == null || o.destroyed;

        public static bool operator ==(Object a, Object b) => Gone(a) && Gone(b) || (object)a == b;

        public static bool operator !=(Object a, Object b) => !(a == b);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf { get; private set; } = true;
        internal List<Component> components = new();
        internal bool visible;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(o => o.name == name);

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value) => activeSelf = value;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);

        public void Invoke(string methodName, float time) => StartCoroutine(Later(methodName, time));

        IEnumerator Later(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Call(this, methodName);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 right => System.Numerics.Vector3.Transform(System.Numerics.Vector3.UnitX, rotation.numerics) is var r ? new(r.X, r.Y, r.Z) : default;

        public void Rotate(float x, float y, float z) => rotation = new(rotation.numerics * Quaternion.Euler(x, y, z).numerics);
    }

    public record struct Vector2(float x, float y)
    {
        public static Vector2 up => new(0, 1);
        public static Vector2 down => new(0, -1);
        public static Vector2 right => new(1, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : default;

        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);

        public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);

        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);

        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
    }

    public record struct Vector3(float x, float y, float z)
    {
        /// <summary>
        /// The z component is dropped here, unlike Unity, which normalizes all three.
        /// </summary>
        public Vector3 normalized => ((Vector2)this).normalized;

        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public record struct Quaternion(float x, float y, float z, float w)
    {
        public static Quaternion identity => new(0, 0, 0, 1);
        internal System.Numerics.Quaternion numerics => new(x, y, z, w);

        internal Quaternion(System.Numerics.Quaternion q) : this(q.X, q.Y, q.Z, q.W)
        {
        }

        // Unity's order: about z, then x, then y.
        public static Quaternion Euler(float x, float y, float z) => new(System.Numerics.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180, x * MathF.PI / 180, z * MathF.PI / 180));
    }

    public static class Mathf
    {
        public static float Floor(float f) => MathF.Floor(f);

        public static float Abs(float f) => Math.Abs(f);

        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);

        public static float Min(float a, float b) => Math.Min(a, b);
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color red => new(1, 0, 0, 1);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        /// <summary>
        /// Fixed here at 0.02, so every Step is 0.02 s, whereas in Unity deltaTime is the measured
        /// time of the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        LeftArrow, RightArrow, UpArrow, DownArrow, Space, Z, X
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new(), last;

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !last.Contains(key);
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Animator : Component
    {
        public float speed = 1;
    }

    public class Sprite : Object
    {
    }

    public static class Gizmos
    {
        public static Color color;

        /// <summary>
        /// Prints a line instead of drawing; the host and the tests read that line.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius) => Console.WriteLine($"Gizmos: wire sphere {color} at {center} radius {radius}");
    }

    // Orthographic, size 5 at 16:9.
    public class Camera : Component
    {
        /// <summary>
        /// Visibility here tests only the object's position, unlike Unity, which uses renderer
        /// bounds.
        /// </summary>
        internal bool Sees(Vector3 p) => Math.Abs(p.x - transform.position.x) <= 5 * 16 / 9f && Math.Abs(p.y - transform.position.y) <= 5;
    }

    public enum ForceMode2D
    {
        Force, Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1, gravityScale = 1;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) => velocity += force * ((mode == ForceMode2D.Impulse ? 1 : Time.deltaTime) / mass);
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new(1, 1);
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new(0, -9.81f);
        static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) => Engine.All<BoxCollider2D>().Where(b => Distance(b, point) <= radius).ToArray();

        /// <summary>
        /// Only 11 evenly spaced points along the ray are tested, and the first box in object order
        /// that holds one is returned, unlike Unity, which finds the nearest hit along the whole
        /// ray.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => new()
        {
            collider = Engine.All<BoxCollider2D>().FirstOrDefault(b => Enumerable.Range(0, 11).Any(i => Distance(b, origin + direction * (distance * i / 10)) == 0))
        };

        static float Distance(BoxCollider2D box, Vector2 point) => Overlap(box, point, default) is var o ? new Vector2(Math.Min(o.x, 0), Math.Min(o.y, 0)).magnitude : 0;

        // How far two boxes overlap on each axis: negative where they are apart.
        static Vector2 Overlap(BoxCollider2D a, Vector2 center, Vector2 size) =>
            new((a.size.x + size.x) / 2 - Math.Abs(a.transform.position.x - center.x), (a.size.y + size.y) / 2 - Math.Abs(a.transform.position.y - center.y));

        // Moves the bodies, keeps them out of static boxes, sends the enter messages.
        internal static void Simulate()
        {
            var boxes = Engine.All<BoxCollider2D>();
            foreach (var rb in Engine.All<Rigidbody2D>())
            {
                rb.velocity += gravity * (rb.gravityScale * Time.deltaTime);
                rb.transform.position = (Vector2)rb.transform.position + rb.velocity * Time.deltaTime;
                var box = rb.GetComponent<BoxCollider2D>();
                foreach (var wall in boxes.Where(w => box != null && !box.isTrigger && !w.isTrigger && w.GetComponent<Rigidbody2D>() == null))
                {
                    Vector2 p = rb.transform.position, o = Overlap(wall, p, box.size), w = wall.transform.position;
                    if (o.x > 0 && o.y > 0)
                    {
                        bool vertical = o.y < o.x;
                        rb.transform.position = vertical ? new Vector2(p.x, p.y + (p.y > w.y ? o.y : -o.y)) : new Vector2(p.x + (p.x > w.x ? o.x : -o.x), p.y);
                        rb.velocity = vertical ? new Vector2(rb.velocity.x, 0) : new Vector2(0, rb.velocity.y);
                    }
                }
            }
            var touching = boxes.SelectMany((a, i) => boxes.Skip(i + 1).Where(b => Overlap(a, b.transform.position, b.size) is var o && o.x > -0.01f && o.y > -0.01f).Select(b => (a, b))).ToHashSet();
            foreach (var (a, b) in touching.Except(contacts).ToList())
            {
                Enter(a, b);
                Enter(b, a);
            }
            contacts = touching;
        }

        /// <summary>
        /// Messages are sent here for any two touching boxes, even if neither has a Rigidbody2D,
        /// which Unity requires.
        /// </summary>
        static void Enter(BoxCollider2D self, BoxCollider2D other) => Engine.Send(self.gameObject, self.isTrigger || other.isTrigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D",
            self.isTrigger || other.isTrigger ? other : new Collision2D { gameObject = other.gameObject });
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.SceneManagement
{
    public record struct Scene(string name);

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.nextScene = sceneName;

        public static Scene GetActiveScene() => new(Engine.scene);
    }
}
