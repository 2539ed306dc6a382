// Unity engine stand-in: GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal Transform mTransform;
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal bool mIsAsset;
        internal bool mDontDestroy;
        private int mLayer;
        private string mTag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            mName = name;
            mIsAsset = EngineHost.CreatingAssets;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            World.AttachRaw(this, rect ? new RectTransform() : new Transform());
            World.sObjects.Add(this);
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform { get { return mTransform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is stored here; Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get { return mLayer; } set { mLayer = value; } }
        /// <summary>
        /// Any string is accepted here; Unity throws for a tag not defined in the Tag Manager, as
        /// do its FindGameObjectWithTag and FindGameObjectsWithTag.
        /// </summary>
        public string tag { get { return mTag; } set { mTag = value; } }
        public bool activeSelf { get { return mActiveSelf; } }
        public bool activeInHierarchy { get { return mActiveSelf && (mTransform.mParent == null || mTransform.mParent.mGameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (value == mActiveSelf) return;
            mActiveSelf = value;
            World.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                return mTransform as RectTransform ?? World.ReplaceTransform(this);
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            World.AttachRaw(this, c);
            World.Refresh(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in mComponents)
            {
                if (c is T) return (T)(object)c;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in mComponents)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return World.FindObjects(go => go.mTag == tag);
        }
    }
}
