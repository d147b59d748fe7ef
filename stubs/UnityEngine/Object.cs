// Stand-in for Unity's object model (Unity is not here): Object with destroyed-is-null, GameObject,
// Component, Behaviour, MonoBehaviour, Transform and RectTransform, and the attributes the scripts
// carry. No prefabs, Instantiate or serialized assets: scene code fills [SerializeField] fields with
// Host.Set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => !Alive(a) && !Alive(b) || ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj) Host.destroying.Add(obj);
        }

        /// <summary>
        /// This keeps the root of whatever hierarchy the target is in, whereas Unity only accepts a
        /// root GameObject or a component on one.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) =>
            Host.kept.Add(((target as Component)?.gameObject ?? (GameObject)target).transform.root.gameObject);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        bool active = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Host.objects.Add(this);
            foreach (var type in components.Where(t => t != typeof(RectTransform)))
                Attach((Component)Activator.CreateInstance(type));
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent?.gameObject.activeInHierarchy ?? true);

        T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            Host.components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component, new() => Attach(new T());
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public bool CompareTag(string other) => tag == other;
        /// <summary>
        /// This gives null for a tag that no active object carries, even a tag that is not defined;
        /// Unity throws for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Host.objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

        internal IEnumerable<GameObject> Subtree() =>
            transform.children.SelectMany(t => t.gameObject.Subtree()).Prepend(this);

        /// <summary>Sends OnDisable, or Awake (once) and OnEnable, to what this changes in the hierarchy.</summary>
        public void SetActive(bool value)
        {
            if (destroyed || active == value) return;
            var before = Subtree().Where(g => g.activeInHierarchy).ToList();
            active = value;
            foreach (var g in value ? Subtree().Where(g => g.activeInHierarchy).ToList() : before)
            foreach (var c in g.components.ToList())
            {
                if (value) Host.Wake(c);
                else if (c.awoken && Host.Enabled(c)) Host.Send(c, "OnDisable");
            }
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name => gameObject.name;
        public string tag => gameObject.tag;
        public bool CompareTag(string other) => gameObject.CompareTag(other);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so setting it sends neither OnEnable nor OnDisable, unlike
        /// Unity's enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the body up to its first yield at once; the host resumes it each frame.</summary>
        public void StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
    }

    public enum Space { World, Self }

    /// <summary>Local position, rotation and scale; world values go through the parents.</summary>
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get; private set; }
        public Transform root => parent ? parent.root : this;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// This only matches direct children by their exact name, whereas Unity's Find also follows
        /// a path separated by '/'.
        /// </summary>
        public Transform Find(string childName) => children.FirstOrDefault(c => c.name == childName);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Vector3 position
        {
            get => parent ? parent.TransformPoint(localPosition) : localPosition;
            set => localPosition = parent ? parent.InverseTransformPoint(value) : value;
        }

        public Quaternion rotation
        {
            get => parent ? parent.rotation * localRotation : localRotation;
            set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
        }

        public Vector3 lossyScale => parent ? Vector3.Scale(parent.lossyScale, localScale) : localScale;
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;

        static Vector3 Divide(Vector3 a, Vector3 b) => new(a.x / b.x, a.y / b.y, a.z / b.z);

        public Vector3 TransformPoint(Vector3 point)
        {
            var p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parent ? parent.TransformPoint(p) : p;
        }

        public Vector3 InverseTransformPoint(Vector3 point) =>
            Divide(Quaternion.Inverse(localRotation) * ((parent ? parent.InverseTransformPoint(point) : point) - localPosition), localScale);

        /// <summary>Keeps the world position, rotation and scale.</summary>
        public void SetParent(Transform newParent)
        {
            var (p, r, s) = (position, rotation, lossyScale);
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = p;
            rotation = r;
            localScale = newParent ? Divide(s, newParent.lossyScale) : s;
        }

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            var direction = worldPosition - position;
            if (direction.magnitude > 1e-5f) rotation = Quaternion.LookRotation(direction);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }

        public void Translate(Vector3 translation, Space relativeTo) =>
            position += relativeTo == Space.World ? translation : rotation * translation;
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public abstract class PropertyAttribute : Attribute { }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored here; Unity adds the required component when this attribute's class
        /// is added.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }

    public class ScriptableObject : Object { }

    public class Texture2D : Object { }
}
