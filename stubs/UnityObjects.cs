// Stand-in for the Unity engine's object model: Object (with Unity's fake null for destroyed
// objects), GameObject, Component, Behaviour, MonoBehaviour, Transform and RectTransform, the
// lifecycle messages called by name, Instantiate as a deep copy and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;

        [NonSerialized] internal int m_Id = ++s_NextId;
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] string m_Name = "";

        /// <summary>A component's name is its object's.</summary>
        public string name
        {
            get
            {
                Component c = this as Component;
                return c != null && !ReferenceEquals(c.m_GameObject, null) ? c.m_GameObject.name : m_Name;
            }
            // On a component, the name is stored on the component itself, and the getter above
            // still returns the object's name while the component is attached, so setting it has
            // no visible effect. In Unity, setting a component's name renames its GameObject.
            set { m_Name = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_Destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_Destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            // This is a plain reference comparison, unlike Unity, whose Equals goes through the
            // same fake-null check as ==, so there a destroyed object equals null.
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return m_Id;
        }

        public override string ToString()
        {
            // Uses the short type name, unlike Unity, whose ToString shows the namespace-qualified
            // name, such as UnityEngine.GameObject.
            return name + " (" + GetType().Name + ")";
        }

        /// <summary>Takes effect at the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !obj.m_Destroyed)
            {
                Host.s_DestroyQueue.Add(obj);
            }
        }

        public static void Destroy(Object obj, float t)
        {
            // The delay t is ignored and the object joins the same end-of-frame queue, unlike
            // Unity, which destroys it t seconds later.
            Destroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Host.DestroyNow(obj);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static Object Instantiate(Object original)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject;
            if (go != null)
            {
                return Cloner.Clone(go);
            }
            Component comp = original as Component;
            if (comp != null)
            {
                return Cloner.Clone(comp.gameObject).GetComponent(comp.GetType());
            }
            Object copy = (Object)original.MemberwiseClone();
            copy.m_Id = ++s_NextId;
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] readonly RectTransform m_Transform;
        [NonSerialized] bool m_Active = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, unlike Unity, which gives a plain new
            // GameObject a Transform, so a RectTransform check succeeds on any object in this
            // stub.
            m_Transform = new RectTransform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Host.s_Roots.Add(this);
        }

        public Transform transform { get { return m_Transform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_Active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_Active)
                {
                    return false;
                }
                Transform parent = m_Transform.m_Parent;
                return ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value || m_Destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_Active = value;
            Host.HierarchyChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component comp = Attach(type);
            MonoBehaviour mb = comp as MonoBehaviour;
            if (mb != null && activeInHierarchy)
            {
                Host.Wake(mb);
            }
            return comp;
        }

        internal Component Attach(Type type)
        {
            Component comp = (Component)Activator.CreateInstance(type, true);
            comp.m_GameObject = this;
            m_Components.Add(comp);
            MonoBehaviour mb = comp as MonoBehaviour;
            if (mb != null)
            {
                Host.s_Behaviours.Add(mb);
            }
            return comp;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T && !c.m_Destroyed)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T && !c.m_Destroyed)
                {
                    list.Add((T)(object)c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T own = GetComponent<T>();
            if (own != null)
            {
                return own;
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                if (child.gameObject.activeInHierarchy)
                {
                    T found = child.gameObject.GetComponentInChildren<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>(GetComponents<T>());
            foreach (Transform child in m_Transform.m_Children)
            {
                if (child.gameObject.activeInHierarchy)
                {
                    list.AddRange(child.gameObject.GetComponentsInChildren<T>());
                }
            }
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            // The walk upward ignores activeInHierarchy, unlike Unity, whose GetComponentInParent
            // without includeInactive returns components only from active objects.
            for (Transform t = m_Transform; !ReferenceEquals(t, null); t = t.m_Parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }

        public Transform transform { get { return m_GameObject.transform; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }

        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }

        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && gameObject.activeInHierarchy)
                {
                    if (value)
                    {
                        Host.Wake(mb);
                    }
                    else if (mb.m_Live)
                    {
                        mb.m_Live = false;
                        Host.Send(mb, "OnDisable");
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_Live;
        [NonSerialized] internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine(this, routine);
            Host.s_Coroutines.Add(co);
            co.Step();
            return co;
        }

        /// <summary>Stops the coroutine running this very enumerator; a fresh one stops nothing.</summary>
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in Host.s_Coroutines)
            {
                if (co.m_Owner == this && co.m_Stack.Count > 0 && co.m_Stack[0] == routine)
                {
                    co.m_Done = true;
                }
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.m_Done = true;
            }
        }

        public void StopAllCoroutines()
        {
            Host.StopCoroutines(this);
        }
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    /// <summary>A running coroutine: resumes after Update once what it yielded is done.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly List<IEnumerator> m_Stack = new List<IEnumerator>();
        internal bool m_Done;
        object m_Wait;
        int m_WaitFrame;
        float m_WaitUntilTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Add(routine);
        }

        internal bool Ready()
        {
            if (Time.frameCount <= m_WaitFrame)
            {
                return false;
            }
            if (m_Wait is WaitForSeconds)
            {
                return Time.time >= m_WaitUntilTime - 1e-4f;
            }
            CustomYieldInstruction custom = m_Wait as CustomYieldInstruction;
            if (custom != null)
            {
                return !custom.keepWaiting;
            }
            Coroutine inner = m_Wait as Coroutine;
            if (inner != null)
            {
                return inner.m_Done;
            }
            return true;
        }

        internal void Step()
        {
            while (!m_Done)
            {
                IEnumerator top = m_Stack[m_Stack.Count - 1];
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Host.Report(e);
                    m_Done = true;
                    return;
                }
                if (!more)
                {
                    m_Stack.RemoveAt(m_Stack.Count - 1);
                    if (m_Stack.Count == 0)
                    {
                        m_Done = true;
                    }
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null && !(current is CustomYieldInstruction))
                {
                    m_Stack.Add(nested);
                    continue;
                }
                m_Wait = current;
                m_WaitFrame = Time.frameCount;
                WaitForSeconds wait = current as WaitForSeconds;
                if (wait != null)
                {
                    m_WaitUntilTime = Time.time + wait.m_Seconds;
                }
                return;
            }
        }
    }

    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(m_Children).GetEnumerator();
        }

        /// <summary>World scale: the parents' scales multiplied in (rotation is left out).</summary>
        public Vector3 lossyScale
        {
            get { return ReferenceEquals(m_Parent, null) ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get
            {
                return ReferenceEquals(m_Parent, null) ? localPosition
                    : m_Parent.position + Vector3.Scale(m_Parent.lossyScale, localPosition);
            }
            set
            {
                if (ReferenceEquals(m_Parent, null))
                {
                    localPosition = value;
                    return;
                }
                Vector3 s = m_Parent.lossyScale;
                Vector3 d = value - m_Parent.position;
                localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }

        /// <summary>Parents are not rotated in this game, so the world rotation is the local one.</summary>
        public Quaternion rotation
        {
            get { return localRotation; }
            set { localRotation = value; }
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, m_Parent))
            {
                return;
            }
            Vector3 worldPos = position;
            Vector3 worldScale = lossyScale;
            bool was = gameObject.activeInHierarchy;
            if (ReferenceEquals(m_Parent, null))
            {
                Host.s_Roots.Remove(gameObject);
            }
            else
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = newParent;
            if (ReferenceEquals(newParent, null))
            {
                Host.s_Roots.Add(gameObject);
            }
            else
            {
                newParent.m_Children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPos;
                Vector3 ps = ReferenceEquals(m_Parent, null) ? Vector3.one : m_Parent.lossyScale;
                localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            Host.HierarchyChanged(gameObject, was);
        }

        public void DetachChildren()
        {
            foreach (Transform child in new List<Transform>(m_Children))
            {
                child.SetParent(null, true);
            }
        }

        /// <summary>By child name, or by a path of names separated by '/'.</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.m_Children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        /// <summary>Moves by the translation in world units (this game rotates no parent).</summary>
        public void Translate(Vector3 translation)
        {
            Translate(translation, Space.Self);
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            // relativeTo and the object's own rotation are ignored, unlike Unity, where Space.Self
            // turns the translation by the object's rotation before moving it.
            position = position + translation;
        }

        static float Div(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    /// <summary>Instantiate's deep copy: components with their field values, and references that
    /// point inside the copied hierarchy pointed at the copy's objects.</summary>
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = Build(original, null, map, pairs);
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            copy.name = original.name + "(Clone)";
            // The copy wakes only now, with its fields in place, as Unity's Instantiate does.
            copy.SetActive(original.activeSelf);
            return copy;
        }

        static GameObject Build(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name);
            go.SetActive(false);
            if (!ReferenceEquals(parent, null))
            {
                go.transform.SetParent(parent, false);
            }
            map[src] = go;
            RectTransform st = (RectTransform)src.transform;
            RectTransform dt = (RectTransform)go.transform;
            map[st] = dt;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            dt.sizeDelta = st.sizeDelta;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                Component nc = go.Attach(c.GetType());
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in src.transform.m_Children)
            {
                Build(child.gameObject, go.transform, map, pairs);
            }
            if (src.activeSelf && !ReferenceEquals(parent, null))
            {
                // Still inside the inactive copy's root, so nothing wakes yet.
                go.SetActive(true);
            }
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    // Every instance field is copied, private ones included, unless it is
                    // NonSerialized or readonly. Unity's Instantiate copies only the fields it
                    // serializes, that is public or SerializeField ones.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly)
                    {
                        continue;
                    }
                    object value = f.GetValue(src);
                    bool ok;
                    object mapped = Map(value, f.FieldType, map, out ok);
                    if (ok)
                    {
                        f.SetValue(dst, mapped);
                    }
                }
            }
        }

        static object Map(object value, Type type, Dictionary<Object, Object> map, out bool ok)
        {
            ok = true;
            if (value == null || value is string || type.IsValueType)
            {
                return value;
            }
            Object obj = value as Object;
            if (obj != null)
            {
                Object target;
                return map.TryGetValue(obj, out target) ? target : obj;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    bool itemOk;
                    copy.SetValue(Map(array.GetValue(i), type.GetElementType(), map, out itemOk), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type item = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object element in (IList)value)
                {
                    bool itemOk;
                    list.Add(Map(element, item, map, out itemOk));
                }
                return list;
            }
            // Dictionaries, delegates and other runtime state are not serialized: the copy keeps
            // what its constructor made.
            ok = false;
            // An instance of a plain class also ends up here and is not copied, unlike Unity,
            // which copies the fields of a Serializable class into the clone.
            return null;
        }
    }
}
