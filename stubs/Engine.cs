// Stand-in for the Unity engine: the player loop that the engine runs and the host drives.
// It builds scenes from the builders the host registers, calls the scripts' Awake, OnEnable, Start and
// Update, runs coroutines, clones prefabs, and destroys objects at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // The fixed length of a frame, in seconds of game time.
        public static float step = 0.02f;

        // What builds each scene that SceneManager.LoadScene can load, by its name.
        public static readonly Dictionary<string, Action> scenes = new();

        internal static readonly List<GameObject> objects = new();
        internal static string activeScene = "";
        internal static string pendingScene;
        internal static double time;
        static int s_FrameCount;
        static int s_Suspended;
        static readonly List<(Object target, double time)> s_Doomed = new();
        static readonly List<Coroutine> s_Routines = new();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new();

        // Runs one frame; returns whether a scene was loaded at its end.
        public static bool Frame()
        {
            s_FrameCount++;
            // Game time moves by the fixed step each frame, whereas Unity's moves by the real time
            // a frame took.
            time += step;
            for (var starting = true; starting;)
            {
                starting = false;
                foreach (var behaviour in Behaviours().Where(b => !b.started && b.isActiveAndEnabled))
                {
                    behaviour.started = starting = true;
                    // The return value is dropped, so a Start written as IEnumerator does not run
                    // as a coroutine here, unlike in Unity, which starts it as one.
                    Call(behaviour, "Start");
                }
            }
            foreach (var behaviour in Behaviours().Where(b => b.started))
                if (behaviour.isActiveAndEnabled) Call(behaviour, "Update");
            foreach (var routine in s_Routines.ToList())
            {
                if (routine.owner.destroyed || !routine.owner.gameObject.activeInHierarchy) routine.done = true;
                else if (!routine.done && routine.lastFrame < s_FrameCount && routine.Ready()) Advance(routine);
            }
            s_Routines.RemoveAll(routine => routine.done);
            foreach (var doomed in s_Doomed.Where(d => d.time <= time + 1e-6).ToList())
            {
                s_Doomed.Remove(doomed);
                DestroyNow(doomed.target);
            }
            if (pendingScene == null) return false;
            LoadNow();
            return true;
        }

        // Takes a built object out of the scene and keeps it as a template for Instantiate.
        public static GameObject Prefab(GameObject root)
        {
            objects.Remove(root);
            root.isPrefab = true;
            foreach (Transform child in root.transform) Prefab(child.gameObject);
            return root;
        }

        static List<Behaviour> Behaviours() => objects.SelectMany(go => go.components).OfType<Behaviour>().ToList();

        static void LoadNow()
        {
            var sceneName = pendingScene;
            pendingScene = null;
            if (!scenes.TryGetValue(sceneName, out var build))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var go in objects.ToList()) DestroyNow(go);
            s_Routines.Clear();
            s_Doomed.Clear();
            activeScene = sceneName;
            s_Suspended++;
            try { build(); }
            finally { s_Suspended--; }
            foreach (var root in objects.Where(go => go.transform.parent == null && go.activeSelf).ToList())
                Wake(root, true);
        }

        internal static void Added(Component component)
        {
            if (s_Suspended == 0 && !component.gameObject.isPrefab && component.gameObject.activeInHierarchy && component is Behaviour behaviour)
                WakeBehaviour(behaviour, true);
        }

        internal static void Activate(GameObject go, bool active)
        {
            if (s_Suspended == 0 && !go.isPrefab && !go.destroyed) Wake(go, active);
        }

        static void Wake(GameObject go, bool active)
        {
            foreach (var behaviour in go.components.OfType<Behaviour>().ToList())
                WakeBehaviour(behaviour, active);
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Wake(child.gameObject, active);
        }

        static void WakeBehaviour(Behaviour behaviour, bool active)
        {
            if (active && !behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            if (behaviour.enabled && behaviour.awoken && !behaviour.destroyed)
                Call(behaviour, active ? "OnEnable" : "OnDisable");
        }

        // Calls a script's message method of that name, public or private, as Unity does; logs what it throws.
        internal static void Call(Behaviour behaviour, string method)
        {
            var type = behaviour.GetType();
            if (!s_Methods.TryGetValue((type, method), out var info))
            {
                for (var t = type; t != null && info == null; t = t.BaseType)
                    info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                s_Methods[(type, method)] = info;
            }
            if (info == null) return;
            try { info.Invoke(behaviour, null); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        internal static void LogException(Exception e) => Debug.LogError($"{e.GetType().Name}: {e.Message}\n{e.StackTrace}");

        internal static void Destroy(Object target, float delay)
        {
            if (target is null || target.destroyed) return;
            s_Doomed.Add((target, time + delay));
        }

        static void DestroyNow(Object target)
        {
            if (target.destroyed) return;
            // Destroying marks objects and unlinks them without calling OnDisable or OnDestroy,
            // unlike Unity, which calls both on the scripts it destroys, including when a scene
            // unloads.
            target.destroyed = true;
            if (target is Component component)
            {
                component.gameObject.components.Remove(component);
                return;
            }
            if (target is not GameObject go) return;
            foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
            foreach (var each in go.components) each.destroyed = true;
            go.transform.parent?.children.Remove(go.transform);
            objects.Remove(go);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            s_Routines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        static void Advance(Coroutine coroutine)
        {
            coroutine.lastFrame = s_FrameCount;
            bool more;
            try { more = coroutine.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more)
            {
                coroutine.done = true;
                return;
            }
            coroutine.wait = coroutine.routine.Current;
            if (coroutine.wait is WaitForSeconds wait) coroutine.resumeAt = time + wait.seconds;
        }

        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion rotation) where T : Object
        {
            var source = original is Component component ? component.gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            GameObject root;
            s_Suspended++;
            try
            {
                root = CopyTree(source, map);
                foreach (var (from, to) in map)
                    if (from is Component && from is not Transform) Serializer.Copy(from, to, map);
            }
            finally { s_Suspended--; }
            root.name = source.name + "(Clone)";
            root.transform.SetParent(parent, false);
            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation;
            }
            if (root.activeInHierarchy) Wake(root, true);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.Where(c => c is not Transform))
                map[component] = copy.AddComponent(component.GetType());
            foreach (Transform child in source.transform)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }
    }

    // Unity's serialization rules, as far as Instantiate and new components need them: the fields that are
    // public or [SerializeField], of a type the engine can serialize, are never null and are what a clone copies.
    static class Serializer
    {
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly && Serializable(field.FieldType))
                        yield return field;
        }

        static bool Serializable(Type type)
        {
            if (type.IsArray) return Serializable(type.GetElementType());
            // Generic types other than List<T> count as not serializable here, while Unity also
            // serializes fields of generic [Serializable] types.
            if (type.IsGenericType) return type.GetGenericTypeDefinition() == typeof(List<>) && Serializable(type.GetGenericArguments()[0]);
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type) ||
                   type.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static void Init(object target)
        {
            foreach (var field in Fields(target.GetType()))
            {
                var type = field.FieldType;
                if (field.GetValue(target) != null || type.IsValueType || typeof(Object).IsAssignableFrom(type)) continue;
                if (type == typeof(string)) field.SetValue(target, "");
                else if (type.IsArray) field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                else
                {
                    var value = Activator.CreateInstance(type, true);
                    if (!type.IsGenericType) Init(value);
                    field.SetValue(target, value);
                }
            }
        }

        internal static void Copy(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var field in Fields(from.GetType()))
                field.SetValue(to, CopyValue(field.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null or string or ValueType:
                    return value;
                case Object o:
                    return map.TryGetValue(o, out var clone) ? clone : o;
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list:
                    var listCopy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list) listCopy.Add(CopyValue(item, map));
                    return listCopy;
                default:
                    var copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(value.GetType());
                    Copy(value, copy, map);
                    return copy;
            }
        }
    }
}
