// Stand-in for the Unity engine, which can't run here: the object model, the player loop that the
// host drives (Host), transforms, math handed on to System.Numerics, time, input, GUI, rendering
// settings, physics and resources. Only the members the scripts in src/ call, plus the host's few.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        /// <summary>
        /// Only a GameObject can be copied here, and its components are shallow MemberwiseClone
        /// copies that share referenced objects and lists, where Unity instantiates any Object and
        /// deep-copies serialized fields.
        /// </summary>
        public static Object Instantiate(Object original) => Copy((GameObject)original, original.name + "(Clone)", null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject copy = (GameObject)Instantiate(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return (T)(Object)copy;
        }

        static GameObject Copy(GameObject original, string name, Transform parent)
        {
            GameObject copy = new GameObject(name);
            copy.activeSelf = original.activeSelf;
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            // The first component is the Transform, made with the new object.
            foreach (Component component in original.components.Skip(1))
            {
                copy.Attach((Component)component.MemberwiseClone());
            }
            foreach (Transform child in original.transform)
            {
                Copy(child.gameObject, child.name, copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// The object goes at the start of the first frame whose time has reached the delay, and no
        /// OnDisable or OnDestroy is sent, where Unity destroys after the current frame's updates
        /// and sends both.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) => Host.doomed.Add((obj, Time.time + t));

        internal virtual void Kill() => destroyed = true;
    }

    public class ScriptableObject : Object
    {
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.scene.Add(this);
        }

        /// <summary>
        /// Only this object's own enabled scripts get OnEnable or OnDisable, and only once awake,
        /// where Unity also notifies the children and runs Awake on first activation.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            activeSelf = value;
            foreach (Behaviour behaviour in components.OfType<Behaviour>().ToList())
            {
                if (behaviour.awake && behaviour.enabled)
                {
                    behaviour.Send(value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type) => Attach((Component)Activator.CreateInstance(type));

        /// <summary>
        /// Awake waits for the next Host.Frame, where Unity calls Awake and OnEnable inside
        /// AddComponent on an active object.
        /// </summary>
        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is Behaviour behaviour)
            {
                behaviour.awake = behaviour.started = false;
                Host.added.Add(behaviour);
            }
            return component;
        }

        /// <summary>Calls the method, public or not, on each script of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A method that no script has is silently skipped, where Unity's default logs a
            // no-receiver error.
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
            {
                script.Send(methodName, value);
            }
        }

        internal override void Kill()
        {
            base.Kill();
            Host.scene.Remove(this);
            transform.parent?.children.Remove(transform);
            foreach (Component component in components)
            {
                component.destroyed = true;
            }
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.Kill();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal object Send(string method, object arg = null)
        {
            MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
        }
    }

    public class Behaviour : Component
    {
        bool on = true;
        internal bool awake, started;
        internal bool live => on && !destroyed && gameObject.activeInHierarchy;

        public bool enabled
        {
            get => on;
            set
            {
                if (on != value)
                {
                    on = value;
                    if (awake && gameObject.activeInHierarchy)
                    {
                        Send(value ? "OnEnable" : "OnDisable");
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the first step at once, then one step a frame.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // Whatever a step yields is ignored, so a WaitForSeconds or a nested routine still
            // lasts one frame, where Unity honours them.
            if (routine.MoveNext())
            {
                Host.coroutines.Add((this, routine));
            }
        }

        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Send(methodName));
    }

    /// <summary>The host's side of the player loop: each call of Frame runs one frame.</summary>
    public static class Host
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Behaviour> added = new List<Behaviour>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        internal static readonly List<(Object obj, float time)> doomed = new List<(Object, float)>();

        /// <summary>Starts the player anew: an empty scene and the clock at zero.</summary>
        public static void Reset()
        {
            foreach (GameObject go in scene.ToList())
            {
                go.Kill();
            }
            added.Clear();
            coroutines.Clear();
            doomed.Clear();
            Time.time = 0;
            Input.held = Input.last = new KeyCode[0];
        }

        public static void Frame(float deltaTime, params KeyCode[] held)
        {
            Time.deltaTime = Time.unscaledDeltaTime = deltaTime;
            Time.time += deltaTime;
            Input.last = Input.held;
            Input.held = held;
            GUI.labels.Clear();
            foreach (var d in doomed.Where(d => d.time <= Time.time).ToList())
            {
                doomed.Remove(d);
                d.obj.Kill();
            }
            // Added since the last frame, as at a scene's load: Awake, then OnEnable.
            foreach (Behaviour b in added.Where(b => !b.destroyed && b.gameObject.activeInHierarchy).ToList())
            {
                added.Remove(b);
                b.awake = true;
                b.Send("Awake");
                if (b.live)
                {
                    b.Send("OnEnable");
                }
            }
            // Coroutines started in this frame take their next step in the next one.
            var started = coroutines.ToList();
            // No FixedUpdate is sent here, where Unity calls it at a fixed physics step.
            Call("Start");
            Call("Update");
            foreach (var c in started)
            {
                if (c.owner.destroyed || (c.owner.gameObject.activeInHierarchy && !c.routine.MoveNext()))
                {
                    coroutines.Remove(c);
                }
            }
            Call("LateUpdate");
            Call("OnGUI");
        }

        static void Call(string method)
        {
            foreach (Behaviour b in scene.SelectMany(g => g.components).OfType<Behaviour>().ToList())
            {
                // Start goes once to those not started yet; the rest to those started.
                if (b.live && b.awake && b.started != (method == "Start"))
                {
                    b.started = true;
                    b.Send(method);
                }
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        N.Matrix4x4 World => N.Matrix4x4.CreateScale(localScale) * N.Matrix4x4.CreateFromQuaternion(localRotation)
            * N.Matrix4x4.CreateTranslation(localPosition) * (parentTransform?.World ?? N.Matrix4x4.Identity);

        public Matrix4x4 localToWorldMatrix => new Matrix4x4 { matrix = World };

        public Transform parent { get => parentTransform; set => SetParent(value); }

        /// <summary>Keeps the world position and rotation.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }

        public Vector3 position
        {
            get => World.Translation;
            set
            {
                N.Matrix4x4.Invert(parentTransform?.World ?? N.Matrix4x4.Identity, out N.Matrix4x4 toLocal);
                localPosition = N.Vector3.Transform(value, toLocal);
            }
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : N.Quaternion.Inverse(parentTransform.rotation) * value.value;
        }

        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Transform GetChild(int index) => children[index];

        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public struct Matrix4x4
    {
        internal N.Matrix4x4 matrix;

        public Vector3 GetPosition() => matrix.Translation;
    }

    public struct Vector2(float x, float y)
    {
        public float x = x, y = y;

        public static Vector2 zero => new Vector2(0, 0);
    }

    public struct Vector3(float x, float y, float z)
    {
        public float x = x, y = y, z = z;

        public static Vector3 zero => new Vector3(0, 0, 0);

        public static implicit operator N.Vector3(Vector3 v) => new N.Vector3(v.x, v.y, v.z);
        public static implicit operator Vector3(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => N.Vector3.Add(a, b);
        public static Vector3 operator -(Vector3 a, Vector3 b) => N.Vector3.Subtract(a, b);
        public static Vector3 operator *(Vector3 a, float d) => N.Vector3.Multiply(a, d);
        public static float Distance(Vector3 a, Vector3 b) => N.Vector3.Distance(a, b);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => N.Vector3.Lerp(a, b, Mathf.Clamp(t, 0, 1));
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        const float Radians = MathF.PI / 180;
        internal N.Quaternion value;

        public static implicit operator N.Quaternion(Quaternion q) => q.value;
        public static implicit operator Quaternion(N.Quaternion q) => new Quaternion { value = q };
        public static Quaternion identity => N.Quaternion.Identity;
        public static Quaternion operator *(Quaternion a, Quaternion b) => a.value * b.value;

        /// <summary>Unity's order: z first, then x, then y.</summary>
        public static Quaternion Euler(Vector3 euler) => N.Quaternion.CreateFromYawPitchRoll(euler.y * Radians, euler.x * Radians, euler.z * Radians);

        /// <summary>A zero forward gives the identity.</summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            if (forward.x == 0 && forward.y == 0 && forward.z == 0)
            {
                return identity;
            }
            N.Vector3 z = N.Vector3.Normalize(forward);
            N.Vector3 x = N.Vector3.Normalize(N.Vector3.Cross(N.Vector3.UnitY, z));
            N.Vector3 y = N.Vector3.Cross(z, x);
            return N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1));
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => N.Quaternion.Slerp(a, b, Mathf.Clamp(t, 0, 1));

        /// <summary>Each angle in degrees, from 0 to 360.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                N.Quaternion q = value;
                float x = MathF.Asin(Mathf.Clamp(2 * (q.W * q.X - q.Y * q.Z), -1, 1));
                float y = MathF.Atan2(2 * (q.W * q.Y + q.X * q.Z), 1 - 2 * (q.X * q.X + q.Y * q.Y));
                float z = MathF.Atan2(2 * (q.W * q.Z + q.X * q.Y), 1 - 2 * (q.X * q.X + q.Z * q.Z));
                return new Vector3(Degrees(x), Degrees(y), Degrees(z));
            }
        }

        static float Degrees(float radians) => (radians / Radians + 360) % 360;
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();

        // Float: both ends can come out; int: the upper end can't.
        public static float Range(float min, float max) => min + (max - min) * source.Next(0x1000001) / 0x1000000;

        public static int Range(int min, int max) => source.Next(min, max);
    }

    public struct Color(float r, float g, float b, float a)
    {
        public float r = r, g = g, b = b, a = a;
        public static Color white => new Color(1, 1, 1, 1);

        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public struct Rect(float x, float y, float width, float height)
    {
        public float x = x, y = y, width = width, height = height;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        K,
        UpArrow,
        DownArrow
    }

    public static class Input
    {
        internal static KeyCode[] held = new KeyCode[0], last = new KeyCode[0];

        public static bool GetKey(KeyCode key) => held.Contains(key);

        /// <summary>Held in this frame and not in the one before.</summary>
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !last.Contains(key);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, where Unity reports the real screen or window size.
        /// </summary>
        public static int width = 1920, height = 1080;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class GUI
    {
        /// <summary>There is no screen: what OnGUI draws in a frame is kept here for the host.</summary>
        public static readonly List<(string text, GUIStyle style)> labels = new List<(string, GUIStyle)>();

        public static void Label(Rect position, string text, GUIStyle style) => labels.Add((text, style));
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public enum TextAnchor
    {
        UpperLeft
    }

    public class Camera : Behaviour
    {
        public bool allowHDR;

        /// <summary>The first camera in the scene.</summary>
        public static Camera main => Host.scene.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class Renderer : Component
    {
        /// <summary>
        /// A plain field, where Unity's renderer.material gives each renderer its own copy of the
        /// shared material on first read.
        /// </summary>
        public Material material;
        public Material[] materials => new[] { material };
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(int nameID) => floats.GetValueOrDefault(nameID);
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.GetValueOrDefault(name);
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => offsets.GetValueOrDefault(name);
    }

    public static class Shader
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static int PropertyToID(string name) => ids.TryGetValue(name, out int id) ? id : ids[name] = ids.Count;
    }

    public class Texture(int width, int height) : Object
    {
        public int width = width, height = height;
    }

    public class Texture2D(int width, int height) : Texture(width, height)
    {
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot };
    }

    public static class RenderSettings
    {
        public static Color ambientLight, fogColor;
        public static Material skybox;
        public static bool fog;
        public static float fogStartDistance, fogEndDistance;
    }

    public static class DynamicGI
    {
        /// <summary>No renderer here: there is no lighting to refresh.</summary>
        public static void UpdateEnvironment()
        {
        }
    }

    public class ReflectionProbe : Behaviour
    {
        public Vector3 size;
        public Rendering.ReflectionProbeMode mode;
        public Texture customBakedTexture;
    }

    public class ColorUsageAttribute : Attribute
    {
        public ColorUsageAttribute(bool showAlpha, bool hdr)
        {
        }
    }

    public static class Resources
    {
        /// <summary>Resources/path.asset beside the program; its first line names its class.</summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".asset");
            if (!File.Exists(file))
            {
                return null;
            }
            Object asset = (Object)Activator.CreateInstance(Type.GetType(File.ReadLines(file).First().Trim()));
            asset.name = path;
            return asset;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    }

    public enum ForceMode
    {
        Acceleration
    }

    public class Rigidbody : Component
    {
        public float maxAngularVelocity = 7;
        public Vector3 angularVelocity;

        /// <summary>The torque, turned by the body's rotation, over this frame; capped at maxAngularVelocity.</summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            // The body never turns and the mode argument is ignored: only angularVelocity changes,
            // where Unity's physics rotates the body each step and applies angular drag.
            N.Vector3 w = N.Vector3.Add(angularVelocity, N.Vector3.Transform(torque, transform.rotation) * Time.deltaTime);
            angularVelocity = w.Length() > maxAngularVelocity ? N.Vector3.Normalize(w) * maxAngularVelocity : w;
        }
    }

    public class Collider : Component
    {
    }

    public class Cloth : Component
    {
        public Vector3 externalAcceleration;
    }

    public class Animator : Behaviour
    {
        public string playing { get; private set; }

        /// <summary>
        /// Only the name is recorded; nothing plays and no state is looked up.
        /// </summary>
        public void Play(string stateName) => playing = stateName;
    }
}

namespace UnityEngine.Rendering
{
    public enum ReflectionProbeMode
    {
        Baked,
        Realtime,
        Custom
    }
}

namespace UnityEngine.Scripting
{
    public class PreserveAttribute : System.Attribute
    {
    }
}
