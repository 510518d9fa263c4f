// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, components,
// transforms). Not Unity: a plain replacement with only the members the project calls, so the
// project's scripts run on this machine. EngineHost (below) does the engine's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        /// <summary>
        /// Returns only the name; Unity's Object.ToString also appends the type in parentheses.
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj) => EngineHost.QueueDestroy(obj);
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => EngineHost.DestroyNow(obj);
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which keeps the object across scene loads;
        /// EngineHost.Reset destroys it like any other object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.Clone(original);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            EngineHost.components.OfType<T>().Where(c => !c.destroyed && (c as Component).gameObject.activeInHierarchy).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            // Only Awake is sent when the object becomes active; Unity also sends OnEnable here
            // and OnDisable on deactivation, which this stub never sends.
            if (!was && activeInHierarchy) EngineHost.AwakeHierarchy(this);
        }

        public bool CompareTag(string t) => tag == t;

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.components.Where(c => !c.destroyed).OfType<T>());
            foreach (Transform child in go.transform.children) Collect(child.gameObject, includeInactive, found);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(required.type) == null) AddComponent(required.type);
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            EngineHost.InitializeSerializedFields(component);
            components.Add(component);
            EngineHost.Register(component);
            return component;
        }

        /// <summary>Calls the named method on every MonoBehaviour of this object, as Unity's SendMessage does.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A name that no behaviour defines is skipped silently here, whereas Unity's default
            // SendMessage logs an error when nothing receives the message.
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                EngineHost.Send(behaviour, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Toggling enabled only changes whether EngineHost.Step sends Start, FixedUpdate and
        /// Update; Unity would also send OnEnable or OnDisable.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = "";
            EngineHost.Send(instance, "Awake");
            EngineHost.Send(instance, "OnEnable");
            return instance;
        }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        /// <summary>Finds the class by name among the project's assemblies, as Unity does.</summary>
        public static ScriptableObject CreateInstance(string className)
        {
            Type type = EngineHost.ProjectTypes().FirstOrDefault(t => t.Name == className && typeof(ScriptableObject).IsAssignableFrom(t));
            if (type != null) return CreateInstance(type);
            Debug.LogError("Instance of " + className + " couldn't be created because there is no script with that name.");
            return null;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.gameObject.name == part);
                if (current == null) return null;
            }
            return current;
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (!worldPositionStays) return;
            position = worldPosition;
            rotation = worldRotation;
            Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
            localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
        }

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
        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = localRotation * Vector3.Scale(localScale, point) + localPosition;
            return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
        }
        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if (parentTransform != null) point = parentTransform.InverseTransformPoint(point);
            point = Quaternion.Inverse(localRotation) * (point - localPosition);
            return new Vector3(point.x / localScale.x, point.y / localScale.y, point.z / localScale.z);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
    }

    public class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float resumeAt;
        internal bool done;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
    }

    /// <summary>
    /// The engine's part that the host drives: a frame step (Start, FixedUpdate, Update, then
    /// coroutines and queued destroys), messages found by name, clones, and resources the host
    /// registers for Resources.Load. Exceptions in scripts are logged, not fatal, as in Unity.
    /// </summary>
    public static class EngineHost
    {
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly ScriptContext context = new ScriptContext();

        /// <summary>Runs one frame of deltaTime seconds.</summary>
        public static void Step(float deltaTime = 0.02f) => Run(() =>
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (var behaviour in Live())
                if (!behaviour.started && Runs(behaviour)) { behaviour.started = true; Send(behaviour, "Start"); }
            // FixedUpdate runs exactly once per Step whatever deltaTime is, while Unity runs it
            // zero or more times per frame according to its fixed timestep.
            foreach (var behaviour in Live()) if (Runs(behaviour)) Send(behaviour, "FixedUpdate");
            foreach (var behaviour in Live()) if (Runs(behaviour)) Send(behaviour, "Update");
            AdvanceCoroutines();
            FlushDestroyQueue();
        });

        /// <summary>Steps frames until done() holds; false if it still fails after maxFrames.</summary>
        public static bool StepUntil(Func<bool> done, int maxFrames = 1000, float deltaTime = 0.02f)
        {
            for (int i = 0; i < maxFrames && !done(); i++) Step(deltaTime);
            return done();
        }

        public static void RegisterResource(string path, Object asset) => resources[path] = asset;

        /// <summary>Destroys every object and clears the engine's state, for a fresh scene.</summary>
        public static void Reset()
        {
            foreach (var component in components.ToList()) DestroyNow(component.gameObject);
            components.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            resources.Clear();
            Time.time = Time.deltaTime = 0;
            PlayerPrefs.values.Clear();
            LightmapSettings.lightmaps = new LightmapData[0];
            RenderTexture.active = null;
        }

        /// <summary>Runs host-started script code with Unity's rules: async void continuations and
        /// exceptions are handled on this thread and logged.</summary>
        public static void Run(Action action)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            try { Guard(action); context.RunPosted(); }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
        }

        sealed class ScriptContext : SynchronizationContext
        {
            readonly Queue<(SendOrPostCallback, object)> posted = new Queue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) { lock (posted) posted.Enqueue((d, state)); }
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public void RunPosted()
            {
                while (true)
                {
                    (SendOrPostCallback d, object state) next;
                    lock (posted) { if (posted.Count == 0) return; next = posted.Dequeue(); }
                    Guard(() => next.d(next.state));
                }
            }
        }

        static List<MonoBehaviour> Live() => components.OfType<MonoBehaviour>().Where(b => !b.destroyed).ToList();
        static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        internal static void Register(Component component)
        {
            components.Add(component);
            if (component is MonoBehaviour behaviour && component.gameObject.activeInHierarchy) Awake(behaviour);
        }

        static void Awake(MonoBehaviour behaviour)
        {
            if (behaviour.awoken) return;
            behaviour.awoken = true;
            Send(behaviour, "Awake");
        }

        internal static void AwakeHierarchy(GameObject go)
        {
            foreach (var behaviour in go.GetComponentsInChildren<MonoBehaviour>()) Awake(behaviour);
        }

        /// <summary>Unity's serializer leaves UnityEvent fields as empty events, never null.</summary>
        internal static void InitializeSerializedFields(object target)
        {
            foreach (var field in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (field.FieldType == typeof(Events.UnityEvent) && field.GetValue(target) == null)
                    field.SetValue(target, new Events.UnityEvent());
        }

        /// <summary>Calls a message method found by name (any visibility), as Unity does.</summary>
        internal static void Send(object target, string methodName, object argument = null)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name != methodName || method.GetParameters().Length > 1) continue;
                    object[] args = method.GetParameters().Length == 1 ? new[] { argument } : null;
                    Guard(() => method.Invoke(target, args));
                    return;
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        static void Advance(Coroutine coroutine)
        {
            try
            {
                while (coroutine.stack.Count > 0)
                {
                    IEnumerator top = coroutine.stack.Peek();
                    if (!top.MoveNext()) { coroutine.stack.Pop(); continue; }
                    if (top.Current is IEnumerator nested) { coroutine.stack.Push(nested); continue; }
                    coroutine.waitingOn = top.Current;
                    if (top.Current is WaitForSeconds wait) coroutine.resumeAt = Time.time + wait.seconds;
                    return;
                }
            }
            catch (Exception e) { Debug.LogException(e); }
            coroutine.done = true;
        }

        static void AdvanceCoroutines()
        {
            foreach (var coroutine in coroutines.ToList())
            {
                if (coroutine.done || coroutine.owner.destroyed) { coroutines.Remove(coroutine); continue; }
                bool ready = coroutine.waitingOn switch
                {
                    WaitForSeconds _ => Time.time >= coroutine.resumeAt,
                    Coroutine nested => nested.done,
                    AsyncOperation operation => operation.Wait(),
                    _ => true,
                };
                if (ready) Advance(coroutine);
            }
        }

        internal static void QueueDestroy(Object obj) { if (obj) destroyQueue.Add(obj); }

        static void FlushDestroyQueue()
        {
            var queued = destroyQueue.ToList();
            destroyQueue.Clear();
            foreach (var obj in queued) DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var component in go.components.ToList()) DestroyComponent(component);
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component component) DestroyComponent(component);
            obj.destroyed = true;
        }

        static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour behaviour && behaviour.awoken) Send(behaviour, "OnDestroy");
            component.destroyed = true;
            component.gameObject.components.Remove(component);
            components.Remove(component);
        }

        /// <summary>Clones an object with its components and children; references inside the
        /// cloned hierarchy point at the clones, as Instantiate does.</summary>
        internal static Object Clone(Object original)
        {
            // For a component, the first component of the same type on the cloned object is
            // returned, which differs from Unity when the object has several components of that
            // type.
            if (original is Component component) return ((GameObject)Clone(component.gameObject)).GetComponent(component.GetType());
            // Objects other than GameObjects and components get a shallow field copy that keeps
            // the original name; Unity's Instantiate appends (Clone) to the name.
            if (!(original is GameObject source)) return (Object)original.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                foreach (var field in Fields(pair.Key.GetType()))
                {
                    object value = field.GetValue(pair.Key);
                    field.SetValue(pair.Value, value is Object o && map.TryGetValue(o, out Object mapped) ? mapped : value);
                }
            foreach (var c in map.Values.OfType<Component>()) Register(c);
            return copy;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActive(source.activeSelf);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (; type != typeof(Component) && type != null; type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (type != typeof(MonoBehaviour)) yield return field;
        }

        /// <summary>The types of every assembly of the project (those built on this engine), loaded
        /// from the program's folder as Unity loads a project's scripts.</summary>
        internal static IEnumerable<Type> ProjectTypes()
        {
            string self = typeof(EngineHost).Assembly.GetName().Name;
            foreach (string file in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try
                {
                    var name = AssemblyName.GetAssemblyName(file);
                    if (!AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == name.Name)) Assembly.Load(name);
                }
                catch (Exception) { }
            }
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetName().Name == self || a.GetReferencedAssemblies().Any(r => r.Name == self))
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } });
        }
    }
}
