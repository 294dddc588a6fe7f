// Stand-in for Unity's engine API (objects, components, game objects): a plain replacement written for this project, not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // A destroyed object equals null (Unity's "fake null").
        public static bool operator ==(Object a, Object b)
        {
            if ((object)b == null)
            {
                return (object)a == null || a.destroyed;
            }
            if ((object)a == null)
            {
                return b.destroyed;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object exists)
        {
            return exists != null;
        }

        public override bool Equals(object o)
        {
            return this == (o as Object);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static Object Instantiate(Object original)
        {
            return EngineLoop.Clone(original, null, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return EngineLoop.Clone(original, position, rotation);
        }

        // Takes effect at the end of the frame (or once t seconds have passed).
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            EngineLoop.doomed.Add(new KeyValuePair<Object, double>(obj, EngineLoop.now + t));
        }

        /// <summary>
        /// This cast to GameObject makes a component argument throw InvalidCastException in this
        /// stub. Unity accepts a component and keeps its game object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        // Active scene objects (never prefabs) in creation order.
        public static Object[] FindObjectsOfType(Type type)
        {
            return EngineLoop.comps.Where(c => !c.destroyed && c.gameObject.active && type.IsInstanceOfType(c)).ToArray<Object>();
        }
    }

    public class Component : Object
    {
        internal static int lastId;
        internal int id;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public Renderer renderer { get { return gameObject.renderer; } }
        public AudioSource audio { get { return gameObject.audio; } }
        public Animation animation { get { return gameObject.animation; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        /// <summary>
        /// This tag is read-only in this stub, while Unity's Component.tag also has a setter that
        /// sets the game object's tag.
        /// </summary>
        public string tag
        {
            get { return gameObject.tag; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public void SendMessage(string methodName)
        {
            gameObject.SendMessage(methodName);
        }

        // The copy Instantiate gives to a clone; engine components override it for state that must not be shared.
        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, live, started, queued;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.active)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { it = routine, owner = this };
            EngineLoop.routines.Add(co);
            EngineLoop.Advance(co);
            return co;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal bool activeSelf = true, prefab, kept;

        public GameObject(string name)
        {
            this.name = name;
            EngineLoop.objects.Add(this);
            Attach(new Transform());
        }

        public Transform transform { get { return (Transform)comps[0]; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted here, while Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

        // Unity 3.x: each object has its own flag; a parent's flag does not reach its children.
        public bool active
        {
            get { return activeSelf; }
            set
            {
                if (value == activeSelf)
                {
                    return;
                }
                activeSelf = value;
                if (prefab || destroyed || EngineLoop.quiet > 0)
                {
                    return;
                }
                foreach (MonoBehaviour m in comps.OfType<MonoBehaviour>().ToArray())
                {
                    if (value)
                    {
                        EngineLoop.Activate(m);
                    }
                    else
                    {
                        EngineLoop.Deactivate(m);
                    }
                }
            }
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (GameObject g in EngineLoop.Tree(this))
            {
                g.active = state;
            }
        }

        public T GetComponent<T>() where T : Component
        {
            return comps.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return comps.FirstOrDefault(c => type.IsInstanceOfType(c));
        }

        public Component[] GetComponents(Type type)
        {
            return comps.Where(c => type.IsInstanceOfType(c)).ToArray();
        }

        // A new MonoBehaviour gets "" for null string fields and empty lists for null List fields, as Unity's
        // serializer leaves them; outside a scene build on an active object Awake and OnEnable run at once.
        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            Attach(c);
            MonoBehaviour m = c as MonoBehaviour;
            if (m != null)
            {
                foreach (FieldInfo f in EngineLoop.Fields(typeof(T)))
                {
                    if (f.GetValue(m) == null)
                    {
                        if (f.FieldType == typeof(string))
                        {
                            f.SetValue(m, "");
                        }
                        else if (EngineLoop.IsList(f.FieldType))
                        {
                            f.SetValue(m, Activator.CreateInstance(f.FieldType));
                        }
                    }
                }
                if (active && !prefab && EngineLoop.quiet == 0)
                {
                    EngineLoop.Activate(m);
                }
            }
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            c.id = ++Component.lastId;
            comps.Add(c);
            if (!prefab)
            {
                EngineLoop.comps.Add(c);
            }
        }

        // Calls the named method (any visibility, no parameter or one that takes the value) on every script.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            if (active)
            {
                foreach (MonoBehaviour m in comps.OfType<MonoBehaviour>().ToArray())
                {
                    foreach (MethodInfo mi in EngineLoop.Methods(m.GetType(), methodName))
                    {
                        ParameterInfo[] ps = mi.GetParameters();
                        if (ps.Length == 0 || (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                        {
                            received = true;
                            EngineLoop.Invoke(m, mi, ps.Length == 0 ? null : new[] { value });
                            break;
                        }
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// Only the whole name is compared, so "Parent/Child" is matched as a plain name in this
        /// stub, while Unity's GameObject.Find follows it as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return EngineLoop.objects.FirstOrDefault(g => !g.destroyed && g.active && g.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array here, unlike Unity, which throws.
            return EngineLoop.objects.Where(g => !g.destroyed && g.active && g.tag == tag).ToArray();
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ExecuteInEditMode : Attribute
    {
    }
}
