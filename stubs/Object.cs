// Stand-in for the Unity engine: Object, the base of every engine object, with Instantiate, Destroy and Find.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        internal readonly int instanceId = ++s_NextId;
        internal bool destroyed;
        string m_Name = "";

        public string name
        {
            get => this is Component c ? c.gameObject.m_Name : m_Name;
            set { if (this is Component c) c.gameObject.m_Name = value; else m_Name = value; }
        }

        public override string ToString() => $"{name} ({GetType().FullName})";

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object x, Object y) => IsNull(x) ? IsNull(y) : !IsNull(y) && ReferenceEquals(x, y);
        public static bool operator !=(Object x, Object y) => !(x == y);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && IsNull(this);
        public override int GetHashCode() => instanceId;

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            Engine.Clone(original, parent, null, Quaternion.identity);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Engine.Clone(original, null, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Engine.Clone(original, parent, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);

        /// <summary>
        /// The sort mode is ignored here, so InstanceID still yields the engine's own object order,
        /// whereas Unity sorts by instance ID.
        /// </summary>
        public static T[] FindObjectsByType<T>(FindObjectsInactive findObjectsInactive, FindObjectsSortMode sortMode) where T : Object =>
            Engine.objects
                .Where(go => findObjectsInactive == FindObjectsInactive.Include || go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<T>())
                .ToArray();
    }

    // What a script gets, as in Unity, when it uses an engine object that has been destroyed.
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public enum FindObjectsInactive { Exclude, Include }

    public enum FindObjectsSortMode { None, InstanceID }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var instance = (T)Activator.CreateInstance(typeof(T), true);
            Serializer.Init(instance);
            return instance;
        }
    }
}
