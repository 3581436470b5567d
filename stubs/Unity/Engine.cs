// Stand-in for the engine's runtime: the scene, the message order of a scene load and a frame,
// deferred destroys, instantiation, time, random numbers, logging, legacy input, the cursor and
// JsonUtility. Own code, written from the game's callers. `Engine` is the stand-in's own face to
// the host program that plays the engine's part; the engine has no such class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
        private static long serials;
        private static bool initialized;

        /// <summary>True once the scene is loaded: from then on objects get their messages.</summary>
        public static bool Running { get; private set; }
        /// <summary>Unscaled seconds of one frame.</summary>
        public const float FrameStep = 1f / 60f;
        /// <summary>Called after a scene is cleared, so other stand-in parts can drop their state.</summary>
        public static event Action Cleared;

        internal static long NextSerial() => ++serials;
        internal static void Register(GameObject go) => roots.Add(go);

        /// <summary>Clears the scene and the engine's state, as before loading a new scene.</summary>
        public static void Clear()
        {
            foreach (var go in SceneObjects().ToList()) MarkDestroyed(go);
            roots.Clear();
            destroys.Clear();
            Running = false;
            Time.Reset();
            Input.keysDown.Clear();
            Cursor.current = null;
            Cleared?.Invoke();
        }

        /// <summary>Takes a hierarchy out of the scene: a prefab asset gets no messages and is not found.</summary>
        public static void MakeAsset(GameObject root)
        {
            roots.Remove(root);
            void Mark(Transform t) { t.gameObject.isAsset = true; foreach (var c in t.children) Mark(c); }
            Mark(root.transform);
        }

        /// <summary>Loads the scene built so far: load-time initializers, then Awake on every active object.</summary>
        public static void LoadScene()
        {
            if (!initialized)
            {
                initialized = true;
                // Only the assemblies built on the engine carry its initializers.
                foreach (var method in AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => a.GetReferencedAssemblies().Any(n => n.Name == typeof(Engine).Assembly.GetName().Name))
                    .SelectMany(SafeTypes)
                    .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    .Where(m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null))
                    method.Invoke(null, null);
            }
            Running = true;
            foreach (var b in Behaviours(false)) Awake(b);
        }

        static IEnumerable<Type> SafeTypes(Assembly a)
        {
            try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        /// <summary>One frame: due Start calls, Update of every active behaviour, then due destroys.</summary>
        public static void Frame()
        {
            foreach (var b in Behaviours(true).Where(b => !b.started))
            {
                if (b.destroyed || !b.isEnabled || !b.gameObject.activeInHierarchy) continue;
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in Behaviours(true).Where(b => b.started).ToList())
            {
                if (b.destroyed || !b.isEnabled || !b.gameObject.activeInHierarchy) continue;
                // Only Start and Update are sent during a frame here, unlike Unity, which also
                // sends FixedUpdate and LateUpdate to behaviours that declare them.
                Call(b, "Update");
            }
            Input.keysDown.Clear();
            Time.Advance(FrameStep);
            foreach (var d in destroys.Where(d => d.time <= Time.time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
        }

        public static IEnumerable<GameObject> SceneObjects()
        {
            IEnumerable<GameObject> Walk(GameObject go) =>
                new[] { go }.Concat(go.transform.children.ToList().SelectMany(c => Walk(c.gameObject)));
            return roots.ToList().SelectMany(Walk);
        }

        /// <summary>The scene's root objects, in the order they were made.</summary>
        public static IReadOnlyList<GameObject> Roots => roots;

        static List<MonoBehaviour> Behaviours(bool awokenOnly) => SceneObjects()
            .Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<MonoBehaviour>())
            .Where(b => !awokenOnly || b.awoken)
            .OrderBy(Order).ThenBy(b => b.serial).ToList();

        static int Order(MonoBehaviour b) => b.GetType().GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0;

        static bool InScene(GameObject go)
        {
            var t = go.transform;
            while (t.parent != null) t = t.parent;
            return !t.gameObject.isAsset && roots.Contains(t.gameObject);
        }

        static void Awake(MonoBehaviour b)
        {
            if (b.awoken || b.destroyed) return;
            b.awoken = true;
            // Only Awake is sent when a behaviour wakes here, unlike Unity, which follows Awake
            // with OnEnable on an enabled behaviour; no OnEnable or OnDisable message is ever
            // called.
            Call(b, "Awake");
        }

        internal static void OnComponentAdded(Component c)
        {
            if (Running && c is MonoBehaviour b && c.gameObject.activeInHierarchy && InScene(c.gameObject)) Awake(b);
        }

        internal static void OnBecameActive(GameObject go)
        {
            if (!Running || !InScene(go)) return;
            foreach (var b in go.transform.GetComponentsInChildren<MonoBehaviour>().OrderBy(Order).ThenBy(b => b.serial).ToList())
                Awake(b);
        }

        /// <summary>Calls a message on the most derived class that declares it, private ones included.</summary>
        internal static void Call(MonoBehaviour b, string message)
        {
            for (Type t = b.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
                if (m == null) continue;
                // As the engine does, an exception in a message is logged and the frame goes on.
                try { m.Invoke(b, null); }
                catch (TargetInvocationException e) { Debug.LogError($"{e.InnerException.GetType().Name} in {b.GetType().Name}.{message}: {e.InnerException.Message}\n{e.InnerException.StackTrace}"); }
                return;
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (!destroys.Any(d => ReferenceEquals(d.obj, obj))) destroys.Add((obj, Time.time + Math.Max(0f, delay)));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var b in go.transform.GetComponentsInChildren<MonoBehaviour>(true).Where(b => b.awoken).ToList()) Call(b, "OnDestroy");
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                else roots.Remove(go);
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (var t in go.transform.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.destroyed = true;
                foreach (var c in t.gameObject.components) c.destroyed = true;
            }
        }
    }

    /// <summary>Clones a hierarchy: serialized fields copied, references into the hierarchy pointed at the clones.</summary>
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent, bool worldSpace)
        {
            GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                CopyFields((Component)pair.Key, (Component)pair.Value, map);
            if (parent != null)
            {
                Vector3 pos = source.transform.position;
                Quaternion rot = source.transform.rotation;
                Engine.roots.Remove(root);
                root.transform.parentTransform = parent;
                parent.children.Add(root.transform);
                if (worldSpace) { root.transform.position = pos; root.transform.rotation = rot; }
            }
            if (root.activeInHierarchy) Engine.OnBecameActive(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { active = source.activeSelf };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType());
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
            {
                var clone = CloneTree(child.gameObject, map);
                Engine.roots.Remove(clone);
                clone.transform.parentTransform = go.transform;
                go.transform.children.Add(clone.transform);
            }
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Cloner).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (t == typeof(MonoBehaviour) || typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                    if (!engineType && !JsonUtility.IsSerialized(f)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is IList list && !(value is string) && list.Cast<object>().Any(i => i is Object io && map.ContainsKey(io)))
            {
                var copy = value is Array a ? (IList)Array.CreateInstance(a.GetType().GetElementType(), a.Length) : (IList)Activator.CreateInstance(value.GetType());
                for (int i = 0; i < list.Count; i++)
                {
                    if (copy is Array) copy[i] = Remap(list[i], map);
                    else copy.Add(Remap(list[i], map));
                }
                return copy;
            }
            return value;
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get; private set; } = Engine.FrameStep;
        public static float time { get; private set; }

        internal static void Reset() { timeScale = 1f; fixedDeltaTime = 0.02f; time = 0f; deltaTime = Engine.FrameStep; }
        /// <summary>
        /// deltaTime is always the given step times timeScale, with no real clock behind it, unlike
        /// Unity, which measures how long each frame really took.
        /// </summary>
        internal static void Advance(float step) { deltaTime = step * timeScale; time += deltaTime; }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();
        public static void InitState(int seed) => generator = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive <= minInclusive ? minInclusive : generator.Next(minInclusive, maxExclusive);
        /// <summary>
        /// NextDouble never returns 1, so this value lies in [0, 1), unlike Unity, whose
        /// Random.value can return both 0 and 1.
        /// </summary>
        public static float value => (float)generator.NextDouble();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// Errors go to standard output with an "Error: " prefix, unlike Unity, which records them
        /// in its log as error entries.
        /// </summary>
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, WindowsEditor, OSXPlayer }

    public static class Application
    {
        /// <summary>
        /// Only the three player values are returned, picked from the host operating system, unlike
        /// Unity, which reports an editor platform when running inside the editor.
        /// </summary>
        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer :
            OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
    }

    /// <summary>
    /// Only Keypad0 is defined here, unlike Unity, whose KeyCode lists every key.
    /// </summary>
    public enum KeyCode { Keypad0 }

    /// <summary>The legacy input: a key is down during the frame in which it was pressed.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>Stand-in for the host: a key pressed before the next frame.</summary>
        public static bool PressKey(string name)
        {
            if (!Enum.TryParse(name, true, out KeyCode key)) return false;
            keysDown.Add(key);
            return true;
        }
    }

    public enum CursorMode { Auto }

    public static class Cursor
    {
        /// <summary>The cursor texture last set; the host prints it.</summary>
        public static Texture2D current;
        /// <summary>
        /// The hotspot and mode are ignored here, unlike Unity, which uses them to place the click
        /// point and choose how the cursor is drawn.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) => current = texture;
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    /// <summary>Public and [SerializeField] fields, not properties, through System.Text.Json.</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions compact = Options(false), pretty = Options(true);

        static JsonSerializerOptions Options(bool indented)
        {
            var resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(FieldsOnly);
            return new JsonSerializerOptions { WriteIndented = indented, TypeInfoResolver = resolver, IncludeFields = true };
        }

#pragma warning disable SYSLIB0050 // the engine honours [NonSerialized]
        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !typeof(Delegate).IsAssignableFrom(f.FieldType) &&
            (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null || f.GetCustomAttribute<SerializeReference>() != null);
#pragma warning restore SYSLIB0050

        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object || info.Type.Assembly == typeof(object).Assembly) return;
            info.Properties.Clear();
            Type type = info.Type;
            info.CreateObject = type.IsValueType || type.GetConstructor(Type.EmptyTypes) == null
                ? () => RuntimeHelpers.GetUninitializedObject(type)
                : () => Activator.CreateInstance(type, true);
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(IsSerialized))
                {
                    var field = f;
                    var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                    p.Get = o => field.GetValue(o);
                    p.Set = (o, v) => field.SetValue(o, v);
                    info.Properties.Add(p);
                }
            if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(type))
            {
                info.OnSerializing = o => ((ISerializationCallbackReceiver)o).OnBeforeSerialize();
                info.OnDeserialized = o => ((ISerializationCallbackReceiver)o).OnAfterDeserialize();
            }
        }

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : compact);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, compact);
    }
}
