// Stands in for the Unity engine (UnityEngine): the player loop and the host API (Engine), plus
// Application, Time and Screen. Frames are fixed at 1/60 s and driven by Engine.Step; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // Where new GameObjects go: assets (prefabs), a scene being built, or the running scene.
        enum Mode { Runtime, Loading, Asset }

        sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int startFrame;
        }

        const float FrameTime = 1f / 60f;

        static Mode mode = Mode.Runtime;
        static int frame;
        static string pendingScene;
        static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly RenderTexture renderSource = new RenderTexture(Screen.width, Screen.height);
        static readonly RenderTexture renderDestination = new RenderTexture(Screen.width, Screen.height);
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        internal static int loadedLevel;

        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static bool QuitRequested { get; internal set; }

        // Build order is registration order; the index is Application.loadedLevel.
        public static void RegisterScene(string name, Action build)
        {
            int i = scenes.FindIndex(s => s.Key == name);
            if (i >= 0) scenes[i] = new KeyValuePair<string, Action>(name, build);
            else scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        // Builds a prefab as assets (outside the scene, never updated); Resources.Load(path) returns it.
        public static GameObject RegisterPrefab(string path, Func<GameObject> build)
        {
            Mode previous = mode;
            mode = Mode.Asset;
            GameObject root;
            try { root = build(); }
            finally { mode = previous; }
            prefabs[path] = root;
            return root;
        }

        public static void LoadScene(string name)
        {
            pendingScene = null;
            Load(SceneIndex(name));
        }

        // Runs frames of 1/60 s with exactly the given keys held; stops once Application.Quit is called.
        public static void Step(int frames, params KeyCode[] held)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Frame(held ?? new KeyCode[0]);
        }

        public static void Reset()
        {
            foreach (GameObject go in sceneObjects) MarkDestroyed(go);
            sceneObjects.Clear();
            prefabs.Clear();
            scenes.Clear();
            foreach (Object o in pendingDestroy) o.doomed = false;
            pendingDestroy.Clear();
            routines.Clear();
            pendingScene = null;
            QuitRequested = false;
            mode = Mode.Runtime;
            frame = 0;
            loadedLevel = 0;
            Input.Reset();
            Time.Reset();
            Resources.ClearCache();
        }

        /// <summary>
        /// Each frame runs Start, Update, coroutines, LateUpdate and OnRenderImage only; unlike
        /// Unity's player loop there is no FixedUpdate or physics step between them.
        /// </summary>
        static void Frame(KeyCode[] held)
        {
            frame++;
            Input.NextFrame(held);
            Time.Advance(FrameTime);
            foreach (GameObject go in sceneObjects.ToArray())
                foreach (Component c in go.components)
                    if (c is AudioSource source && !source.destroyed && source.enabled && go.activeInHierarchy) source.Advance(FrameTime);

            // Start, until none is pending, including those of objects that other Starts create.
            for (bool ran = true; ran; )
            {
                ran = false;
                foreach (MonoBehaviour mb in Behaviours())
                {
                    if (mb.started || !Live(mb)) continue;
                    mb.started = true;
                    ran = true;
                    Invoke(mb, "Start");
                }
            }

            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && Live(mb)) Invoke(mb, "Update");

            foreach (Routine r in routines.ToArray())
            {
                if (r.startFrame == frame) continue;
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy || r.owner.doomed)
                {
                    routines.Remove(r);
                    continue;
                }
                // Only a ResourceRequest that is not done holds a routine back; any other yielded
                // value resumes it on the next frame, whereas Unity honours yield instructions
                // such as WaitForSeconds and waits the time they give.
                if (r.body.Current is ResourceRequest request && !request.isDone) continue;
                if (!Advance(r)) routines.Remove(r);
            }

            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && Live(mb)) Invoke(mb, "LateUpdate");

            foreach (GameObject go in sceneObjects.ToArray())
            {
                Camera cam = go.GetComponent<Camera>();
                if (cam == null || !cam.enabled || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || !mb.started || !Live(mb)) continue;
                    MethodInfo m = FindMethod(mb.GetType(), "OnRenderImage", 2);
                    if (m != null) Call(m, mb, renderSource, renderDestination);
                }
            }

            EndOfFrame();
        }

        // Scene MonoBehaviours in creation order: objects in creation order, components in add order.
        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in sceneObjects)
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        // Enabled, active in the hierarchy, and neither it nor its objects are to be destroyed.
        static bool Live(MonoBehaviour mb)
        {
            if (mb.doomed || mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) return false;
            for (Transform t = mb.transform; (object)t != null; t = t.parent)
                if (t.gameObject.doomed || t.gameObject.destroyed) return false;
            return true;
        }

        static void EndOfFrame()
        {
            CarryOutDestroys();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                Load(SceneIndex(name));
            }
        }

        static void CarryOutDestroys()
        {
            Object[] doomed = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (Object o in doomed)
            {
                if (o is GameObject go)
                {
                    Transform p = go.transform.parent;
                    if ((object)p != null) RemoveRef(p.children, go.transform);
                    MarkDestroyed(go);
                }
                else if (o is Component c)
                {
                    // Destroying a Transform is silently ignored here, while Unity refuses such a
                    // call and logs an error.
                    if (c is Transform) continue;
                    RemoveRef(c.gameObject.components, c);
                    c.destroyed = true;
                }
                else o.destroyed = true;
            }
            if (doomed.Length > 0) sceneObjects.RemoveAll(g => g.destroyed);
        }

        // Destroys a GameObject, its components and its children.
        static void MarkDestroyed(GameObject go)
        {
            if (go.destroyed) return;
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        static int SceneIndex(string name)
        {
            int i = scenes.FindIndex(s => s.Key == name);
            if (i < 0) throw new ArgumentException("Scene '" + name + "' is not registered with Engine.RegisterScene.");
            return i;
        }

        /// <summary>
        /// Awake is later called on every MonoBehaviour of the new scene, even on inactive
        /// GameObjects, whereas Unity waits until such an object is first activated.
        /// </summary>
        static void Load(int index)
        {
            CarryOutDestroys();
            foreach (GameObject go in sceneObjects) MarkDestroyed(go);
            sceneObjects.Clear();
            routines.Clear();
            Console.WriteLine("scene: " + scenes[index].Key);
            loadedLevel = index;
            mode = Mode.Loading;
            try { scenes[index].Value(); }
            finally { mode = Mode.Runtime; }
            // Awake runs once the whole scene is built, on disabled components too.
            foreach (GameObject go in sceneObjects.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed) Awake(mb);
        }

        internal static void RequestLoad(string name)
        {
            SceneIndex(name);
            pendingScene = name;
        }

        internal static void RequestLoad(int index)
        {
            if (index < 0 || index >= scenes.Count) throw new ArgumentException("Scene index " + index + " is not registered.");
            pendingScene = scenes[index].Key;
        }

        internal static void Register(GameObject go)
        {
            if (mode == Mode.Asset) go.isAsset = true;
            else sceneObjects.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            // Awake runs at once here even when the GameObject is inactive; Unity holds back Awake
            // of components on an inactive object until it is activated.
            if (mode == Mode.Runtime && c is MonoBehaviour mb && !c.gameObject.isAsset) Awake(mb);
        }

        static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Invoke(mb, "Awake");
        }

        /// <summary>
        /// Only an exact, whole name matches here, while Unity's GameObject.Find also accepts a
        /// slash-separated path of names through the hierarchy.
        /// </summary>
        internal static GameObject Find(string name)
        {
            foreach (GameObject go in sceneObjects)
                if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        internal static void Destroy(Object obj)
        {
            if (obj == null || obj.doomed) return;
            obj.doomed = true;
            pendingDestroy.Add(obj);
        }

        // Clones the whole hierarchy under the given GameObject (or under a component's GameObject and
        // returns the matching component of the clone).
        internal static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new ArgumentException("Instantiate takes a GameObject or a component, not " + original.GetType().Name);

            Dictionary<Object, Object> clones = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> sources = new List<Component>();
            GameObject root = CloneTree(source, null, clones, sources);
            root.name = source.name + "(Clone)";
            if ((object)source.transform.parent != null)
            {
                root.transform.localPos = source.transform.position;
                root.transform.localRot = source.transform.rotation;
                root.transform.localScl = source.transform.lossyScale;
            }

            Func<object, object> remap = v => v is Object o && clones.TryGetValue(o, out Object c) ? c : v;
            foreach (Component c in sources) ((Component)clones[c]).CopyFrom(c, remap);

            // Like ComponentAdded, this wakes the clones even when the cloned hierarchy is
            // inactive, unlike Unity.
            if (mode == Mode.Runtime && !root.isAsset)
                foreach (Component c in sources)
                    if (clones[c] is MonoBehaviour mb) Awake(mb);
            return clones[original];
        }

        static GameObject CloneTree(GameObject source, GameObject parent, Dictionary<Object, Object> clones, List<Component> sources)
        {
            GameObject go = new GameObject(source.name);
            go.layer = source.layer;
            go.SetActive(source.activeSelf);
            Transform t = go.transform, st = source.transform;
            t.localPos = st.localPos;
            t.localRot = st.localRot;
            t.localScl = st.localScl;
            if (parent != null) t.SetParentRaw(parent.transform);
            clones[source] = go;
            clones[st] = t;
            foreach (Component c in source.components)
            {
                if (c.destroyed || c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                clones[c] = copy;
                sources.Add(c);
            }
            foreach (Transform child in st.children.ToArray()) CloneTree(child.gameObject, go, clones, sources);
            return go;
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body, startFrame = frame };
            if (Advance(r)) routines.Add(r);
        }

        static bool Advance(Routine r)
        {
            try { return r.body.MoveNext(); }
            catch (Exception e)
            {
                Report(r.owner.GetType().Name + " coroutine", e);
                return false;
            }
        }

        // A method by name and parameter count, whatever its access, searched up the class chain.
        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                    if (m.Name == name && m.GetParameters().Length == parameters) { found = m; break; }
            methods[key] = found;
            return found;
        }

        static void Invoke(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            if (m != null) Call(m, mb);
        }

        // Like Unity, an exception in a script is reported and the frame goes on.
        internal static object Call(MethodInfo m, object target, params object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e)
            {
                Report(m.DeclaringType.Name + "." + m.Name, e.InnerException ?? e);
                return null;
            }
        }

        static void Report(string where, Exception e)
        {
            Console.Error.WriteLine("exception in " + where + ": " + e);
        }

        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0) list.RemoveAt(i);
        }
    }

    public static class Application
    {
        public static void LoadLevel(string name) { Engine.RequestLoad(name); }

        public static void LoadLevel(int index) { Engine.RequestLoad(index); }

        public static int loadedLevel { get { return Engine.loadedLevel; } }

        /// <summary>
        /// Only sets the flag that makes Engine.Step stop running frames; Unity closes the player
        /// itself.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; }

        // PERSISTENT_DATA_PATH, else PersistentData in the working directory; made when missing.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1;

        internal static void Advance(float frameTime)
        {
            unscaledTime += frameTime;
            deltaTime = frameTime * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = 0;
            timeScale = 1;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Always 1280 by 720 here, whereas Unity reports the size of the actual window or display.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }
}
