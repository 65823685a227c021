// Stand-in for the Unity player loop: the engine's bookkeeping behind the UnityEngine stand-in (life
// cycle, coroutines, Invoke, Destroy, scene loads) and the host's part (frames, touches, the data
// folder, scene builders, the log). It is not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // For the host.
        public static float deltaTime = 0.02f;
        public static string persistentDataPath = "";
        public static string loadedScene;
        public static bool quit;
        public static readonly List<string> log = new List<string>();

        internal static double time;
        internal static int frameCount;
        internal static Vector2[] touches = new Vector2[0];
        internal static bool buildingAsset;
        internal static int generation;

        class Invocation { public MonoBehaviour target; public MethodInfo method; public double due; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pendingScene;
        const double EPSILON = 1e-6;

        // A fresh start of the app: every object goes, PlayerPrefs are read again from dataPath.
        public static void Reset(string dataPath)
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parentTrf == null) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear();
            toDestroy.Clear(); kept.Clear(); scenes.Clear(); log.Clear();
            pendingScene = null; loadedScene = null; quit = false;
            time = 0; frameCount = 0;
            touches = new Vector2[0];
            persistentDataPath = dataPath;
            Directory.CreateDirectory(dataPath);
            generation++;
        }

        public static void SetTouches(params Vector2[] deltaPositions) { touches = deltaPositions; }

        // The builder runs when the scripts load that scene (by build index or by name).
        public static void AddScene(string scene, Action build) { scenes[scene] = build; }

        // Objects made inside build are assets, as prefabs are: outside the scene until instantiated.
        public static GameObject Prefab(Func<GameObject> build)
        {
            buildingAsset = true;
            try { return build(); }
            finally { buildingAsset = false; }
        }

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / deltaTime));
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Frame()
        {
            frameCount++;
            time += deltaTime;
            List<MonoBehaviour> starting;
            while ((starting = behaviours.Where(b => b.live && !b.started).ToList()).Count > 0)
                foreach (MonoBehaviour b in starting)
                {
                    if (!b.live || b.started) continue;
                    b.started = true;
                    if (Call(b, "Start", null) is IEnumerator routine) StartCoroutine(b, routine);
                }
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.live && b.started) Call(b, "Update", null);
            foreach (Coroutine c in coroutines.ToArray())
                if (coroutines.Contains(c) && Ready(c)) Step(c);
            foreach (Invocation i in invokes.ToArray())
                if (time + EPSILON >= i.due && invokes.Remove(i)) Call(i.target, i.method, null);
            foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
            toDestroy.Clear();
            if (pendingScene != null) LoadSceneNow();
        }

        internal static void Write(string message)
        {
            log.Add(message);
            Console.WriteLine(message);
        }

        internal static void Register(GameObject go)
        {
            if (!go.asset) objects.Add(go);
        }

        internal static void Attach(GameObject go, Component component)
        {
            component.owner = go;
            go.components.Add(component);
            if (!go.asset && component is MonoBehaviour b) behaviours.Add(b);
        }

        internal static IEnumerable<T> SceneComponents<T>()
        {
            return objects.Where(go => !go.destroyed).SelectMany(go => go.components.OfType<T>()).ToArray();
        }

        // Brings the life cycle of go and its children in line with their state: Awake and OnEnable
        // when active, OnDisable when not; coroutines stop with the object.
        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.destroyed) continue;
                bool active = !go.asset && !go.destroyed && go.activeInHierarchy;
                if (active && !b.awoken) { b.awoken = true; Call(b, "Awake", null); }
                bool live = active && b.awoken && b.enabledFlag;
                if (live && !b.live) { b.live = true; Call(b, "OnEnable", null); }
                else if (!live && b.live) { b.live = false; Call(b, "OnDisable", null); }
                if (!active) coroutines.RemoveAll(co => co.owner == b);
            }
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static GameObject Find(string name)
        {
            return objects.FirstOrDefault(go => !go.destroyed && go.name == name && go.activeInHierarchy);
        }

        // The message goes to every script on the object that has a method of that name.
        internal static void SendMessage(GameObject go, string methodName, object value)
        {
            if (!go.activeInHierarchy) return;
            bool received = false;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                MethodInfo method = FindMethod(b.GetType(), methodName, value);
                if (method == null) continue;
                received = true;
                Call(b, method, value);
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        static MethodInfo FindMethod(Type type, string name, object argument)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo[] methods = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name).ToArray();
                if (methods.Length == 0) continue;
                MethodInfo match = methods.FirstOrDefault(m => m.GetParameters().Length == 1 && argument != null
                    && m.GetParameters()[0].ParameterType.IsInstanceOfType(argument));
                return match ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0) ?? methods[0];
            }
            return null;
        }

        static object Call(MonoBehaviour target, string name, object argument)
        {
            MethodInfo method = FindMethod(target.GetType(), name, argument);
            return method == null || method.GetParameters().Length > 0 ? null : Call(target, method, argument);
        }

        // Like Unity, an exception in a script is logged and the frame goes on.
        static object Call(MonoBehaviour target, MethodInfo method, object argument)
        {
            try { return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument }); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.gameObject.asset || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(Coroutine routine)
        {
            if (routine != null) coroutines.Remove(routine);
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); more = false; }
            if (!more) { c.done = true; coroutines.Remove(c); return; }
            c.wait = c.routine.Current;
            c.frame = frameCount;
            if (c.wait is WaitForSeconds w) c.resumeAt = time + w.seconds;
        }

        static bool Ready(Coroutine c)
        {
            if (c.wait is WaitForSeconds) return time + EPSILON >= c.resumeAt;
            if (c.wait is Coroutine other) return other.done;
            if (c.wait is CustomYieldInstruction custom && custom.keepWaiting) return false;
            if (c.wait is AsyncOperation operation && !operation.isDone) return false;
            return frameCount > c.frame;
        }

        // Like Unity, only a method without parameters can be invoked.
        internal static void Invoke(MonoBehaviour target, string methodName, float seconds)
        {
            MethodInfo method = FindMethod(target.GetType(), methodName, null);
            if (method == null || method.GetParameters().Length > 0)
            {
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            invokes.Add(new Invocation { target = target, method = method, due = time + seconds });
        }

        internal static void CancelInvoke(MonoBehaviour target, string methodName)
        {
            invokes.RemoveAll(i => i.target == target && (methodName == null || i.method.Name == methodName));
        }

        internal static bool IsInvoking(MonoBehaviour target, string methodName)
        {
            return invokes.Any(i => i.target == target && i.method.Name == methodName);
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null)) toDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.transform.parentTrf != null) go.transform.parentTrf.children.Remove(go.transform);
                DestroyTree(go);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.owner.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
            objects.Remove(go);
            kept.Remove(go);
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b.live) { b.live = false; Call(b, "OnDisable", null); }
                if (b.awoken) Call(b, "OnDestroy", null);
                behaviours.Remove(b);
                coroutines.RemoveAll(co => co.owner == b);
                invokes.RemoveAll(i => i.target == b);
            }
            c.destroyed = true;
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null) kept.Add(go);
        }

        // Recorded now, loaded at the end of the frame.
        internal static void LoadScene(string scene) { pendingScene = scene; }

        static void LoadSceneNow()
        {
            loadedScene = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parentTrf == null && !kept.Contains(go)) DestroyNow(go);
            Action build;
            if (scenes.TryGetValue(loadedScene, out build)) build();
        }

        internal static void Quit()
        {
            quit = true;
            // This stub only sets a flag and logs, and frames go on as long as the host calls
            // Frame; a Unity player shuts down.
            Write("Application.Quit");
        }

        // A deep copy of the object and its children: public fields copied, references inside the
        // copied tree pointed at the copy.
        internal static Object Instantiate(Object original)
        {
            GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool wasAsset = buildingAsset;
            buildingAsset = false;
            GameObject clone;
            try { clone = CloneTree(source, map); }
            finally { buildingAsset = wasAsset; }
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            clone.name = source.name + "(Clone)";
            clone.transform.localPosition = source.transform.position;
            clone.transform.localRotation = source.transform.rotation;
            Refresh(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name);
            clone.activeSelfFlag = source.activeSelfFlag;
            clone.tag = source.tag;
            map[source] = clone;
            if (source.transform is RectTransform) clone.transform.ToRectTransform();
            map[source.transform] = clone.transform;
            foreach (Component c in source.components.Skip(1))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(clone, copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                Transform childCopy = CloneTree(child.gameObject, map).transform;
                childCopy.parentTrf = clone.transform;
                clone.transform.children.Add(childCopy);
            }
            return clone;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (!field.IsInitOnly) field.SetValue(to, CopyValue(field.GetValue(from), map));
            if (from is Behaviour b) ((Behaviour)to).enabledFlag = b.enabledFlag;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            Object mapped;
            if (value is Object obj) return map.TryGetValue(obj, out mapped) ? mapped : obj;
            // Listeners added at run time are not copied.
            if (value is Events.UnityEvent) return Activator.CreateInstance(value.GetType());
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            return value;
        }
    }
}
