// Stand-in for the Unity engine's player loop: scene loading, frames, the calls into scripts by name
// (Awake, Start, Update, OnGUI, OnTriggerEnter2D), coroutines and 2D trigger boxes. Unity is not rebuilt;
// the console host in play/ registers the scenes, sets the input and calls Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Seconds of one frame at time scale 1.</summary>
        public const float Step = 0.02f;

        internal static List<GameObject> objects = new List<GameObject>();
        static List<Routine> routines = new List<Routine>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static float time;
        static int frame;
        internal static string pendingScene;

        /// <summary>Input of the next frames, set by the host.</summary>
        public static Touch? touch;
        public static KeyCode? key;
        public static string guiClick;

        /// <summary>What the debug overlay drew in the last frame.</summary>
        public static List<string> guiCaptions = new List<string>();

        /// <summary>The active objects of the running scene, in the order they were made.</summary>
        public static IEnumerable<GameObject> Objects => Live();

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>Takes a built object out of the running scene: it stays a prefab until instantiated.</summary>
        public static void Prefab(GameObject prefab)
        {
            objects.Remove(prefab);
            foreach (var child in prefab.transform.children) Prefab(child.gameObject);
        }

        /// <summary>
        /// Removes all objects but those kept by DontDestroyOnLoad, builds the scene, then wakes its
        /// active objects.
        /// </summary>
        public static void LoadScene(string name)
        {
            foreach (var gameObject in objects.Where(g => !g.Kept)) gameObject.destroyed = true;
            Sweep();
            int first = objects.Count;
            scenes[name]();
            Awake(objects.Skip(first).ToList());
        }

        /// <summary>
        /// One frame. The host's input (a click) runs after the frame's time is taken, before the scripts'
        /// Start and Update, as Unity's event system does within a frame.
        /// </summary>
        public static void Frame(Action input = null)
        {
            frame++;
            Time.deltaTime = Step * Time.timeScale;
            Time.realtimeSinceStartup += Step;
            time += Time.deltaTime;
            input?.Invoke();

            foreach (var behaviour in Behaviours().Where(b => !b.started)) {
                if (!Alive(behaviour)) continue;
                Wake(behaviour);
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in Behaviours().Where(b => b.started)) {
                if (Alive(behaviour)) Call(behaviour, "Update");
            }
            foreach (var routine in routines.ToList()) {
                if (routine.frame < frame && time >= routine.resumeAt && !routine.owner.gameObject.destroyed) Resume(routine);
            }
            Triggers();
            guiCaptions.Clear();
            foreach (var behaviour in Behaviours().Where(b => b.started)) {
                if (Alive(behaviour)) Call(behaviour, "OnGUI");
            }

            Sweep();
            key = null;
            guiClick = null;
            if (pendingScene != null) {
                var scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
        }

        internal static List<GameObject> Live()
        {
            return objects.Where(g => !g.destroyed && g.activeInHierarchy).ToList();
        }

        internal static void Awake(List<GameObject> created)
        {
            foreach (var behaviour in created.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList()) {
                if (Alive(behaviour)) Wake(behaviour);
            }
        }

        static void Wake(MonoBehaviour behaviour)
        {
            if (behaviour.awoken) return;
            behaviour.awoken = true;
            Call(behaviour, "Awake");
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        static bool Alive(MonoBehaviour behaviour)
        {
            return !behaviour.gameObject.destroyed && behaviour.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Calls each pair of overlapping boxes once when they begin to overlap, on both sides.
        /// </summary>
        static void Triggers()
        {
            var colliders = Live().SelectMany(g => g.components.OfType<Collider2D>()).ToList();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    var pair = (colliders[i], colliders[j]);
                    if (!Overlap(colliders[i], colliders[j])) {
                        touching.Remove(pair);
                    }
                    else if (touching.Add(pair)) {
                        Enter(colliders[i], colliders[j]);
                        Enter(colliders[j], colliders[i]);
                    }
                }
            }
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector3 p = a.transform.position, q = b.transform.position;
            Vector3 s = a.transform.localScale, t = b.transform.localScale;
            return Math.Abs(p.x - q.x) * 2 < Math.Abs(a.size.x * s.x) + Math.Abs(b.size.x * t.x)
                && Math.Abs(p.y - q.y) * 2 < Math.Abs(a.size.y * s.y) + Math.Abs(b.size.y * t.y);
        }

        static void Enter(Collider2D self, Collider2D other)
        {
            foreach (var behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToList()) {
                if (Alive(behaviour)) Call(behaviour, "OnTriggerEnter2D", other);
            }
        }

        /// <summary>Destroyed objects leave the scene, with their coroutines.</summary>
        static void Sweep()
        {
            objects.RemoveAll(g => g.destroyed);
            routines.RemoveAll(r => r.owner.gameObject.destroyed);
            touching.RemoveWhere(p => p.Item1.gameObject.destroyed || p.Item2.gameObject.destroyed);
        }

        static void Call(MonoBehaviour behaviour, string name, params object[] args)
        {
            var type = behaviour.GetType();
            if (!methods.TryGetValue((type, name), out var method))
                methods[(type, name)] = method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null) Try(() => {
                method.Invoke(behaviour, args);
                return true;
            });
        }

        /// <summary>
        /// Runs a coroutine to its next yield: null resumes next frame, WaitForSeconds after that much
        /// scaled time.
        /// </summary>
        internal static void Resume(Routine routine)
        {
            routines.Remove(routine);
            routine.frame = frame;
            if (!Try(routine.steps.MoveNext)) return;
            var wait = routine.steps.Current as WaitForSeconds;
            routine.resumeAt = time + (wait == null ? 0 : wait.seconds);
            routines.Add(routine);
        }

        /// <summary>As in Unity, a script's exception is logged and the frame goes on.</summary>
        static bool Try(Func<bool> step)
        {
            try {
                return step();
            }
            catch (Exception e) {
                Debug.LogError(e is TargetInvocationException ? e.InnerException : e);
                return false;
            }
        }

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public int frame;
            public float resumeAt;
        }
    }
}
