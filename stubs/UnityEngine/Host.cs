// A stand-in for the Unity engine: the engine's loop and the host's hooks. The host (the tests and
// example/) builds scenes, registers them, says what input is held and runs frames; the engine
// sends messages by name, runs Invokes and timed Destroys, copies objects and loads scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Host
    {
        // host hooks: frame length, input held this frame, text typed this frame, whether the game quit
        public static float frameTime = 1 / 60f;
        public static readonly HashSet<string> buttons = new HashSet<string>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static string typed;
        public static bool quit;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(string name, System.Action build)> scenes = new List<(string, System.Action)>();
        internal static int? pendingLoad;
        internal static float time, realTime;
        static readonly List<(float due, MonoBehaviour target, string method, Object destroy)> timers =
            new List<(float, MonoBehaviour, string, Object)>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void Reset()
        {
            objects.Clear(); scenes.Clear(); timers.Clear(); doomed.Clear();
            buttons.Clear(); axes.Clear(); keys.Clear(); Input.lastButtons.Clear(); Input.lastKeys.Clear();
            PlayerPrefs.ints.Clear();
            Physics.Reset();
            typed = null; quit = false; pendingLoad = null; time = realTime = 0;
            Time.timeScale = 1; Time.timeSinceLevelLoad = 0; Time.deltaTime = 0;
            AudioListener.volume = 1;
            Screen.fullScreen = false;
            Application.loadedLevel = 0; Application.loadedLevelName = string.Empty;
        }

        public static void AddScene(string name, System.Action build) => scenes.Add((name, build));

        // Keeps an object out of the scene so that only its copies take part.
        public static GameObject Prefab(GameObject go)
        {
            go.prefab = true;
            return go;
        }

        // The scene's components of one type, for a host that shows what a player sees.
        public static List<T> InScene<T>() where T : Component
        {
            var list = new List<T>();
            foreach (GameObject o in objects)
                if (o.inScene)
                    foreach (Component c in o.components)
                        if (c is T t) list.Add(t);
            return list;
        }

        // Loads a registered scene at once.
        public static void Load(string name)
        {
            Application.LoadLevel(name);
            LoadPending();
        }

        public static void Run(int frames = 1)
        {
            for (int i = 0; i < frames && !quit; i++) Frame();
        }

        static void Frame()
        {
            float dt = frameTime * Time.timeScale;
            Time.deltaTime = dt;
            Time.unscaledDeltaTime = frameTime;
            realTime += frameTime;
            AwakeAll();
            foreach (MonoBehaviour b in InScene<MonoBehaviour>())
                if (b.awoken && !b.started && !b.destroyed)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            // FixedUpdate and the physics step run once a frame in this stub. Unity runs them on
            // their own fixed timestep, zero or more times a frame.
            if (dt > 0)
            {
                Each("FixedUpdate");
                Physics.Step(dt);
            }
            Each("Update");
            Each("OnGUI");
            time += dt;
            Time.timeSinceLevelLoad += dt;
            RunTimers();
            DestroyDoomed();
            LoadPending();
            typed = null;
            Input.lastButtons.Clear(); Input.lastButtons.UnionWith(buttons);
            Input.lastKeys.Clear(); Input.lastKeys.UnionWith(keys);
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour b in InScene<MonoBehaviour>())
                if (b.started && !b.destroyed) Call(b, message, null);
        }

        static void AwakeAll()
        {
            foreach (MonoBehaviour b in InScene<MonoBehaviour>())
                if (!b.awoken && !b.destroyed)
                {
                    b.awoken = true;
                    Call(b, "Awake", null);
                }
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                    m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        static bool Call(MonoBehaviour b, string name, object arg)
        {
            MethodInfo m = Find(b.GetType(), name);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            try { m.Invoke(b, ps.Length == 0 ? null : new[] { arg ?? (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) }); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            return true;
        }

        internal static void Send(GameObject go, string name, object arg, bool requireReceiver)
        {
            bool received = false;
            if (!go.destroyed)
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour b && !b.destroyed) received |= Call(b, name, arg);
            // In this stub a message with no receiver throws, where Unity logs an error instead.
            if (!received && requireReceiver)
                throw new InvalidOperationException("SendMessage " + name + " has no receiver!");
        }

        internal static void Invoke(MonoBehaviour b, string name, float delay) => timers.Add((time + delay, b, name, null));

        internal static void Destroy(Object obj, float delay)
        {
            if ((object)obj == null) return;
            if (delay > 0) timers.Add((time + delay, null, null, obj));
            else doomed.Add(obj);
        }

        static void RunTimers()
        {
            while (true)
            {
                int next = -1;
                for (int i = 0; i < timers.Count; i++)
                    if (timers[i].due <= time && (next < 0 || timers[i].due < timers[next].due)) next = i;
                if (next < 0) return;
                var timer = timers[next];
                timers.RemoveAt(next);
                if ((object)timer.destroy != null) doomed.Add(timer.destroy);
                else if (!timer.target.destroyed) Call(timer.target, timer.method, null);
            }
        }

        static void DestroyDoomed()
        {
            while (doomed.Count > 0)
            {
                Object obj = doomed[0];
                doomed.RemoveAt(0);
                if (obj.destroyed) continue;
                if (obj is GameObject go) DestroyTree(go);
                else if (obj is Component c && !(c is Transform))
                {
                    c.destroyed = true;
                    c.go.components.Remove(c);
                }
            }
            timers.RemoveAll(t => (object)t.target != null && t.target.destroyed);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            go.transform.parent = null;
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            objects.Remove(go);
        }

        static void LoadPending()
        {
            if (pendingLoad == null) return;
            int index = pendingLoad.Value;
            pendingLoad = null;
            foreach (GameObject o in objects.ToArray())
                if (o.transform.parent == null && !o.prefab && !o.keep) DestroyTree(o);
            doomed.Clear();
            timers.RemoveAll(t => (object)t.target != null ? t.target.destroyed : t.destroy.destroyed);
            Time.timeSinceLevelLoad = 0;
            Application.loadedLevel = index;
            Application.loadedLevelName = scenes[index].name;
            scenes[index].build();
            AwakeAll();
        }

        // Copies the object with its children and every component's public fields; references into
        // the copied hierarchy point at the copy's counterparts.
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(original, map);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, pair.Value, map);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var pair in map)
                if (pair.Value is MonoBehaviour b)
                {
                    b.awoken = true;
                    Call(b, "Awake", null);
                }
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            foreach (Component c in original.components)
                if (!(c is Transform) && !c.destroyed)
                {
                    var twin = (Component)Activator.CreateInstance(c.GetType());
                    copy.Attach(twin);
                    map[c] = twin;
                }
            foreach (Transform child in original.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parent = copy.transform;
                childCopy.transform.localPosition = child.localPosition;
                childCopy.transform.localRotation = child.localRotation;
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            // Only public fields are copied, and instances of classes without [Serializable] are
            // shared rather than copied. Unity also copies private fields marked SerializeField,
            // skips fields marked NonSerialized, and does not carry over values of types it cannot
            // serialize.
            foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out object twin) ? twin : o;
                case Array array:
                    var arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list:
                    var listCopy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list) listCopy.Add(CopyValue(item, map));
                    return listCopy;
            }
            Type type = value.GetType();
            if (!type.IsClass || type == typeof(string) || !type.IsDefined(typeof(SerializableAttribute), false)) return value;
            object copy = RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, copy, map);
            return copy;
        }
    }
}
