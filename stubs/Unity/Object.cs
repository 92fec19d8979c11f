// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour): only what the game's scripts call, doing plainly what Unity does. Not Unity's code.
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

        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? (bool)b && ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other && this == other;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only a GameObject is accepted here, because the cast throws on anything else, whereas
        /// Unity also clones a Component that is passed in and returns the copy's matching
        /// component.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            Transform t = ((GameObject)original).transform;
            return Instantiate(original, t.position, t.rotation);
        }

        // Copies the hierarchy with names, tags and the components' public fields, references inside it
        // pointed at the copies; the copy is named "<name>(Clone)", put in the scene and woken.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>();
            GameObject copy = Copy((GameObject)original, null, map);
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // Only public fields holding an Object, a string or a value type are carried over.
            // Arrays, lists and [SerializeField] private fields therefore keep their defaults on
            // the copy, unlike Unity.
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
            {
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = field.GetValue(pair.Key);
                    if (value is Object || value is string || field.FieldType.IsValueType)
                    {
                        field.SetValue(pair.Value, value != null && map.TryGetValue(value, out object mapped) ? mapped : value);
                    }
                }
            }
            // Awake reaches every copied component, even on inactive objects, whereas Unity waits
            // until such an object is activated.
            foreach (Component c in map.Values.OfType<Component>().ToList()) { c.Send("Awake"); }
            return copy;
        }

        private static GameObject Copy(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true), false);
            }
            foreach (Transform child in source.transform) { Copy(child.gameObject, copy.transform, map); }
            return copy;
        }

        // Destroy is deferred to the end of the frame.
        public static void Destroy(Object o)
        {
            if (o) { Host.doomed.Add(o); }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool inScene;
        public Transform transform { get; }
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            transform = (Transform)Attach(new Transform(), false);
            if (inScene) { Host.objects.Add(this); }
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes here, whereas Unity also calls OnEnable or OnDisable on the
        /// object's scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        internal Component Attach(Component c, bool awake)
        {
            c.owner = this;
            components.Add(c);
            if (awake && inScene) { c.Send("Awake"); }
            return c;
        }

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T(), true);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Inactive objects are searched too, whereas Unity's default skips them.
        /// </summary>
        public T[] GetComponentsInChildren<T>() => components.OfType<T>()
            .Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T GetComponentInParent<T>() => GetComponent<T>() ?? (transform.parent ? transform.parent.gameObject.GetComponentInParent<T>() : default(T));

        /// <summary>
        /// Matches the name alone, whereas Unity also takes a path with '/' here.
        /// </summary>
        public static GameObject Find(string name) => Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        public string tag { get => owner.tag; set => owner.tag = value; }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();

        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Calls a message such as Start or OnDestroy when the script has it, as Unity does.
        internal bool Send(string message, object argument = null)
        {
            Type type = GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                              .FirstOrDefault(m => m.Name == message);
                }
                methods[(type, message)] = method;
            }
            if (method == null) { return false; }
            method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { argument });
            return true;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public static void print(object message) => Host.Log(message.ToString());

        // Runs to the first yield; `yield return null` waits a frame, a WWW until it is done.
        public void StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Host.Coroutine { owner = this, routine = routine, frame = Host.frameCount };
            if (routine.MoveNext()) { Host.coroutines.Add(coroutine); }
        }
    }
}
