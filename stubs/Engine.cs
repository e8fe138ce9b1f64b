// A stand-in for the Unity engine (not Unity): objects, components and the hierarchy, with the
// messages Unity sends to behaviours (Awake, OnEnable, OnDisable, Update, LateUpdate, OnDestroy),
// called by name as Unity does. Only what the BeastBreaker scripts and the console start use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public string name { get; set; }

        // Clones the original's hierarchy; each clone's fields point at the clone's own parts.
        public static GameObject Instantiate(GameObject original, Transform parent) {
            var map = new Dictionary<Object, Object>();
            GameObject clone = Copy(original, map);
            foreach(var pair in map) {
                if(pair.Key is Component component && !(component is Transform)) {
                    CopyFields(component, (Component)pair.Value, map);
                }
            }
            clone.name = original.name + "(Clone)";
            clone.transform.SetParent(parent);
            clone.SetActive(original.activeSelf);
            return clone;
        }

        private static GameObject Copy(GameObject original, Dictionary<Object, Object> map) {
            var clone = new GameObject(original.name);
            clone.activeSelf = false;
            map[original] = clone;
            map[original.transform] = clone.transform;
            foreach(var component in original.components) {
                if(!(component is Transform)) {
                    map[component] = clone.AddComponent(component.GetType());
                }
            }
            foreach(var child in original.transform.children) {
                GameObject childClone = Copy(child.gameObject, map);
                childClone.transform.SetParent(clone.transform);
                childClone.activeSelf = child.gameObject.activeSelf;
            }
            return clone;
        }

        // Serialized fields only: events and delegates added at run time stay with the original.
        private static void CopyFields(Component original, Component clone, Dictionary<Object, Object> map) {
            foreach(var field in original.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                object value = field.GetValue(original);
                if(value is Delegate) {
                    continue;
                }
                if(value is Object part && map.TryGetValue(part, out Object partClone)) {
                    value = partClone;
                }
                field.SetValue(clone, value);
            }
        }
    }

    public class GameObject : Object {
        internal static readonly List<GameObject> roots = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name) {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            roots.Add(this);
        }

        public void SetActive(bool value) {
            activeSelf = value;
            Refresh();
        }

        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type) {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            (component as MonoBehaviour)?.Refresh();
            return component;
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        // The active components of this object and its active children, as in Unity.
        public T[] GetComponentsInChildren<T>() {
            if(!activeInHierarchy) {
                return new T[0];
            }
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        internal IEnumerable<MonoBehaviour> AllBehaviours() {
            return components.OfType<MonoBehaviour>().Concat(transform.children.ToArray().SelectMany(c => c.gameObject.AllBehaviours()));
        }

        internal void Refresh() {
            foreach(var behaviour in components.OfType<MonoBehaviour>().ToArray()) {
                behaviour.Refresh();
            }
            foreach(var child in transform.children.ToArray()) {
                child.gameObject.Refresh();
            }
        }

        internal void Destroy() {
            SetActive(false);
            foreach(var behaviour in AllBehaviours().ToArray()) {
                behaviour.Destroy();
            }
            roots.Remove(this);
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>() {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Transform : Component {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public void SetParent(Transform newParent) {
            if(parent == null) {
                GameObject.roots.Remove(gameObject);
            }
            else {
                parent.children.Remove(this);
            }
            parent = newParent;
            if(newParent == null) {
                GameObject.roots.Add(gameObject);
            }
            else {
                newParent.children.Add(this);
            }
            gameObject.Refresh();
        }
    }

    public class MonoBehaviour : Component {
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        private bool awake;
        internal bool live;

        // Awake once on first becoming active in the hierarchy, then OnEnable/OnDisable as that changes.
        internal void Refresh() {
            if(gameObject.activeInHierarchy && !awake) {
                awake = true;
                Send("Awake");
            }
            if(gameObject.activeInHierarchy != live) {
                live = !live;
                Send(live ? "OnEnable" : "OnDisable");
            }
        }

        internal void Destroy() {
            if(awake) {
                Send("OnDestroy");
            }
            awake = false;
        }

        internal void Send(string message) {
            if(!messages.TryGetValue((GetType(), message), out MethodInfo method)) {
                for(Type type = GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType) {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(GetType(), message)] = method;
            }
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    // The stand-in's frame: Update, then LateUpdate, of every active behaviour.
    public static class PlayerLoop {
        /// <summary>
        /// Start is never sent here, unlike Unity, which calls it once before a behaviour's first
        /// Update. There is no FixedUpdate or coroutine step either.
        /// </summary>
        public static void RunFrame() {
            foreach(string message in new[] { "Update", "LateUpdate" }) {
                foreach(var behaviour in GameObject.roots.ToArray().SelectMany(r => r.AllBehaviours()).ToArray()) {
                    if(behaviour.live) {
                        behaviour.Send(message);
                    }
                }
            }
        }
    }
}
