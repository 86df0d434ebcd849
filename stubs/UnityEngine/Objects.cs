// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Transform,
// MonoBehaviour). Unity is not rebuilt: this is a plain stand-in that lets the game's scripts run under the
// console host in play/. Only the members that the scripts and the host call are here.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T) Copy(original, null);
        }

        /// <summary>
        /// The rotation argument is ignored here, while Unity applies it to the copy.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Copy(original, position);
        }

        /// <summary>
        /// Passing a component throws InvalidCastException here, unlike Unity, which destroys just
        /// that component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // The scripts destroy whole game objects only; they leave the scene at the end of the frame.
            ((GameObject) obj).Kill();
        }

        /// <summary>
        /// Only a GameObject is accepted here; Unity also takes a component and keeps its game
        /// object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject) target).kept = true;
        }

        /// <summary>
        /// Copies the object with its children and components, points references that lie inside the
        /// copied tree at the copies, and wakes the copy at once.
        /// </summary>
        static Object Copy(Object original, Vector3? position)
        {
            var source = original as GameObject ?? ((Component) original).gameObject;
            var map = new Dictionary<Object, Object>();
            int first = Engine.objects.Count;
            var copy = CopyTree(source, null, map);
            copy.name += "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            foreach (var component in map.Values.OfType<Component>()) component.Relink(map);
            Engine.Awake(Engine.objects.Skip(first).ToList());
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            foreach (var component in source.components.Where(c => !(c is Transform))) {
                var clone = component.Copy();
                clone.owner = copy;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in source.transform.children.ToList())
                CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool destroyed;
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal bool Kept => kept || transform.parent != null && transform.parent.gameObject.Kept;

        /// <summary>
        /// Only the flag changes here. On activation, Unity also calls the scripts' OnEnable and,
        /// the first time, Awake at once.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { owner = this };
            components.Add(component);
            return component;
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public static GameObject Find(string name)
        {
            return Engine.Live().FirstOrDefault(g => g.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.Live().FirstOrDefault(g => g.tag == tag);
        }

        internal void Kill()
        {
            destroyed = true;
            foreach (var child in transform.children) child.gameObject.Kill();
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;

        public Transform transform => owner.transform;

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : class
        {
            return GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        public T GetComponentInParent<T>() where T : class
        {
            return GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();
        }

        public bool CompareTag(string tag)
        {
            return owner.CompareTag(tag);
        }

        internal virtual Component Copy()
        {
            return (Component) MemberwiseClone();
        }

        /// <summary>
        /// Points the fields of a copied component that refer into the copied tree at the copies.
        /// </summary>
        internal void Relink(Dictionary<Object, Object> map)
        {
            const BindingFlags fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType) {
                foreach (var field in type.GetFields(fields)) {
                    var value = field.GetValue(this);
                    if (value is Object reference && map.TryGetValue(reference, out var copy)) {
                        field.SetValue(this, copy);
                    }
                    else if (value is Object[] array) {
                        var copies = (Object[]) array.Clone();
                        for (int i = 0; i < copies.Length; i++)
                            if (copies[i] != null && map.TryGetValue(copies[i], out var element)) copies[i] = element;
                        field.SetValue(this, copies);
                    }
                }
            }
        }
    }

    public class Transform : Component
    {
        public Transform parent { get; private set; }
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// World position: a child's is its parent's plus its own offset.
        /// </summary>
        public Vector3 position {
            // Parent scale and rotation are ignored here, unlike Unity, whose world position
            // includes them.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public void SetParent(Transform newParent)
        {
            var world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = world;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        /// <summary>
        /// This returns nothing, while Unity returns a Coroutine handle.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(new Engine.Routine { owner = this, steps = routine });
        }

        internal override Component Copy()
        {
            var copy = (MonoBehaviour) base.Copy();
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
