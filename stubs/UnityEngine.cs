// Stand-in for Unity's UnityEngine (4.x API): a plain scene, components and player loop, only what the game's scripts call, plus Engine, Input.Press and Resources.Store for the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public static Object Instantiate(Object original)
        {
            // Unity clones any Object; this stub copies only GameObjects, fails the cast on
            // anything else, and puts the copy at the scene root.
            GameObject prefab = (GameObject)original;
            return prefab.Copy(null, prefab.name + "(Clone)");
        }

        public static void Destroy(Object obj)
        {
            // Here destroying a component removes it at once and a GameObject is ignored; Unity
            // destroys both, after the current frame's update.
            Component component = obj as Component;
            if (component != null) component.gameObject.components.Remove(component);
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public string name;
        public string tag = "Untagged";
        public bool activeSelf = true;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        /// <summary>
        /// Unlike Unity, this stub only sets the flag and calls no OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Unity runs Awake and OnEnable on an added script; this stub calls neither, and Start
            // waits for the next Engine.Frame.
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string name)
        {
            return scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag gives an empty array here, where Unity throws.
            return scene.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }

        internal GameObject Copy(Transform parent, string copyName)
        {
            GameObject copy = new GameObject(copyName);
            copy.tag = tag;
            copy.activeSelf = activeSelf;
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.rotation = transform.rotation;
            foreach (Component component in components.Where(c => c != transform)) copy.components.Add(component.CopyTo(copy));
            foreach (Transform child in transform.children) child.gameObject.Copy(copy.transform, child.gameObject.name);
            return copy;
        }

        internal void LeaveScene()
        {
            scene.Remove(this);
            foreach (Transform child in transform.children) child.gameObject.LeaveScene();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal Component CopyTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion rotation;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
                position = world;
            }
        }

        public Vector3 position
        {
            // Positions are only summed along the parents; Unity also applies each parent's
            // rotation and scale.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        /// <summary>
        /// Local angles equal world angles here; in Unity they are relative to the parent.
        /// </summary>
        public Vector3 localEulerAngles
        {
            get { return eulerAngles; }
            set { eulerAngles = value; }
        }

        public Transform Find(string name)
        {
            // This finds only direct children by exact name; Unity also accepts paths such as a/b.
            return children.FirstOrDefault(t => t.gameObject.name == name);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Step(routine);
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        /// <summary>
        /// The aspect is fixed here; Unity derives it from the screen or render target.
        /// </summary>
        public float aspect = 16f / 9f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider { }

    public class WheelCollider : Collider { }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// A fixed 1 by 1 by 1 box at the position, not the mesh's bounds as in Unity.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, new Vector3(1f, 1f, 1f)); } }
    }

    public class MeshRenderer : Renderer { }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 1, FreezePositionZ = 2, FreezeRotation = 4 }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public RigidbodyConstraints constraints;
    }

    public struct JointSpring
    {
        public float spring;
        public float damper;
    }

    public struct JointLimits
    {
        public float min;
        public float max;
    }

    public class HingeJoint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 axis;
        public bool useSpring;
        public JointSpring spring;
        public bool useLimits;
        public JointLimits limits;
    }

    public class Texture2D : Object { }

    public class HideInInspector : Attribute { }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float sqrMagnitude { get { return x * x + y * y + z * z; } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public override string ToString()
        {
            return "(" + x + ", " + y + ", " + z + ")";
        }
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z)
        {
            Quaternion q;
            q.eulerAngles = new Vector3((x % 360f + 360f) % 360f, (y % 360f + 360f) % 360f, (z % 360f + 360f) % 360f);
            return q;
        }
    }

    public struct Plane
    {
        public Vector3 normal;
        public float distance;
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }
    }

    public static class GeometryUtility
    {
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Vector3 angles = camera.transform.eulerAngles;
            Vector3 forward = Rotate(new Vector3(0f, 0f, 1f), angles);
            Vector3 right = Rotate(new Vector3(1f, 0f, 0f), angles);
            Vector3 up = Rotate(new Vector3(0f, 1f, 0f), angles);
            float v = (float)Math.Tan(camera.fieldOfView * Math.PI / 360.0);
            float h = v * camera.aspect;
            Vector3 eye = camera.transform.position;
            return new Plane[]
            {
                Through(eye, right + forward * h),
                Through(eye, forward * h - right),
                Through(eye, up + forward * v),
                Through(eye, forward * v - up),
                Through(eye + forward * camera.nearClipPlane, forward),
                Through(eye + forward * camera.farClipPlane, forward * -1f)
            };
        }

        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (Plane p in planes)
            {
                Vector3 n = p.normal, e = bounds.extents;
                if (Dot(n, bounds.center) + Math.Abs(n.x) * e.x + Math.Abs(n.y) * e.y + Math.Abs(n.z) * e.z + p.distance < 0f) return false;
            }
            return true;
        }

        static Plane Through(Vector3 point, Vector3 inward)
        {
            Plane p;
            p.normal = inward * (1f / (float)Math.Sqrt(Dot(inward, inward)));
            p.distance = -Dot(p.normal, point);
            return p;
        }

        static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        static Vector3 Rotate(Vector3 v, Vector3 degrees)
        {
            double z = degrees.z * Math.PI / 180.0, x = degrees.x * Math.PI / 180.0, y = degrees.y * Math.PI / 180.0;
            v = new Vector3((float)(v.x * Math.Cos(z) - v.y * Math.Sin(z)), (float)(v.x * Math.Sin(z) + v.y * Math.Cos(z)), v.z);
            v = new Vector3(v.x, (float)(v.y * Math.Cos(x) - v.z * Math.Sin(x)), (float)(v.y * Math.Sin(x) + v.z * Math.Cos(x)));
            return new Vector3((float)(v.x * Math.Cos(y) + v.z * Math.Sin(y)), v.y, (float)(v.z * Math.Cos(y) - v.x * Math.Sin(y)));
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180.0 / Math.PI);

        public static float Atan2(float y, float x)
        {
            return (float)Math.Atan2(y, x);
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for the process; Unity writes them to disk.
        /// </summary>
        static Dictionary<string, int> ints = new Dictionary<string, int>();

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }

        public static int GetInt(string key)
        {
            return ints.GetValueOrDefault(key);
        }
    }

    public static class Application
    {
        public static string loadedLevelName;
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public enum KeyCode { Space }

    public static class Input
    {
        internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static void Press(KeyCode key)
        {
            pressed.Add(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }
    }

    public static class Resources
    {
        static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Store(string path, GameObject prefab)
        {
            prefab.LeaveScene();
            assets[path] = prefab;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            // The type argument is ignored; Unity returns only an asset of that type.
            return assets.GetValueOrDefault(path);
        }
    }

    public static class Engine
    {
        static float time;
        static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static Dictionary<IEnumerator, float> routines = new Dictionary<IEnumerator, float>();

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            Input.down = Input.pressed;
            Input.pressed = new HashSet<KeyCode>();
            KeyValuePair<IEnumerator, float>[] waiting = routines.ToArray();
            MonoBehaviour[] live = GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToArray();
            // Only Start and FixedUpdate are called, then due coroutines; Unity also runs Awake,
            // OnEnable, Update, LateUpdate and more.
            foreach (MonoBehaviour b in live) if (started.Add(b)) Call(b, "Start");
            foreach (MonoBehaviour b in live) Call(b, "FixedUpdate");
            foreach (KeyValuePair<IEnumerator, float> r in waiting) if (r.Value <= time) Step(r.Key);
        }

        public static void Clear()
        {
            GameObject.scene.Clear();
            started.Clear();
            routines.Clear();
            Input.pressed.Clear();
        }

        internal static void Step(IEnumerator routine)
        {
            routines.Remove(routine);
            if (!routine.MoveNext()) return;
            WaitForSeconds wait = routine.Current as WaitForSeconds;
            routines[routine] = wait == null ? time : time + wait.seconds;
        }

        static void Call(MonoBehaviour behaviour, string method)
        {
            MethodInfo m = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null) m.Invoke(behaviour, null);
        }
    }
}
