// Stand-in for the game engine (UnityEngine and the parts of its packages that src/ names): objects and
// hierarchies, the scene with its loop, plain math, and blank rendering, animation and physics parts.
// Only what src/ calls and what the example needs to play the plugin; no rendering is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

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

        public static Vector2 zero => new Vector2(0f, 0f);

        public void Normalize()
        {
            float m = (float)Math.Sqrt(x * x + y * y);
            if (m > 1e-5f)
            {
                x /= m;
                y /= m;
            }
            else
                x = y = 0f;
        }

        public static bool operator ==(Vector2 a, Vector2 b) => (a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) < 1e-10f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public override bool Equals(object o) => o is Vector2 v && this == v;
        public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode() << 2;
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);

        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => (float)Math.Sqrt(sqrMagnitude);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && this == v;
        public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2;

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public static float Angle(Vector3 a, Vector3 b)
        {
            // A zero-length argument normalizes to zero here, so the dot product is 0 and the
            // angle comes out as 90 degrees. Unity returns 0 when either vector is near zero
            // length.
            float d = Dot(a.normalized, b.normalized);
            return (float)(Math.Acos(Math.Max(-1f, Math.Min(1f, d))) * Mathf.Rad2Deg);
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = 2f * Vector3.Cross(u, v);
            return v + q.w * t + Vector3.Cross(u, t);
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double half = angle * Mathf.Deg2Rad / 2;
            Vector3 a = axis.normalized * (float)Math.Sin(half);
            return new Quaternion(a.x, a.y, a.z, (float)Math.Cos(half));
        }

        // Unity's order: z first, then x, then y.
        public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);

        /// <summary>
        /// This stub ignores upwards. The result is built only from the pitch and yaw of forward,
        /// so roll is always 0. Unity instead turns the result so that its up axis leans toward
        /// upwards.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Vector3 f = forward.normalized;
            return Euler((float)(-Math.Asin(f.y) * Mathf.Rad2Deg), (float)(Math.Atan2(f.x, f.z) * Mathf.Rad2Deg), 0f);
        }

        public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

        public Vector3 eulerAngles
        {
            get
            {
                Vector3 f = this * Vector3.forward;
                float pitch = (float)(-Math.Asin(Math.Max(-1f, Math.Min(1f, f.y))) * Mathf.Rad2Deg);
                float yaw = (float)(Math.Atan2(f.x, f.z) * Mathf.Rad2Deg);
                Quaternion roll = Inverse(Euler(pitch, yaw, 0f)) * this;
                float z = (float)(2 * Math.Atan2(roll.z, roll.w) * Mathf.Rad2Deg);
                return new Vector3(Mathf.Repeat(pitch, 360f), Mathf.Repeat(yaw, 360f), Mathf.Repeat(z, 360f));
            }
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f);
        public static Color clear => new Color(0f, 0f, 0f, 0f);
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180);
        public const float Rad2Deg = (float)(180 / Math.PI);

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Repeat(float t, float length) => t - (float)Math.Floor(t / length) * length;
    }

    public static class Time
    {
        internal static double now;
        /// <summary>
        /// Both time steps are fixed at 1/60 second in this stub and cannot be set. In Unity,
        /// fixedDeltaTime defaults to 0.02 and can be assigned, and deltaTime is the measured
        /// duration of the last frame.
        /// </summary>
        public static float fixedDeltaTime => 1f / 60f;
        public static float deltaTime => fixedDeltaTime;
    }

    public static class Debug
    {
        public static void LogWarning(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// NextDouble never returns 1, so this stub's range is [0, 1). Unity's Random.value is
        /// inclusive at both ends, so it can return 1.
        /// </summary>
        public static float value => (float)random.NextDouble();
    }

    public enum HideFlags
    {
        None = 0
    }

    public class Object
    {
        string objectName = "";
        internal bool destroyed;
        public HideFlags hideFlags;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        protected virtual Object Copy() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go)
                return Scene.Place(Scene.CopyTree(go), null, false, null) as T;
            // Any object other than a GameObject is copied member by member and left outside the
            // scene. Given a component, Unity instead clones that component's whole GameObject and
            // returns the matching component on the copy.
            Object copy = original.Copy();
            copy.destroyed = false;
            return (T)copy;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // In this stub the overloads taking a parent or a pose work only on GameObjects: a
            // component argument becomes null through the as cast. Unity would clone the
            // component's GameObject.
            return Scene.Place(Scene.CopyTree(original as GameObject), parent, false, null) as T;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Scene.Place(Scene.CopyTree(original as GameObject), parent, true, Tuple.Create(position, rotation)) as T;
        }

        /// <summary>
        /// With no delay, this stub destroys at once, unless a loop step is running and the object
        /// belongs to the scene. Unity always delays destruction until after the current Update
        /// loop.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj)
                Scene.Destroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj)
                Scene.DestroyNow(obj);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool sceneRoot;
        public int layer;

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (inScene)
            {
                sceneRoot = true;
                Scene.roots.Add(this);
            }
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool inScene => transform.root.gameObject.sceneRoot;
        internal bool live => inScene && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            bool parentLive = inScene && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
            if (!value && parentLive)
                Scene.Leave(this);
            activeSelf = value;
            if (value && parentLive)
                Scene.Enter(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObject = this;
            components.Add(component);
            if (live)
                Scene.Wake(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject g, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !g.activeSelf)
                return;
            found.AddRange(g.components.OfType<T>());
            foreach (Transform child in g.transform.children)
                Collect(child.gameObject, includeInactive, found);
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => parentTransform == null ? 0 : parentTransform.children.IndexOf(this);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            bool wasLive = gameObject.live;
            bool wasInScene = gameObject.inScene;
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            else if (gameObject.sceneRoot)
                Scene.roots.Remove(gameObject);
            gameObject.sceneRoot = false;
            parentTransform = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            else if (wasInScene)
            {
                gameObject.sceneRoot = true;
                Scene.roots.Add(gameObject);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            if (wasLive && !gameObject.live)
                Scene.Leave(gameObject);
            else if (!wasLive && gameObject.live)
                Scene.Enter(gameObject);
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.gameObject.name == part);
                if (current == null)
                    return null;
            }
            return current;
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                if (awoken && gameObject.live && this is MonoBehaviour)
                    Scene.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
    }

    // The scene and its bookkeeping: lifecycle messages, copies and destroys.
    internal static class Scene
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static bool stepping;
        static readonly List<KeyValuePair<Object, double>> pending = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

        internal static void Send(Component component, string message)
        {
            Type type = component.GetType();
            string key = type.FullName + "." + message;
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                messages[key] = method;
            }
            try
            {
                method?.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine($"{type.Name}.{message}: {e.InnerException}");
            }
        }

        internal static void Wake(Component component)
        {
            if (!(component is MonoBehaviour behaviour) || component.destroyed)
                return;
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.destroyed)
                Send(behaviour, "OnEnable");
        }

        static void Walk(GameObject g, Action<MonoBehaviour> action)
        {
            foreach (MonoBehaviour behaviour in g.components.OfType<MonoBehaviour>().ToArray())
                if (!behaviour.destroyed)
                    action(behaviour);
            foreach (Transform child in g.transform.children.ToArray())
                if (child.gameObject.activeSelf)
                    Walk(child.gameObject, action);
        }

        internal static void Enter(GameObject g) => Walk(g, Wake);

        internal static void Leave(GameObject g) => Walk(g, b =>
        {
            if (b.awoken && b.enabled)
                Send(b, "OnDisable");
        });

        internal static List<T> Live<T>() => roots.ToList().SelectMany(r => r.GetComponentsInChildren<T>()).ToList();

        internal static bool IsLive(Behaviour b) => !b.destroyed && b.enabled && b.gameObject.live;

        internal static void Step(string message)
        {
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
            {
                if (!IsLive(b))
                    continue;
                if (!b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
                if (message != null && IsLive(b))
                    Send(b, message);
            }
        }

        // A copy of the hierarchy outside the scene, its inner references pointing at the copies.
        internal static GameObject CopyTree(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyObject(original, null, map);
            // Every instance field of a component's own types is copied, including private and
            // non-serialized ones, and plain class instances are shared rather than duplicated.
            // Unity's Instantiate copies only serialized fields and gives fields of serializable
            // classes their own copies.
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
                if (pair.Key is Component && !(pair.Key is Transform))
                    for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                        foreach (FieldInfo field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                            field.SetValue(pair.Value, CopyValue(field.GetValue(pair.Key), map));
            return copy;
        }

        static GameObject CopyObject(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name, false) { layer = original.layer };
            if (!original.activeSelf)
                copy.SetActive(false);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            if (parent != null)
            {
                copy.transform.parentTransform = parent;
                parent.children.Add(copy.transform);
            }
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component component in original.components.Skip(1))
            {
                Component c = (Component)Activator.CreateInstance(component.GetType(), true);
                c.gameObject = copy;
                copy.components.Add(c);
                map[component] = c;
            }
            foreach (Transform child in original.transform.children)
                CopyObject(child.gameObject, copy.transform, map);
            return copy;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array array:
                    Array arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++)
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return arrayCopy;
                case System.Collections.IList list when value.GetType().IsGenericType:
                    System.Collections.IList listCopy = (System.Collections.IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                        listCopy.Add(CopyValue(item, map));
                    return listCopy;
            }
            Type type = value.GetType();
            if (!type.IsValueType || type.IsPrimitive || type.IsEnum)
                return value;
            object boxed = value;
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                field.SetValue(boxed, CopyValue(field.GetValue(boxed), map));
            return boxed;
        }

        internal static GameObject Place(GameObject copy, Transform parent, bool world, Tuple<Vector3, Quaternion> pose)
        {
            if (parent == null)
            {
                copy.sceneRoot = true;
                roots.Add(copy);
            }
            else
            {
                copy.transform.parentTransform = parent;
                parent.children.Add(copy.transform);
            }
            if (world)
            {
                copy.transform.position = pose.Item1;
                copy.transform.rotation = pose.Item2;
            }
            if (copy.live)
                Enter(copy);
            return copy;
        }

        internal static void Destroy(Object obj, float t)
        {
            GameObject owner = obj as GameObject ?? (obj as Component)?.gameObject;
            if (t <= 0f && (!stepping || owner == null || !owner.inScene))
                DestroyNow(obj);
            else
                pending.Add(new KeyValuePair<Object, double>(obj, Time.now + t - 1e-6));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject g)
            {
                if (g.live)
                    Leave(g);
                MarkDestroyed(g);
                if (g.transform.parentTransform != null)
                    g.transform.parentTransform.children.Remove(g.transform);
                else
                    roots.Remove(g);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.awoken && b.enabled && c.gameObject.live)
                    Send(b, "OnDisable");
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.components)
                c.destroyed = true;
            foreach (Transform child in g.transform.children)
                MarkDestroyed(child.gameObject);
        }

        internal static void DestroyDue()
        {
            foreach (KeyValuePair<Object, double> item in pending.Where(p => p.Value <= Time.now).ToList())
            {
                pending.Remove(item);
                if (item.Key)
                    DestroyNow(item.Key);
            }
        }

        internal static void Clear()
        {
            pending.Clear();
            foreach (GameObject root in roots.ToList())
                DestroyNow(root);
            Physics.ignored.Clear();
        }
    }

    // The host's loop: one step is Time.fixedDeltaTime.
    public static class Loop
    {
        public static void Step()
        {
            Time.now += Time.fixedDeltaTime;
            Scene.stepping = true;
            Scene.Step(null);
            Scene.Step("FixedUpdate");
            Scene.Step("Update");
            Scene.stepping = false;
            Scene.DestroyDue();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.fixedDeltaTime); i > 0; i--)
                Step();
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Only components found under the scene's roots are returned, inactive ones included, so
        /// asking for GameObject itself yields an empty array. Unity also returns assets and other
        /// loaded objects outside the scene, and it can return GameObjects.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Scene.roots.SelectMany(r => r.GetComponentsInChildren<T>(true)).ToArray();
    }

    public class AssetBundle : Object
    {
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // The placeholder bundle is a text list: "sprite NAME", or an object path and its component types.
        public static AssetBundle LoadFromStream(Stream stream)
        {
            AssetBundle bundle = new AssetBundle();
            Type[] types = typeof(AssetBundle).Assembly.GetTypes();
            foreach (string line in new StreamReader(stream, Encoding.UTF8).ReadToEnd().Split('\n').Select(l => l.Trim()))
            {
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#"))
                    continue;
                if (words[0] == "sprite")
                {
                    bundle.assets[words[1]] = Sprite.Create(new Texture2D(1, 1) { name = words[1] }, new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
                    continue;
                }
                string[] path = words[0].Split('/');
                if (!bundle.assets.TryGetValue(path[0], out Object asset))
                    bundle.assets[path[0]] = asset = new GameObject(path[0], false);
                Transform node = ((GameObject)asset).transform;
                foreach (string part in path.Skip(1))
                    node = node.Find(part) ?? new GameObject(part, false) { transform = { parent = node } }.transform;
                foreach (string typeName in words.Skip(1))
                {
                    Component component = node.gameObject.AddComponent(types.First(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t)));
                    if (component is Renderer renderer)
                        renderer.material = new Material((Shader)null) { mainTexture = new Texture2D(1, 1) { name = node.name } };
                }
            }
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object => assets.TryGetValue(name, out Object asset) ? asset as T : null;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        /// <summary>
        /// This stub ignores rect, pivot and pixelsPerUnit: the sprite keeps only the texture and
        /// takes its name. Unity builds the sprite from the given rect and pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) => new Sprite { texture = texture, name = texture.name };
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Shader shader;
        public string[] shaderKeywords;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            shaderKeywords = source.shaderKeywords;
            properties = new Dictionary<string, object>(source.properties);
        }

        public Texture mainTexture
        {
            get => properties.TryGetValue("_MainTex", out object t) ? t as Texture : null;
            set => SetTexture("_MainTex", value);
        }

        public void SetColor(string name, Color value) => properties[name] = value;
        public void SetTexture(string name, Texture value) => properties[name] = value;
        public void SetFloat(string name, float value) => properties[name] = value;

        protected override Object Copy() => new Material(this);
    }

    public class Renderer : Component
    {
        Material shared;
        bool instanced;

        // Like the engine, reading material gives this renderer its own copy first.
        public Material material
        {
            get
            {
                if (shared && !instanced)
                {
                    shared = new Material(shared);
                    instanced = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                instanced = false;
            }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    // Animation is not run: the parameters are accepted and nothing plays.
    public class Animator : Behaviour
    {
        public void SetBool(string name, bool value)
        {
        }

        public void SetTrigger(string name)
        {
        }
    }

    public class AnimationCurve
    {
        float startTime, startValue, endTime, endValue;
        bool ease;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve { startTime = timeStart, startValue = valueStart, endTime = timeEnd, endValue = valueEnd };
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            AnimationCurve curve = Linear(timeStart, valueStart, timeEnd, valueEnd);
            curve.ease = true;
            return curve;
        }

        public float Evaluate(float time)
        {
            float t = Mathf.Clamp((time - startTime) / (endTime - startTime), 0f, 1f);
            if (ease)
                t = t * t * (3f - 2f * t);
            return startValue + (endValue - startValue) * t;
        }
    }

    public class PhysicMaterial : Object
    {
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial material;
        public Vector3 center;

        public virtual Vector3 ClosestPoint(Vector3 point) => transform.TransformPoint(center);

        protected Vector3 Around(Vector3 core, float radius, Vector3 point)
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 d = point - core;
            return d.magnitude <= r ? point : core + d.normalized * r;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        public override Vector3 ClosestPoint(Vector3 point) => Around(transform.TransformPoint(center), radius, point);
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;

        public override Vector3 ClosestPoint(Vector3 point)
        {
            float half = Math.Max(0f, height / 2f - radius);
            Vector3 a = transform.TransformPoint(center + Vector3.up * half);
            Vector3 b = transform.TransformPoint(center - Vector3.up * half);
            Vector3 ab = b - a;
            float t = ab.sqrMagnitude > 0f ? Mathf.Clamp(Vector3.Dot(point - a, ab) / ab.sqrMagnitude, 0f, 1f) : 0f;
            return Around(a + ab * t, radius, point);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        public override Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 local = transform.InverseTransformPoint(point) - center;
            Vector3 half = size / 2f;
            Vector3 clamped = new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), Mathf.Clamp(local.z, -half.z, half.z));
            return transform.TransformPoint(center + clamped);
        }
    }

    // Physics is plain distance against the colliders' shapes; nothing else is simulated.
    public static class Physics
    {
        internal static readonly HashSet<Tuple<Collider, Collider>> ignored = new HashSet<Tuple<Collider, Collider>>();

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore)
            {
                ignored.Add(Tuple.Create(collider1, collider2));
                ignored.Add(Tuple.Create(collider2, collider1));
            }
            else
            {
                ignored.Remove(Tuple.Create(collider1, collider2));
                ignored.Remove(Tuple.Create(collider2, collider1));
            }
        }

        // The nearest collider of the scene that the sphere touches, other than ignored ones,
        // triggers and those on the given layer.
        internal static Collider Touching(SphereCollider sphere, int skipLayer)
        {
            Vector3 c = sphere.transform.TransformPoint(sphere.center);
            return Scene.Live<Collider>()
                .Where(o => o.enabled && !o.isTrigger && o.gameObject != sphere.gameObject && o.gameObject.layer != skipLayer && !ignored.Contains(Tuple.Create((Collider)sphere, o)))
                .Select(o => new { o, d = (o.ClosestPoint(c) - c).magnitude })
                .Where(x => x.d <= sphere.radius)
                .OrderBy(x => x.d)
                .Select(x => x.o)
                .FirstOrDefault();
        }
    }

    public enum RigidbodyInterpolation
    {
        None
    }

    public enum CollisionDetectionMode
    {
        Discrete
    }

    public enum RigidbodyConstraints
    {
        None = 0
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public float angularDrag;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;
        public RigidbodyConstraints constraints;
    }
}

namespace UnityEngine.Networking
{
    public class NetworkIdentity : MonoBehaviour
    {
        public bool localPlayerAuthority;
    }

    // This process is the host, so it is always the server.
    public static class NetworkServer
    {
        public static bool active => true;
    }
}

namespace UnityEngine.AddressableAssets
{
    public struct AsyncOperationHandle<T>
    {
        public T Result;

        public T WaitForCompletion() => Result;
    }

    public static class Addressables
    {
        public static AsyncOperationHandle<T> LoadAssetAsync<T>(object key) where T : Object
        {
            // The load finishes inside this call, and the key must be a string because of the
            // cast. In Unity the handle completes later, and WaitForCompletion blocks until it
            // does.
            return new AsyncOperationHandle<T> { Result = RoR2.GameContent.Load((string)key) as T };
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // A new stage: the scene is emptied.
        public static void LoadScene(string sceneName) => Scene.Clear();
    }
}
