// Unity engine stand-in: Object, ScriptableObject and the serialization attributes.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Base object whose equality operators and bool conversion treat a destroyed object as null,
    /// much like Unity. The name of a component reads and writes its GameObject's name.
    /// Instantiate, Destroy and CreateInstance hand the work to World, and Destroy only queues the
    /// object with a due time.
    /// </summary>
    public class Object
    {
        internal string mName = "";
        internal bool mDestroyed;

        public string name
        {
            get { Component c = this as Component; return c != null && !ReferenceEquals(c.mGameObject, null) ? c.mGameObject.mName : mName; }
            set { Component c = this as Component; if (c != null && !ReferenceEquals(c.mGameObject, null)) c.mGameObject.mName = value; else mName = value; }
        }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.mDestroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object ? this == (Object)other : other == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static Object Instantiate(Object original) { return World.Instantiate(original, null, false, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)World.Instantiate(original, null, false, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)World.Instantiate(original, parent, false, null); }
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return (T)World.Instantiate(original, parent, instantiateInWorldSpace, null);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)World.Instantiate(original, null, true, Tuple.Create(position, rotation));
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)World.Instantiate(original, parent, true, Tuple.Create(position, rotation));
        }

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) World.sDestroyQueue.Add(Tuple.Create(obj, Time.time + t)); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
            if (go != null) go.transform.root.gameObject.mDontDestroy = true;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            World.AwakeScriptable(so);
            return so;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
