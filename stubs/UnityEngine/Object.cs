// Stand-in for the Unity engine's objects: game objects, components, their hierarchy, activation and cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Only GameObjects can be cloned here, while Unity's Instantiate also takes a component;
        /// public instance fields are copied, with references into the cloned tree pointed at their
        /// copies.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = ((GameObject)(Object)original).Copy(map);
            foreach (KeyValuePair<Object, Object> pair in map)
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    object value = field.GetValue(pair.Key);
                    field.SetValue(pair.Value, value is Object reference && map.ContainsKey(reference) ? map[reference] : value);
                }
            clone.Sync();
            return (T)(Object)clone;
        }

        public static void Destroy(Object obj)
        {
            // Takes only a GameObject, where Unity also destroys a component or asset.
            Engine.destroyed.Add((GameObject)obj);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true, live = true;

        public GameObject(string name)
        {
            this.name = name;
            Attach(new RectTransform());
            Engine.roots.Add(transform);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null ? Engine.roots.Contains(transform) : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Deactivating calls no OnDisable here, unlike Unity; reactivating calls OnEnable
            // again through Sync.
            active = value;
            Sync();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = Attach(new T());
            if (live && component is MonoBehaviour behaviour)
                behaviour.Wake();
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Searches inactive objects too, where Unity's call without arguments skips them.
        /// </summary>
        public T GetComponentInChildren<T>() where T : Component =>
            GetComponent<T>() ?? transform.children.Select(child => child.gameObject.GetComponentInChildren<T>()).FirstOrDefault(found => found != null);

        public T GetComponentInParent<T>() where T : Component => GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();

        T Attach<T>(T component) where T : Component
        {
            component.go = this;
            components.Add(component);
            return component;
        }

        internal GameObject Copy(Dictionary<Object, Object> map)
        {
            var clone = new GameObject(name) { active = active, live = false };
            map[this] = clone;
            map[transform] = clone.transform;
            foreach (Component component in components.Skip(1))
                map[component] = clone.Attach((Component)Activator.CreateInstance(component.GetType()));
            foreach (Transform child in transform.children)
                child.gameObject.Copy(map).transform.Attach(clone.transform);
            return clone;
        }

        internal void Sync()
        {
            bool now = activeInHierarchy, wake = now && !live;
            live = now;
            if (wake)
                foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
                    behaviour.Wake();
            foreach (Transform child in transform.children.ToList())
                child.gameObject.Sync();
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;

        public T GetComponent<T>() where T : Component => go.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : Component => go.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() where T : Component => go.GetComponentInParent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent)
        {
            Attach(parent);
            gameObject.Sync();
        }

        internal List<Transform> siblings => parentTransform == null ? Engine.roots : parentTransform.children;

        internal void Attach(Transform parent)
        {
            siblings.Remove(this);
            parentTransform = parent;
            siblings.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Rect rect;

        public void SetAsLastSibling()
        {
            siblings.Remove(this);
            siblings.Add(this);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: changing it calls no OnEnable or OnDisable, unlike Unity's property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        bool awake;
        internal bool started;

        internal void Wake()
        {
            if (!awake)
            {
                awake = true;
                Call("Awake");
            }
            if (enabled)
                Call("OnEnable");
        }

        internal void Call(string methodName)
        {
            try
            {
                Method(methodName)?.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        MethodInfo Method(string methodName) => GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        public void StartCoroutine(string methodName)
        {
            var routine = (IEnumerator)Method(methodName).Invoke(this, null);
            var coroutine = new Coroutine { owner = this, name = methodName, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Resume(coroutine);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine coroutine in Engine.coroutines)
                if (coroutine.owner == this && coroutine.name == methodName)
                    coroutine.stopped = true;
        }
    }
}
