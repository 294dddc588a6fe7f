// Stand-in for Unity's engine API: the frame loop, scene loading, object lifetime and cloning. A plain replacement
// written for this project, not Unity. EngineLoop is the one non-Unity class; the host and tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Each Step advances time by exactly this amount, whereas Unity measures real frame time.
        /// Against the default 0.02 fixed step, this gives one or two FixedUpdate passes per Step.
        /// For example, the first Step reaches 0.0333 and runs one pass (to 0.02), and the next
        /// Step reaches 0.0667 and runs two (0.04 and 0.06).
        /// </summary>
        public const float FrameTime = 1f / 30f;

        // Input for the next Step.
        public static Vector3 MousePosition;
        public static float ScrollWheel;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> comps = new List<Component>();
        internal static List<MonoBehaviour> pending = new List<MonoBehaviour>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static double now, fixedTime;
        internal static int quiet, frame;
        static bool endOfFrame;
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static bool[] buttons = new bool[3];
        static List<KeyCode> keys = new List<KeyCode>();
        static string typed = "";
        static Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static Dictionary<KeyValuePair<Type, string>, MethodInfo[]> methodCache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

        public static bool QuitRequested
        {
            get { return Application.quit; }
        }

        public static void Reset(string prefsPath, int seed)
        {
            foreach (Object o in objects.Concat<Object>(comps))
            {
                o.destroyed = true;
            }
            objects.Clear();
            comps.Clear();
            pending.Clear();
            routines.Clear();
            doomed.Clear();
            resources.Clear();
            scenes.Clear();
            now = fixedTime = 0;
            frame = quiet = 0;
            Time.deltaTime = 0f;
            Time.fixedDeltaTime = 0.02f;
            Screen.SetResolution(960, 640, false);
            MousePosition = Vector3.zero;
            ScrollWheel = 0f;
            buttons = new bool[3];
            Input.held = new bool[3];
            keys.Clear();
            typed = "";
            TakeInput();
            Event.current = null;
            Application.quit = false;
            Application.loadedLevelName = null;
            Application.pendingLevel = null;
            Application.loads.Clear();
            Random.rng = new System.Random(seed);
            PlayerPrefs.Load(prefsPath);
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void RegisterResource(string path, Object asset)
        {
            resources[path] = asset;
        }

        public static void SetMouseButton(int button, bool held)
        {
            buttons[button] = held;
        }

        public static void PressKey(KeyCode key)
        {
            keys.Add(key);
        }

        public static void TypeText(string text)
        {
            typed += text;
        }

        // Drops every object not kept by DontDestroyOnLoad, runs the builder with callbacks held back, then runs
        // Awake and OnEnable on the active new objects in creation order; objects they destroy go at once.
        public static void LoadScene(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded");
                return;
            }
            foreach (GameObject g in objects.ToArray())
            {
                if (g.transform.parent == null && !g.kept)
                {
                    Kill(g);
                }
            }
            Purge();
            quiet++;
            try
            {
                build();
            }
            finally
            {
                quiet--;
            }
            Application.loadedLevelName = name;
            foreach (AsyncOperation op in Application.loads)
            {
                op.isDone = true;
            }
            Application.loads.Clear();
            foreach (MonoBehaviour m in comps.OfType<MonoBehaviour>().ToArray())
            {
                if (!m.awoken && !m.destroyed && m.gameObject.active)
                {
                    Activate(m);
                }
            }
            DestroyDue();
        }

        // A hierarchy becomes an asset: out of the scene, never updated or found, no callbacks.
        public static GameObject MakePrefab(GameObject root)
        {
            foreach (GameObject g in Tree(root))
            {
                g.prefab = true;
            }
            Purge();
            return root;
        }

        public static void Step()
        {
            frame++;
            TakeInput();
            now += FrameTime;
            Time.deltaTime = FrameTime;
            RunStarts();
            while (fixedTime + Time.fixedDeltaTime <= now)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
            }
            Time.deltaTime = FrameTime;
            Broadcast("Update");
            Resume();
            foreach (Animation a in comps.OfType<Animation>().ToArray())
            {
                if (!a.destroyed && a.gameObject.active)
                {
                    a.Advance(FrameTime);
                }
            }
            Broadcast("LateUpdate");
            // Unity sends a Layout event before Repaint and before each input event, but this loop
            // sends none, so OnGUI here only ever sees Repaint and KeyDown.
            Event.current = new Event { type = EventType.Repaint };
            Broadcast("OnGUI");
            foreach (KeyCode k in Input.keys)
            {
                Event.current = new Event { type = EventType.KeyDown, keyCode = k };
                Broadcast("OnGUI");
            }
            foreach (char c in typed)
            {
                Event.current = new Event { type = EventType.KeyDown, character = c };
                Broadcast("OnGUI");
            }
            typed = "";
            Event.current = null;
            endOfFrame = true;
            Resume();
            endOfFrame = false;
            DestroyDue();
            if (Application.pendingLevel != null)
            {
                string level = Application.pendingLevel;
                Application.pendingLevel = null;
                LoadScene(level);
            }
        }

        // Timed and deferred destroys that are due.
        static void DestroyDue()
        {
            List<KeyValuePair<Object, double>> due;
            while ((due = doomed.Where(d => d.Value <= now).ToList()).Count > 0)
            {
                doomed.RemoveAll(d => d.Value <= now);
                foreach (KeyValuePair<Object, double> d in due)
                {
                    Kill(d.Key);
                }
            }
            Purge();
        }

        static void TakeInput()
        {
            for (int b = 0; b < 3; b++)
            {
                Input.down[b] = buttons[b] && !Input.held[b];
                Input.up[b] = !buttons[b] && Input.held[b];
                Input.held[b] = buttons[b];
            }
            Input.mousePosition = MousePosition;
            Input.keys = new HashSet<KeyCode>(keys);
            keys.Clear();
            Input.scroll = ScrollWheel;
            ScrollWheel = 0f;
        }

        static void RunStarts()
        {
            List<MonoBehaviour> ready;
            while ((ready = pending.Where(Startable).OrderBy(m => m.id).ToList()).Count > 0)
            {
                foreach (MonoBehaviour m in ready.Where(Startable))
                {
                    pending.Remove(m);
                    m.started = true;
                    Call(m, "Start");
                }
            }
        }

        static bool Startable(MonoBehaviour m)
        {
            return !m.destroyed && m.gameObject.active;
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour m in comps.OfType<MonoBehaviour>().ToArray())
            {
                // Only started, destroyed and the object's active state are checked, with no
                // enabled flag, whereas Unity also skips behaviours that are disabled.
                if (m.started && !m.destroyed && m.gameObject.active)
                {
                    Call(m, message);
                }
            }
        }

        static void Purge()
        {
            objects.RemoveAll(g => g.destroyed || g.prefab);
            comps.RemoveAll(c => c.destroyed || c.gameObject.prefab);
            pending.RemoveAll(m => m.destroyed || m.gameObject.prefab);
            routines.RemoveAll(r => r.done);
        }

        // Awake once, then OnEnable, and Start queued for before the first Update.
        internal static void Activate(MonoBehaviour m)
        {
            if (!m.awoken)
            {
                m.awoken = true;
                Call(m, "Awake");
            }
            if (!m.live && m.gameObject.active)
            {
                m.live = true;
                Call(m, "OnEnable");
            }
            if (!m.started && !m.queued)
            {
                m.queued = true;
                pending.Add(m);
            }
        }

        internal static void Deactivate(MonoBehaviour m)
        {
            if (m.live)
            {
                m.live = false;
                Call(m, "OnDisable");
            }
            foreach (Coroutine r in routines)
            {
                if (r.owner == (object)m)
                {
                    r.done = true;
                }
            }
        }

        internal static List<GameObject> Tree(GameObject root)
        {
            List<GameObject> list = new List<GameObject> { root };
            for (int i = 0; i < list.Count; i++)
            {
                list.AddRange(list[i].transform.kids.Select(k => k.gameObject));
            }
            return list;
        }

        // Destroys a game object at once: OnDisable, then OnDestroy, for it and all below it; stops their coroutines,
        // detaches it from its parent and marks everything destroyed.
        static void Kill(Object o)
        {
            GameObject go = (GameObject)o;
            if (go == null)
            {
                return;
            }
            Component[] cs = Tree(go).SelectMany(g => g.comps).ToArray();
            foreach (MonoBehaviour m in cs.OfType<MonoBehaviour>())
            {
                Deactivate(m);
            }
            foreach (MonoBehaviour m in cs.OfType<MonoBehaviour>())
            {
                if (m.awoken)
                {
                    Call(m, "OnDestroy");
                }
            }
            go.transform.Link(null);
            foreach (GameObject g in Tree(go))
            {
                g.destroyed = true;
            }
            foreach (Component c in cs)
            {
                c.destroyed = true;
            }
        }

        // Instantiate: a deep copy of the hierarchy whose references into it point at the copies.
        internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            quiet++;
            try
            {
                root = CloneTree(src, null, map);
                foreach (KeyValuePair<object, object> kv in map)
                {
                    if (kv.Key is MonoBehaviour)
                    {
                        foreach (FieldInfo f in Fields(kv.Key.GetType()))
                        {
                            f.SetValue(kv.Value, Remap(f.GetValue(kv.Key), map));
                        }
                    }
                }
            }
            finally
            {
                quiet--;
            }
            root.name = src.name + " (Clone)";
            root.transform.position = position ?? src.transform.position;
            root.transform.rotation = position != null ? rotation : src.transform.rotation;
            if (quiet == 0)
            {
                foreach (GameObject g in Tree(root))
                {
                    foreach (MonoBehaviour m in g.comps.OfType<MonoBehaviour>().ToArray())
                    {
                        if (g.active && !m.destroyed)
                        {
                            Activate(m);
                        }
                    }
                }
            }
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject s, Transform parent, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(s.name) { tag = s.tag, activeSelf = s.activeSelf };
            Transform t = g.transform, st = s.transform;
            map[s] = g;
            map[st] = t;
            t.lp = st.lp;
            t.lr = st.lr;
            t.ls = st.ls;
            t.Link(parent);
            foreach (Component c in s.comps.Skip(1))
            {
                Component d = c.GetType().Assembly == typeof(Object).Assembly ? c.Copy() : (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(d);
                map[c] = d;
            }
            foreach (Transform k in st.kids)
            {
                CloneTree(k.gameObject, t, map);
            }
            return g;
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            object n;
            if (v is Object)
            {
                return map.TryGetValue(v, out n) ? n : v;
            }
            if (v is Array)
            {
                Array a = (Array)((Array)v).Clone();
                for (int i = 0; i < a.Length; i++)
                {
                    a.SetValue(Remap(a.GetValue(i), map), i);
                }
                return a;
            }
            if (v != null && IsList(v.GetType()))
            {
                IList l = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in (IList)v)
                {
                    l.Add(Remap(e, map));
                }
                return l;
            }
            // Any other reference, such as an instance of a Serializable plain class, is shared by
            // the original and the clone, whereas Unity gives the clone its own copy.
            return v;
        }

        internal static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        // The fields Unity would serialize on a script: public instance fields, leaving out interfaces, delegates and
        // generic collections other than List.
        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] fs;
            if (!fieldCache.TryGetValue(type, out fs))
            {
                // Unity also serializes non-public fields marked SerializeField and skips public
                // fields marked NonSerialized. This filter looks only at public fields and at no
                // attributes, so a private serialized field keeps its initial value in a clone,
                // and a NonSerialized public field is copied anyway.
                fieldCache[type] = fs = type.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f =>
                    !f.IsInitOnly && !f.FieldType.IsInterface && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                    && (!f.FieldType.IsGenericType || f.FieldType.IsValueType || IsList(f.FieldType))).ToArray();
            }
            return fs;
        }

        // Methods of that name with at most one parameter, any visibility, on the script's classes (most derived first).
        internal static MethodInfo[] Methods(Type type, string name)
        {
            MethodInfo[] ms;
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            if (!methodCache.TryGetValue(key, out ms))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                {
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
                }
                methodCache[key] = ms = list.ToArray();
            }
            return ms;
        }

        // Calls an engine message (no parameters) if the script has it.
        static void Call(MonoBehaviour m, string message)
        {
            MethodInfo mi = Methods(m.GetType(), message).FirstOrDefault(x => x.GetParameters().Length == 0);
            if (mi != null)
            {
                Invoke(m, mi, null);
            }
        }

        // As in Unity, an exception is logged and the frame goes on; a method returning IEnumerator runs as a coroutine.
        internal static void Invoke(MonoBehaviour m, MethodInfo mi, object[] args)
        {
            try
            {
                IEnumerator it = mi.Invoke(m, args) as IEnumerator;
                if (it != null)
                {
                    m.StartCoroutine(it);
                }
            }
            catch (TargetInvocationException e)
            {
                Console.Out.WriteLine(e.InnerException);
            }
        }

        // Runs a coroutine to its next yield and records what it waits for.
        internal static void Advance(Coroutine r)
        {
            bool more;
            try
            {
                more = r.it.MoveNext();
            }
            catch (Exception e)
            {
                Console.Out.WriteLine(e);
                more = false;
            }
            if (!more || r.done)
            {
                r.done = true;
                return;
            }
            r.wait = r.it.Current;
            r.frame = frame;
            r.endOfFrame = r.wait is WaitForEndOfFrame;
            if (r.endOfFrame && endOfFrame)
            {
                r.frame++;
            }
            WaitForSeconds s = r.wait as WaitForSeconds;
            if (s != null)
            {
                r.until = now + s.seconds;
            }
        }

        // Resumes the coroutines due in this pass: after Update (null, seconds, WWW, AsyncOperation) or at the end
        // of the frame (WaitForEndOfFrame; one that yields it again there waits for the next frame's end).
        static void Resume()
        {
            foreach (Coroutine r in routines.ToArray())
            {
                if (r.done || r.endOfFrame != endOfFrame || (endOfFrame ? r.frame > frame : r.frame >= frame))
                {
                    continue;
                }
                object w = r.wait;
                // Any yielded value other than these four resumes on the next frame, so yielding a
                // Coroutine from StartCoroutine does not wait for it to finish as it does in
                // Unity.
                if (w is WaitForSeconds ? now >= r.until : w is WWW ? ((WWW)w).isDone : !(w is AsyncOperation) || ((AsyncOperation)w).isDone)
                {
                    Advance(r);
                }
            }
        }
    }
}
