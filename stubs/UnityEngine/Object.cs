// Stand-in for the engine (Unity): objects, game objects, components and assets, written from what the
// scripts call, not from the engine's source. A destroyed object compares equal to null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool isDestroyed;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.isDestroyed;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && isDestroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        /// <summary>
        /// Unity's ToString gives the name followed by the type in brackets, while this stub
        /// returns the name alone.
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Cloner.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Cloner.Clone(original, null, true, position, rotation);
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj) Engine.QueueDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            // Unity accepts only a root object or a component on one and logs a warning for
            // anything else, while this stub keeps the root of whatever object it is given, along
            // with the root's whole tree.
            go.transform.root.gameObject.sceneId = Engine.DontDestroySceneId;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T asset = (T)Activator.CreateInstance(typeof(T), true);
            // Unity leaves a new ScriptableObject's name empty, while this stub names it after its
            // type.
            asset.name = typeof(T).Name;
            return asset;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal int sceneId;
        private string objectTag = "Untagged";

        public Transform transform { get; internal set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, Engine.ActiveSceneId)
        {
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components) AddComponent(type);
        }

        internal GameObject(string name, int sceneId)
        {
            this.name = name;
            this.sceneId = sceneId;
            transform = new Transform();
            Attach(transform);
        }

        public override string name { get; set; }

        public string tag
        {
            get => objectTag;
            // Unity rejects a tag that is not defined in the project's tag list, while this stub
            // stores any string.
            set => objectTag = value;
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Unity logs an error when asked to compare against an undefined tag, while this stub only
        /// compares the strings.
        /// </summary>
        public bool CompareTag(string tag) => objectTag == tag;

        /// <summary>
        /// Scene objects get messages; prefabs and objects being cloned do not.
        /// </summary>
        internal bool InScene
        {
            get
            {
                int id = transform.root.gameObject.sceneId;
                return !isDestroyed && id >= Engine.DontDestroySceneId;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type needed in require.types)
                {
                    if (needed != null && GetComponent(needed) == null && !needed.IsAbstract) AddComponent(needed);
                }
            }

            if (type == typeof(RectTransform))
            {
                if (transform is RectTransform existing) return existing;
                var rect = new RectTransform();
                transform.ReplaceWith(rect);
                components[0] = rect;
                rect.gameObject = this;
                transform = rect;
                Engine.Register(rect);
                return rect;
            }

            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            Engine.Refresh(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            Engine.Register(component);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.isDestroyed && type.IsInstanceOfType(c));
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            return Engine.AllObjects().FirstOrDefault(go => go.name == name && go.InScene && go.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool enabledNotified;
        internal bool started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public string tag
        {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool enabledSelf = true;

        public bool enabled
        {
            get => enabledSelf;
            set
            {
                if (enabledSelf == value) return;
                enabledSelf = value;
                Engine.Refresh(this);
            }
        }

        public bool isActiveAndEnabled => enabledSelf && gameObject.InScene && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines() => Engine.StopCoroutines(this);
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);
        public void CancelInvoke() => Engine.CancelInvokes(this, null);
        public void CancelInvoke(string methodName) => Engine.CancelInvokes(this, methodName);
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int resumeFrame;
        internal double resumeTime;
        internal Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }
}
