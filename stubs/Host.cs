// Stand-in for the Unity engine's player loop: the scene's objects, the messages, Invoke and
// coroutines, destroying, scene loads and the frames. A host registers scenes and runs frames here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal class Job
        {
            public MonoBehaviour owner;
            public string name;
            public double at;
            public float repeat;
            public IEnumerator routine;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        // Host: every object of the scene, active or not, in creation order.
        public static IReadOnlyList<GameObject> Objects { get { return objects; } }
        internal static List<Job> jobs = new List<Job>();
        internal static List<KeyValuePair<Object, double>> dooms = new List<KeyValuePair<Object, double>>();
        static List<Action> later = new List<Action>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
        internal static double time;
        internal static int building;
        internal static bool down;
        static bool tapped;
        internal static string loading;

        // Empties the scene, the assets and the clock.
        public static void Reset()
        {
            objects.Clear();
            jobs.Clear();
            dooms.Clear();
            later.Clear();
            Resources.assets.Clear();
            time = 0;
            loading = null;
        }

        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        // Destroys every object but those kept by DontDestroyOnLoad, then builds the scene.
        public static void LoadScene(string name)
        {
            foreach (GameObject g in objects.ToList())
            {
                if (!g.transform.root.gameObject.kept)
                {
                    Kill(g);
                }
            }
            Build(scenes[name]);
        }

        // What is made in build gets its messages once it is built, in creation order.
        public static void Build(Action build)
        {
            HashSet<GameObject> before = new HashSet<GameObject>(objects);
            building++;
            build();
            building--;
            Wake(objects.Where(g => !before.Contains(g)).ToList());
        }

        // One tap on the screen: GetMouseButtonDown(0) holds in the next frame.
        public static void Tap()
        {
            tapped = true;
        }

        internal static void Later(Action action)
        {
            later.Add(action);
        }

        public static void Frame()
        {
            time += Time.deltaTime;
            down = tapped;
            tapped = false;
            List<Action> now = later;
            later = new List<Action>();
            now.ForEach(a => a());
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
            {
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            // Each body moves once a frame with the frame's deltaTime, before Update, unlike
            // Unity, which steps physics on a fixed timestep apart from the frame rate.
            Live<Rigidbody>().ForEach(r => r.Step());
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
            {
                if (b.started && Runs(b))
                {
                    Call(b, "Update");
                }
            }
            foreach (Job j in jobs.ToList())
            {
                if (jobs.Contains(j) && j.at <= time + 1e-6)
                {
                    if (j.owner == null)
                    {
                        jobs.Remove(j);
                    }
                    else if (j.routine != null)
                    {
                        Step(j);
                    }
                    else
                    {
                        j.at += j.repeat;
                        if (j.repeat <= 0)
                        {
                            jobs.Remove(j);
                        }
                        Call(j.owner, j.name);
                    }
                }
            }
            Live<Animator>().ForEach(a => a.Step());
            foreach (KeyValuePair<Object, double> d in dooms.ToList())
            {
                if (d.Value <= time + 1e-6)
                {
                    dooms.Remove(d);
                    Kill(d.Key);
                }
            }
            if (loading != null)
            {
                string name = loading;
                loading = null;
                LoadScene(name);
            }
            down = false;
        }

        static bool Runs(MonoBehaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        internal static List<T> Live<T>()
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();
        }

        internal static void Step(Job job)
        {
            if (!job.routine.MoveNext())
            {
                jobs.Remove(job);
                return;
            }
            WaitForSeconds wait = job.routine.Current as WaitForSeconds;
            job.at = time + (wait == null ? 1e-5 : wait.seconds);
        }

        internal static void Wake(List<GameObject> gos)
        {
            foreach (GameObject g in gos)
            {
                if (building == 0 && g.scene && g.activeInHierarchy)
                {
                    g.components.ToList().ForEach(Wake);
                }
            }
        }

        internal static void Wake(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
                if (b.enabled)
                {
                    Call(b, "OnEnable");
                }
            }
        }

        // Calls a method by name, public or private, with as many of the arguments as it takes.
        internal static object Call(object target, string method, params object[] args)
        {
            Tuple<Type, string> key = Tuple.Create(target.GetType(), method);
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                m = methods[key] = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
            }
            try
            {
                return m == null ? null : m.Invoke(target, args.Take(m.GetParameters().Length).ToArray());
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        static void Kill(Object obj)
        {
            GameObject go = obj as GameObject;
            if (obj.destroyed)
            {
                return;
            }
            if (go == null)
            {
                Component c = (Component)obj;
                if (c is MonoBehaviour && ((MonoBehaviour)c).awoken)
                {
                    Call(c, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            List<GameObject> all = go.Subtree().ToList();
            foreach (MonoBehaviour b in all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                if (b.awoken)
                {
                    Call(b, "OnDestroy");
                }
            }
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
                objects.Remove(g);
            }
            if (go.transform.parentTransform != null)
            {
                go.transform.parentTransform.children.Remove(go.transform);
            }
        }

        // A deep copy: references inside the copied hierarchy point at the copies, and each copied
        // component that holds materials gets its own.
        internal static T Copy<T>(T original, Action<Transform> place) where T : Object
        {
            GameObject source = original is Component ? ((Component)(Object)original).gameObject : original as GameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            building++;
            GameObject copy = CopyTree(source, null, map);
            building--;
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = source.transform.position;
            copy.transform.localRotation = source.transform.rotation;
            if (place != null)
            {
                place(copy.transform);
            }
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                foreach (FieldInfo f in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    // Only public instance fields are carried over to the copy, unlike Unity's
                    // Instantiate, which also copies private fields marked SerializeField.
                    f.SetValue(pair.Value, Map(f.GetValue(pair.Key), map));
                }
            }
            Wake(copy.Subtree().ToList());
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.active = source.active;
            copy.transform.parentTransform = parent;
            if (parent != null)
            {
                parent.children.Add(copy.transform);
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            Object[] array = value as Object[];
            Object mapped;
            if (!ReferenceEquals(o, null))
            {
                return map.TryGetValue(o, out mapped) ? mapped : o is Material ? o.Clone() : o;
            }
            if (array != null)
            {
                Array copy = Array.CreateInstance(value.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Map(array[i], map), i);
                }
                return copy;
            }
            return value;
        }
    }
}
