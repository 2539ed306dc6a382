// Unity engine stand-in: the object world, life cycle, coroutines, destruction and Instantiate cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        internal static readonly List<GameObject> sObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        internal static readonly List<Component> sPending = new List<Component>();
        internal static readonly List<Tuple<Object, float>> sDestroyQueue = new List<Tuple<Object, float>>();
        internal static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        internal static int sDeferDepth;
        internal static bool sInEndOfFrame;

        private class Messages
        {
            /// <summary>
            /// Only these seven messages are ever looked up and called, so FixedUpdate, OnGUI,
            /// OnApplicationQuit and the other Unity messages never run here.
            /// </summary>
            public MethodInfo Awake, Start, Update, LateUpdate, OnEnable, OnDisable, OnDestroy;
        }

        private static readonly Dictionary<Type, Messages> sMessages = new Dictionary<Type, Messages>();

        private static Messages MessagesOf(Type type)
        {
            Messages m;
            if (!sMessages.TryGetValue(type, out m))
            {
                m = new Messages();
                foreach (FieldInfo f in typeof(Messages).GetFields())
                {
                    f.SetValue(m, FindMethod(type, f.Name));
                }
                sMessages[type] = m;
            }
            return m;
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null && t.Assembly != typeof(World).Assembly; t = t.BaseType)
            {
                MethodInfo mi = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (mi != null) return mi;
            }
            return null;
        }

        private static object Call(Object target, Func<Messages, MethodInfo> pick)
        {
            MethodInfo mi = pick(MessagesOf(target.GetType()));
            if (mi == null) return null;
            try
            {
                return mi.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void Clear()
        {
            foreach (GameObject go in sObjects)
            {
                go.mDestroyed = true;
                foreach (Component c in go.mComponents) c.mDestroyed = true;
            }
            sObjects.Clear();
            sBehaviours.Clear();
            sPending.Clear();
            sDestroyQueue.Clear();
            sCoroutines.Clear();
            sDeferDepth = 0;
            sInEndOfFrame = false;
        }

        internal static GameObject[] FindObjects(Predicate<GameObject> match)
        {
            return sObjects.FindAll(go => !go.mIsAsset && go.activeInHierarchy && match(go)).ToArray();
        }

        internal static int RootIndex(Transform t)
        {
            int i = 0;
            foreach (GameObject go in sObjects)
            {
                if (go.mTransform == t) return i;
                // Root indices count every non-asset root in sObjects order, DontDestroyOnLoad
                // objects included, whereas Unity counts root indices separately within each
                // scene.
                if (go.mTransform.mParent == null && go.mIsAsset == t.mGameObject.mIsAsset) i++;
            }
            return -1;
        }

        internal static void AttachRaw(GameObject go, Component c)
        {
            c.mGameObject = go;
            if (c is Transform)
            {
                go.mTransform = (Transform)c;
                go.mComponents.Insert(0, c);
                return;
            }
            go.mComponents.Add(c);
            if (c is MonoBehaviour) sBehaviours.Add((MonoBehaviour)c);
        }

        internal static RectTransform ReplaceTransform(GameObject go)
        {
            Transform old = go.mTransform;
            RectTransform rt = new RectTransform();
            rt.mGameObject = go;
            rt.mLocalPosition = old.mLocalPosition;
            rt.mLocalRotation = old.mLocalRotation;
            rt.mLocalScale = old.mLocalScale;
            rt.mParent = old.mParent;
            if (old.mParent != null) old.mParent.mChildren[old.mParent.mChildren.IndexOf(old)] = rt;
            rt.mChildren.AddRange(old.mChildren);
            foreach (Transform child in rt.mChildren) child.mParent = rt;
            go.mComponents[0] = rt;
            go.mTransform = rt;
            old.mDestroyed = true;
            return rt;
        }

        internal static void RunBuilder(Action build)
        {
            sDeferDepth++;
            try
            {
                build();
            }
            finally
            {
                sDeferDepth--;
            }
            if (sDeferDepth == 0) FlushPending();
        }

        private static void FlushPending()
        {
            List<Component> pending = new List<Component>(sPending);
            sPending.Clear();
            foreach (Component c in pending)
            {
                c.mPending = false;
                Refresh(c);
            }
        }

        internal static void Refresh(Component c)
        {
            if (c.mDestroyed || c.mGameObject.mIsAsset) return;
            bool active = c.mGameObject.activeInHierarchy;
            if (!active && !c.mAwoken) return;
            // While a builder runs (sDeferDepth above 0), Awake and OnEnable of new components
            // wait until it returns. So an Instantiate call inside a builder returns before the
            // clone's Awake has run, unlike Unity, where Instantiate runs Awake on an active clone
            // before returning.
            if (!c.mAwoken && sDeferDepth > 0)
            {
                if (!c.mPending)
                {
                    c.mPending = true;
                    sPending.Add(c);
                }
                return;
            }
            if (!c.mAwoken)
            {
                c.mAwoken = true;
                Call(c, m => m.Awake);
                if (c.mDestroyed) return;
                active = c.mGameObject.activeInHierarchy;
            }
            Behaviour b = c as Behaviour;
            bool enabled = active && (b == null || b.mEnabled);
            if (enabled != c.mEnabledState)
            {
                c.mEnabledState = enabled;
                Call(c, enabled ? (Func<Messages, MethodInfo>)(m => m.OnEnable) : m => m.OnDisable);
            }
            if (!active && c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, co => true);
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (Component c in go.mComponents.ToArray()) Refresh(c);
            foreach (Transform child in go.mTransform.mChildren.ToArray()) RefreshTree(child.mGameObject);
        }

        internal static void AwakeScriptable(ScriptableObject so)
        {
            Call(so, m => m.Awake);
            Call(so, m => m.OnEnable);
        }

        // ---- frame ----

        internal static void RunFrame()
        {
            MonoBehaviour[] all = sBehaviours.ToArray();
            foreach (MonoBehaviour b in all)
            {
                if (!b.mDestroyed && b.mEnabledState && !b.mStarted)
                {
                    b.mStarted = true;
                    IEnumerator routine = Call(b, m => m.Start) as IEnumerator;
                    if (routine != null) StartCoroutine(b, routine);
                }
            }
            foreach (MonoBehaviour b in all)
            {
                if (!b.mDestroyed && b.mEnabledState && b.mStarted) Call(b, m => m.Update);
            }
            foreach (Coroutine co in sCoroutines.ToArray())
            {
                if (co.mDone || co.mResumeFrame > Time.frameCount) continue;
                if ((co.mWaitKind == 0) || (co.mWaitKind == 1 && Time.time >= co.mResumeTime) || (co.mWaitKind == 3 && co.mWaitFor.mDone)) Step(co);
            }
            foreach (MonoBehaviour b in all)
            {
                if (!b.mDestroyed && b.mEnabledState && b.mStarted) Call(b, m => m.LateUpdate);
            }
            sInEndOfFrame = true;
            foreach (Coroutine co in sCoroutines.ToArray())
            {
                if (!co.mDone && co.mWaitKind == 2 && co.mResumeFrame <= Time.frameCount) Step(co);
            }
            sInEndOfFrame = false;
            List<Tuple<Object, float>> due = sDestroyQueue.FindAll(d => d.Item2 <= Time.time);
            sDestroyQueue.RemoveAll(d => d.Item2 <= Time.time);
            foreach (Tuple<Object, float> d in due) DestroyNow(d.Item1);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.mDestroyed || !owner.mGameObject.activeInHierarchy || owner.mGameObject.mIsAsset)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.mOwner = owner;
            co.mStack.Push(routine);
            sCoroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in sCoroutines.FindAll(c => c.mOwner == (object)owner && match(c))) Finish(co);
        }

        private static void Finish(Coroutine co)
        {
            co.mDone = true;
            sCoroutines.Remove(co);
        }

        private static void Step(Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co.mStack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.mDone) return;
                if (!more)
                {
                    co.mStack.Pop();
                    if (co.mStack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    co.mStack.Push((IEnumerator)y);
                    continue;
                }
                // Any yielded value not handled below, such as an AsyncOperation, just resumes on
                // the next frame like null, whereas Unity waits for an AsyncOperation to finish.
                co.mResumeFrame = Time.frameCount + 1;
                co.mWaitKind = 0;
                if (y is WaitForSeconds)
                {
                    co.mWaitKind = 1;
                    co.mResumeTime = Time.time + ((WaitForSeconds)y).mSeconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    co.mWaitKind = 2;
                    if (!sInEndOfFrame) co.mResumeFrame = Time.frameCount;
                }
                else if (y is Coroutine)
                {
                    co.mWaitKind = 3;
                    co.mWaitFor = (Coroutine)y;
                }
                return;
            }
        }

        // ---- destruction ----

        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            GameObject go = o as GameObject;
            Component comp = o as Component;
            if (comp is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
                return;
            }
            if (go != null)
            {
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.mComponents.ToArray()) Disable(c);
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.mComponents.ToArray()) Kill(c);
                    g.mDestroyed = true;
                    sObjects.Remove(g);
                }
                if (go.mTransform.mParent != null) go.mTransform.mParent.mChildren.Remove(go.mTransform);
            }
            else if (comp != null)
            {
                Disable(comp);
                Kill(comp);
                comp.mGameObject.mComponents.Remove(comp);
            }
            else
            {
                if (o is ScriptableObject)
                {
                    Call(o, m => m.OnDisable);
                    Call(o, m => m.OnDestroy);
                }
                o.mDestroyed = true;
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.mTransform.mChildren) CollectTree(child.mGameObject, tree);
        }

        private static void Disable(Component c)
        {
            if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, co => true);
            if (c.mEnabledState && !c.mDestroyed)
            {
                c.mEnabledState = false;
                Call(c, m => m.OnDisable);
            }
        }

        private static void Kill(Component c)
        {
            if (c.mDestroyed) return;
            c.mDestroyed = true;
            if (c.mAwoken) Call(c, m => m.OnDestroy);
            if (c is MonoBehaviour) sBehaviours.Remove((MonoBehaviour)c);
            if (c.mPending)
            {
                c.mPending = false;
                sPending.Remove(c);
            }
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Tuple<Vector3, Quaternion> pose)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original is Component ? ((Component)original).mGameObject : original as GameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (srcRoot == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                copy.mName = original.mName + "(Clone)";
                map[original] = copy;
                CopyFields(original, copy, map);
                if (copy is ScriptableObject) AwakeScriptable((ScriptableObject)copy);
                return copy;
            }
            List<GameObject> srcTree = new List<GameObject>();
            CollectTree(srcRoot, srcTree);
            foreach (GameObject src in srcTree)
            {
                bool rect = src.mTransform is RectTransform;
                GameObject dst = new GameObject(src.mName, rect ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
                dst.mActiveSelf = src.mActiveSelf;
                dst.layer = src.layer;
                dst.tag = src.tag;
                map[src] = dst;
                map[src.mTransform] = dst.mTransform;
                CopyTransform(src.mTransform, dst.mTransform);
                if (src != srcRoot)
                {
                    Transform p = (Transform)map[src.mTransform.mParent];
                    dst.mTransform.mParent = p;
                    p.mChildren.Add(dst.mTransform);
                }
                foreach (Component c in src.mComponents)
                {
                    if (c is Transform) continue;
                    Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                    AttachRaw(dst, cc);
                    map[c] = cc;
                }
            }
            foreach (GameObject src in srcTree)
            {
                foreach (Component c in src.mComponents)
                {
                    if (!(c is Transform)) CopyFields(c, (Component)map[c], map);
                }
            }
            GameObject root = (GameObject)map[srcRoot];
            root.mName = srcRoot.mName + "(Clone)";
            Transform rt = root.mTransform;
            if (parent == null && pose == null)
            {
                rt.mLocalPosition = srcRoot.mTransform.position;
                rt.mLocalRotation = srcRoot.mTransform.rotation;
            }
            if (parent != null)
            {
                rt.mParent = parent;
                parent.mChildren.Add(rt);
                if (worldSpace && pose == null)
                {
                    rt.position = srcRoot.mTransform.position;
                    rt.rotation = srcRoot.mTransform.rotation;
                }
            }
            if (pose != null)
            {
                rt.position = pose.Item1;
                rt.rotation = pose.Item2;
            }
            RefreshTree(root);
            return (Object)map[original];
        }

        private static void CopyTransform(Transform src, Transform dst)
        {
            dst.mLocalPosition = src.mLocalPosition;
            dst.mLocalRotation = src.mLocalRotation;
            dst.mLocalScale = src.mLocalScale;
            RectTransform s = src as RectTransform, d = dst as RectTransform;
            if (s == null) return;
            d.mSizeDelta = s.mSizeDelta;
            d.mPivot = s.mPivot;
            d.mAnchorMin = s.mAnchorMin;
            d.mAnchorMax = s.mAnchorMax;
        }

        private static bool IsEngineType(Type t) { return t.Assembly == typeof(World).Assembly; }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f)) continue;
                    object v;
                    if (IsEngineType(f.DeclaringType) && typeof(IDictionary).IsAssignableFrom(f.FieldType))
                    {
                        v = f.GetValue(src);
                        f.SetValue(dst, v == null ? null : Activator.CreateInstance(f.FieldType, v));
                        continue;
                    }
                    if (TryCopyValue(f.GetValue(src), f.FieldType, map, depth, out v)) f.SetValue(dst, v);
                }
            }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) return false;
            if (IsEngineType(f.DeclaringType)) return true;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        private static bool TryCopyValue(object value, Type type, Dictionary<object, object> map, int depth, out object result)
        {
            result = value;
            if (typeof(Object).IsAssignableFrom(type))
            {
                object mapped;
                if (value != null && map.TryGetValue(value, out mapped)) result = mapped;
                return true;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
            // Once depth passes 7, nested values are not copied and keep whatever the clone's
            // constructor set, while Unity's serializer allows nesting up to a depth of 10.
            if (depth > 7) return false;
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                Type et = type.GetElementType();
                Array src = (Array)value;
                Array arr = Array.CreateInstance(et, src == null ? 0 : src.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    object v;
                    if (TryCopyValue(src.GetValue(i), et, map, depth + 1, out v)) arr.SetValue(v, i);
                }
                result = arr;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                if (value != null)
                {
                    foreach (object e in (IList)value)
                    {
                        object v;
                        list.Add(TryCopyValue(e, et, map, depth + 1, out v) ? v : null);
                    }
                }
                result = list;
                return true;
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false) || type.IsAbstract || type.IsInterface || typeof(Delegate).IsAssignableFrom(type)) return false;
            if (type.IsValueType && IsEngineType(type)) return true;
            object copy = Activator.CreateInstance(type, true);
            if (value != null) CopyFields(value, copy, map, depth + 1);
            result = copy;
            return true;
        }
    }
}
