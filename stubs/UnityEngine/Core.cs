// Stand-in for the core of the Unity engine: objects with Unity's fake null, GameObjects, components,
// transforms, the MonoBehaviour lifecycle called by reflection, coroutines, time, scenes, and the frame
// loop (Engine) that the host drives. Plain data: no drawing, no physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        internal virtual bool IsDead
        {
            get { return destroyed; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.IsDead;
            bool bNull = b is null || b.IsDead;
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

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!(obj is null))
            {
                Engine.pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component ? ((Component)target).gameObject : (GameObject)target;
            // Unity keeps only root objects and, given a child, warns and keeps nothing; this stub
            // marks the child's root instead, carrying the whole tree over.
            go.transform.root.gameObject.keptOnLoad = true;
        }

        /// <summary>
        /// The rotation argument is ignored, unlike Unity, which applies it to the copy.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original is Component ? ((Component)(object)original).gameObject : original as GameObject;
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject copy = Engine.Copy(source, map);
            copy.transform.position = position;
            if (!Engine.building)
            {
                Engine.Awaken(copy);
            }
            return (T)map[original];
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        public bool activeSelf = true;
        internal List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        internal bool isPrefab;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        GameObject()
        {
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            if (c is MonoBehaviour && !Engine.building && !isPrefab && activeInHierarchy)
            {
                Engine.AwakeOne((MonoBehaviour)(object)c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (isPrefab || destroyed || Engine.building || was == activeInHierarchy)
            {
                return;
            }
            if (value)
            {
                Engine.Awaken(this);
            }
            else
            {
                Engine.Deactivate(this);
            }
        }

        /// <summary>
        /// A missing method is skipped silently here; Unity's default for SendMessage logs an error
        /// when no component has it.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour)
                {
                    Engine.Call((MonoBehaviour)c, methodName);
                }
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.objects)
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        internal GameObject CopyShell()
        {
            GameObject go = new GameObject();
            go.name = name;
            go.activeSelf = activeSelf;
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        internal override bool IsDead
        {
            get { return destroyed || gameObject is null || gameObject.destroyed; }
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled calls neither OnEnable nor OnDisable in this stub, unlike Unity; Engine
        /// only reads the flag when picking the behaviours that run.
        /// </summary>
        public bool enabled = true;
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        Vector3 local;
        public Vector3 localScale = Vector3.one;

        public Vector3 localPosition
        {
            get { return local; }
            set { local = value; }
        }

        /// <summary>
        /// World position is the sum of the parents' local offsets; parent rotation and scale,
        /// which Unity applies, are ignored here.
        /// </summary>
        public Vector3 position
        {
            get { return parentTransform is null ? local : parentTransform.position + local; }
            set { local = parentTransform is null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return parentTransform is null ? this : parentTransform.root; }
        }

        public void SetParent(Transform newParent)
        {
            // The world position is always kept, as Unity does by default; there is no
            // worldPositionStays overload.
            Vector3 world = position;
            if (!(parentTransform is null))
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (!(newParent is null))
            {
                newParent.children.Add(this);
            }
            position = world;
        }

        internal void ResetLinks()
        {
            parentTransform = null;
            children = new List<Transform>();
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> coroutines = new List<Coroutine>();
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, args), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.methodName == methodName)
                {
                    c.stopped = true;
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines)
            {
                c.stopped = true;
            }
        }

        internal void ResetState()
        {
            coroutines = new List<Coroutine>();
            awoken = false;
            started = false;
        }
    }

    public class YieldInstruction
    {
    }

    public class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal string methodName;
        internal bool stopped;
        internal bool done;
        internal object waitFor;
        internal float resumeAt;
        internal int lastFrame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Ready treats this as a plain value, so the coroutine resumes on the next Step's coroutine
    /// pass rather than after a physics step as in Unity.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone;
    }

    public static class Time
    {
        public const float frameTime = 0.02f;
        public static float timeScale = 1f;
        public static float time;

        /// <summary>
        /// Every frame lasts exactly 0.02 s times timeScale, so three Steps at timeScale 1 move
        /// Time.time from 0 to 0.06, where Unity's frame times vary.
        /// </summary>
        public static float deltaTime
        {
            get { return frameTime * timeScale; }
        }
    }

    /// <summary>The frame loop that Unity's player runs; the host and the tests drive it.</summary>
    public static class Engine
    {
        public static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        public static readonly List<string> errors = new List<string>();
        public static string sceneName;
        public static int frame;
        public static bool quitRequested;
        internal static bool building;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static string pendingScene;
        static AsyncOperation pendingLoad;
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>Forgets every object and timer, as a new launch of the game starts with none.</summary>
        public static void Reset()
        {
            objects = new List<GameObject>();
            coroutines = new List<Coroutine>();
            pendingDestroys = new List<KeyValuePair<Object, float>>();
            pendingScene = null;
            pendingLoad = null;
            sceneName = null;
            frame = 0;
            quitRequested = false;
            Time.time = 0f;
            Time.timeScale = 1f;
        }

        /// <summary>Marks an object built by the host as a prefab: outside the scene, never started.</summary>
        public static void MakePrefab(GameObject go)
        {
            go.isPrefab = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children)
            {
                MakePrefab(child.gameObject);
            }
        }

        public static IEnumerable<GameObject> SceneObjects
        {
            get { return objects.ToArray(); }
        }

        public static void LoadScene(string name)
        {
            RequestScene(name);
            SwitchScene();
        }

        internal static AsyncOperation RequestScene(string name)
        {
            pendingScene = name;
            pendingLoad = new AsyncOperation();
            return pendingLoad;
        }

        static void SwitchScene()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent is null && !go.keptOnLoad)
                {
                    DestroyNow(go);
                }
            }
            sceneName = pendingScene;
            AsyncOperation load = pendingLoad;
            pendingScene = null;
            List<GameObject> before = new List<GameObject>(objects);
            building = true;
            try
            {
                // An unregistered name throws KeyNotFoundException out of this call, where Unity
                // only logs that the scene can't be loaded.
                sceneBuilders[sceneName]();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (!before.Contains(go) && go.transform.parent is null)
                {
                    Awaken(go);
                }
            }
            // Unity passes the loaded scene's build index; here every load passes 0.
            Broadcast("OnLevelWasLoaded", 0);
            DestroyDue();
            load.isDone = true;
        }

        /// <summary>Runs one frame of 1/50 s: Start, Update, coroutines, LateUpdate, then destroys and a scene load.</summary>
        public static void Step()
        {
            // No FixedUpdate is ever called in this loop, unlike Unity's player loop.
            frame++;
            Time.time += Time.deltaTime;
            Input.NextFrame();
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (Live(mb) && !mb.started)
                {
                    mb.started = true;
                    IEnumerator routine = Call(mb, "Start") as IEnumerator;
                    if (routine != null)
                    {
                        StartCoroutine(mb, routine, "Start");
                    }
                }
            }
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (Live(mb) && mb.started)
                {
                    Call(mb, "Update");
                }
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.stopped && !c.done && c.lastFrame != frame && Ready(c))
                {
                    Advance(c);
                }
            }
            coroutines.RemoveAll(c => c.stopped || c.done);
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (Live(mb) && mb.started)
                {
                    Call(mb, "LateUpdate");
                }
            }
            DestroyDue();
            if (pendingScene != null)
            {
                SwitchScene();
            }
        }

        /// <summary>The end of a frame: the objects whose Destroy time has come go.</summary>
        static void DestroyDue()
        {
            foreach (KeyValuePair<Object, float> pending in pendingDestroys.ToArray())
            {
                if (pending.Value <= Time.time)
                {
                    pendingDestroys.Remove(pending);
                    DestroyNow(pending.Key);
                }
            }
        }

        /// <summary>Sends a message to every live behaviour, DontDestroyOnLoad ones included.</summary>
        public static void Broadcast(string methodName, params object[] args)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (Live(mb))
                {
                    Call(mb, methodName, args);
                }
            }
        }

        public static void Quit()
        {
            Broadcast("OnApplicationQuit");
            quitRequested = true;
        }

        static bool Live(MonoBehaviour mb)
        {
            return !mb.IsDead && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy && !mb.gameObject.isPrefab;
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour)
                    {
                        list.Add((MonoBehaviour)c);
                    }
                }
            }
            return list;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo found;
            if (!methods.TryGetValue(key, out found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                methods[key] = found;
            }
            return found;
        }

        internal static object Call(MonoBehaviour mb, string methodName, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), methodName);
            if (m == null)
            {
                return null;
            }
            int count = m.GetParameters().Length;
            object[] passed = count == 0 ? null : args.Length >= count ? args : new object[count];
            try
            {
                return m.Invoke(mb, passed);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        static void Report(Exception e)
        {
            string text = e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
            errors.Add(text);
            Console.WriteLine("Exception: " + text);
        }

        internal static void AwakeOne(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.IsDead && mb.gameObject.activeInHierarchy)
            {
                Call(mb, "OnEnable");
            }
        }

        internal static void Awaken(GameObject go)
        {
            if (go.isPrefab || go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour)
                {
                    AwakeOne((MonoBehaviour)c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Awaken(child.gameObject);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour)
                {
                    ((MonoBehaviour)c).StopAllCoroutines();
                    Call((MonoBehaviour)c, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        /// <summary>
        /// Neither OnDisable nor OnDestroy runs for what is destroyed here or in DestroyTree,
        /// unlike Unity, which calls both.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj.IsDead)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour)
                {
                    ((MonoBehaviour)c).StopAllCoroutines();
                }
                return;
            }
            if (!(go.transform.parent is null))
            {
                go.transform.parent.children.Remove(go.transform);
            }
            DestroyTree(go);
        }

        static void DestroyTree(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour)
                {
                    ((MonoBehaviour)c).StopAllCoroutines();
                }
            }
            foreach (Transform child in go.transform.children)
            {
                DestroyTree(child.gameObject);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.routine = routine;
            c.owner = owner;
            c.methodName = methodName;
            owner.coroutines.Add(c);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static bool Ready(Coroutine c)
        {
            object y = c.waitFor;
            if (y is WaitForSeconds)
            {
                return Time.time >= c.resumeAt;
            }
            if (y is CustomYieldInstruction)
            {
                return !((CustomYieldInstruction)y).keepWaiting;
            }
            if (y is AsyncOperation)
            {
                return ((AsyncOperation)y).isDone;
            }
            if (y is Coroutine)
            {
                return ((Coroutine)y).done || ((Coroutine)y).stopped;
            }
            return true;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            c.lastFrame = frame;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more || c.stopped)
            {
                c.done = true;
                c.owner.coroutines.Remove(c);
                return;
            }
            c.waitFor = c.routine.Current;
            if (c.waitFor is WaitForSeconds)
            {
                c.resumeAt = Time.time + ((WaitForSeconds)c.waitFor).seconds;
            }
        }

        /// <summary>Copies a GameObject with its children and components; references inside the copy point to the copy.</summary>
        internal static GameObject Copy(GameObject source, Dictionary<object, object> map)
        {
            GameObject root = Shell(source, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Value is Component && !(pair.Value is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            return root;
        }

        static GameObject Shell(GameObject source, Dictionary<object, object> map)
        {
            GameObject go = source.CopyShell();
            map[source] = go;
            foreach (Component c in source.components)
            {
                Component copy = (Component)c.ShallowCopy();
                copy.gameObject = go;
                if (copy is MonoBehaviour)
                {
                    ((MonoBehaviour)copy).ResetState();
                }
                go.components.Add(copy);
                map[c] = copy;
            }
            go.transform = (Transform)map[source.transform];
            go.transform.ResetLinks();
            objects.Add(go);
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = Shell(child.gameObject, map);
                Vector3 local = child.localPosition;
                childCopy.transform.SetParent(go.transform);
                childCopy.transform.localPosition = local;
            }
            return go;
        }

        /// <summary>
        /// Every instance field is copied, private and unserialized ones included, where Unity's
        /// Instantiate carries over only serialized fields.
        /// </summary>
        static void CopyFields(object source, object copy, Dictionary<object, object> map)
        {
            for (Type t = copy.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(copy, Remap(f.GetValue(source), map));
                }
            }
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value is Delegate || value.GetType().IsValueType)
            {
                return value;
            }
            object mapped;
            if (map.TryGetValue(value, out mapped))
            {
                return mapped;
            }
            if (value is Object)
            {
                return value;
            }
            if (value is Array)
            {
                Array array = (Array)((Array)value).Clone();
                map[value] = array;
                if (array.Rank == 1 && !array.GetType().GetElementType().IsValueType)
                {
                    for (int i = 0; i < array.Length; i++)
                    {
                        array.SetValue(Remap(array.GetValue(i), map), i);
                    }
                }
                return array;
            }
            Type type = value.GetType();
            if (value is IList && type.IsGenericType)
            {
                IList list = (IList)Activator.CreateInstance(type);
                map[value] = list;
                foreach (object item in (IList)value)
                {
                    list.Add(Remap(item, map));
                }
                return list;
            }
            if ((type.Attributes & TypeAttributes.Serializable) != 0 && type.Assembly != typeof(object).Assembly)
            {
                object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
                map[value] = copy;
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Engine.RequestScene(sceneName);
        }

        public static Scene GetActiveScene()
        {
            Scene scene = new Scene();
            scene.name = Engine.sceneName;
            return scene;
        }
    }
}
