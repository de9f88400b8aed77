// Stand-in for the Unity engine's object model (UnityEngine): objects, game objects, components,
// behaviours, a translation-only transform hierarchy, scriptable objects, coroutine yields and the
// attributes the game uses. Host.cs runs their lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model in memory: each GameObject registers itself and its components
    /// with Host, and activation, enabling, reparenting and adding a behaviour all go through
    /// Host.Refresh so that Awake, OnEnable and OnDisable fire in order. Transforms form a tree of
    /// plain translations, and Clone copies whole trees.
    /// </summary>
    public class Object
    {
        private static int nextInstanceId = 1;
        private readonly int instanceId = nextInstanceId++;
        private string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public int GetInstanceID() => instanceId;

        public static GameObject Instantiate(GameObject original) => Host.Clone(original, null);

        public static GameObject Instantiate(GameObject original, Transform parent) => Host.Clone(original, parent);

        public static T Instantiate<T>(T original, Transform parent) where T : Component
        {
            var copy = Host.Clone(original.gameObject, parent);
            return (T)copy.components[original.gameObject.components.IndexOf(original)];
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Host.Objects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components).OfType<T>().ToArray();
        }

        // Destroyed objects compare equal to null, as in Unity.
        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override int GetHashCode() => instanceId;

        public override string ToString() => name;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        private string tagName = "Untagged";

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Host.Register(this);
        }

        public Transform transform { get; }

        public int layer { get; set; }

        public string tag
        {
            get => tagName;
            // Any string is kept as the tag here, whereas Unity throws when the tag is not defined
            // in the project's tag list.
            set => tagName = value;
        }

        public bool activeSelf => activeFlag;

        public bool activeInHierarchy =>
            !destroyed && activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public bool CompareTag(string value) => tagName == value;

        public void SetActive(bool value)
        {
            if (activeFlag == value)
                return;
            activeFlag = value;
            Host.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Adds the [RequireComponent] types first; an abstract one is met by any subclass already
        /// there.
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                var need = required.m_Type0;
                if (GetComponent(need) == null && !need.IsAbstract)
                    AddComponent(need);
            }

            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (component is MonoBehaviour behaviour)
                Host.Refresh(behaviour);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            Host.Register(component);
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(transform, result, includeInactive);
            return result.ToArray();
        }

        private static void Collect<T>(Transform node, List<T> result, bool includeInactive)
        {
            if (!includeInactive && !node.gameObject.activeInHierarchy)
                return;
            result.AddRange(node.gameObject.components.OfType<T>());
            foreach (var child in node.children)
                Collect(child, result, includeInactive);
        }

        /// <summary>
        /// Calls the named method on every MonoBehaviour of this object, disabled ones too.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A message that no method takes is dropped silently, and inactive objects still
            // receive it here, whereas Unity's default logs an error when there is no receiver and
            // sends nothing to inactive objects.
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
                Host.Call(behaviour, methodName, value);
        }
    }

    public class Component : Object
    {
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

        public bool CompareTag(string value) => gameObject.CompareTag(value);

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            gameObject.GetComponentsInChildren<T>(includeInactive);

        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value)
                    return;
                enabledFlag = value;
                if (this is MonoBehaviour behaviour)
                    Host.Refresh(behaviour);
            }
        }

        public bool isActiveAndEnabled => enabledFlag && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool isOn;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);

        public void StopAllCoroutines() => Host.StopCoroutines(this);
    }

    /// <summary>
    /// World position is the parent's position plus the local one; rotation and scale are kept as
    /// set.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }

        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            // Only translation is inherited here; in Unity the parent's rotation and scale also
            // change the world position, so results differ under a rotated or scaled parent.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (parentTransform == newParent)
                return;
            var world = position;
            AttachTo(newParent);
            if (worldPositionStays)
                position = world;
            Host.Refresh(gameObject);
        }

        internal void AttachTo(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = type.Name;
            return instance;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
    }

    /// <summary>Waits scaled time; one instance may be yielded again and again.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are dropped, unlike Unity's attribute, which keeps them readable as min and
        /// max.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;

        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
    }
}
