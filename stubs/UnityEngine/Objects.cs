// Stand-in for the Unity engine, written for this project: objects, game objects, components,
// transforms, coroutines and the cloning done by Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        string objectName;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        /// <summary>
        /// Only a null reference is false here, and == and != compare references alone; Unity also
        /// treats a destroyed object as false and equal to null.
        /// </summary>
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null);
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !ReferenceEquals(a, b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only game objects and components are cloned here; any other Object, such as a
            // ScriptableObject, leaves source null and the next step throws, whereas Unity clones
            // any Object.
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(source, parent, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.layer = source.layer;
            copy.active = source.activeSelf;
            Transform from = source.transform;
            Transform to = copy.transform;
            to.SetParent(parent);
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.localEuler = from.localEuler;
            map[source] = copy;
            map[from] = to;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
                }
            }
            foreach (Transform child in from.children.ToArray())
            {
                CloneTree(child.gameObject, to, map);
            }
            return copy;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = from.GetType(); t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        continue;
                    }
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                    {
                        f.SetValue(to, MapValue(f.GetValue(from), map));
                    }
                }
            }
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(MapValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(MapValue(item, map));
                }
                return copy;
            }
            // Any other reference, including an instance of a plain serializable class, is shared
            // between original and clone here, whereas Unity's copy gives the clone its own
            // instance.
            return value;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        readonly Transform myTransform;
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            Engine.gameObjects.Add(this);
            myTransform = (Transform)Attach(new Transform());
        }

        public Transform transform => myTransform;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (myTransform.parent == null || myTransform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            active = value;
            if (wasActive && !value)
            {
                Disable(this);
            }
        }

        static void Disable(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b)
                {
                    b.StopAllCoroutines();
                    if (b.enabled && b.awoken)
                    {
                        Engine.Send(b, "OnDisable");
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.active)
                {
                    Disable(child.gameObject);
                }
            }
        }

        public T AddComponent<T>() where T : Component => (T)Add(typeof(T));

        Component Add(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in r.types)
                {
                    if (!components.Exists(needed.IsInstanceOfType))
                    {
                        Add(needed);
                    }
                }
            }
            return Attach((Component)Activator.CreateInstance(type));
        }

        internal Component Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            Engine.components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// The whole name is compared, so a path such as "Parent/Child" matches nothing here,
        /// unlike Unity, which accepts hierarchy paths.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.gameObjects.Find(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;

        public override string name
        {
            get => owner.name;
            set => owner.name = value;
        }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines)
            {
                if (c.owner == this)
                {
                    c.done = true;
                }
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int resumeFrame;
        internal double resumeTime;

        internal void Step()
        {
            if (!routine.MoveNext())
            {
                done = true;
                return;
            }
            resumeFrame = Engine.frame + 1;
            resumeTime = routine.Current is WaitForSeconds w ? Engine.frame * 0.02 + w.seconds - 1e-4 : 0;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localEuler;
        Vector3 local;
        Vector3 scale = Vector3.one;

        public Transform parent => parentTransform;

        public Vector3 localPosition
        {
            get => local;
            set => local = value;
        }

        public Vector3 localScale
        {
            get => scale;
            set => scale = value;
        }

        public Vector3 lossyScale => parentTransform == null ? scale : Mul(parentTransform.lossyScale, scale);

        public Vector3 eulerAngles
        {
            // Angles are summed with the parent's and never wrapped, so they can leave 0 to 360,
            // unlike Unity, which returns them in that range.
            get => parentTransform == null ? localEuler : parentTransform.eulerAngles + localEuler;
            set => localEuler = parentTransform == null ? value : value - parentTransform.eulerAngles;
        }

        public Vector3 position
        {
            get
            {
                if (parentTransform == null)
                {
                    return local;
                }
                // Only the parent's z angle turns the offset, and right below uses only z too, so
                // x and y rotations have no effect here, unlike Unity, which applies the full
                // rotation.
                return parentTransform.position + Turn(Mul(parentTransform.lossyScale, local), parentTransform.eulerAngles.z);
            }
            set
            {
                if (parentTransform == null)
                {
                    local = value;
                    return;
                }
                Vector3 s = parentTransform.lossyScale;
                Vector3 d = Turn(value - parentTransform.position, -parentTransform.eulerAngles.z);
                local = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }

        public Vector3 right
        {
            get
            {
                double z = eulerAngles.z * Math.PI / 180;
                return new Vector3((float)Math.Cos(z), (float)Math.Sin(z), 0);
            }
            set
            {
                Vector3 e = eulerAngles;
                eulerAngles = new Vector3(e.x, e.y, (float)(Math.Atan2(value.y, value.x) * 180 / Math.PI));
            }
        }

        /// <summary>
        /// Keeps the local position, angle and scale, as a loaded scene does (unlike Unity's
        /// default, which keeps the world ones).
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        static Vector3 Turn(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180;
            float c = (float)Math.Cos(r);
            float s = (float)Math.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }
    }
}
