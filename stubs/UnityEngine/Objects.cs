// Stand-in for the Unity engine (not Unity's code): objects, components, transforms and the
// engine messages, written from what the scripts call.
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
        public string name { get; set; }
        public HideFlags hideFlags { get; set; }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Destroyed at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.destroyQueue.Add(obj);
        public static void DestroyImmediate(Object obj) => obj.DestroyNow();
        /// <summary>
        /// No root check is made, so a child object is marked too; Unity accepts only root objects
        /// or components on them and logs a warning otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) => ((obj as GameObject) ?? ((Component)obj).gameObject).keepOnLoad = true;

        public static Object Instantiate(Object original)
        {
            if (ReferenceEquals(original, null))
                throw new ArgumentException("The Object you want to instantiate is null.");
            return original.Clone();
        }

        internal virtual void DestroyNow() => destroyed = true;
        /// <summary>
        /// Anything but a GameObject, a Component included, is copied field by field here and keeps
        /// the same gameObject without joining its component list; Unity's Instantiate of a
        /// component copies the whole GameObject and returns the copy's component.
        /// </summary>
        internal virtual Object Clone() => (Object)MemberwiseClone();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            var behaviours = GetComponentsInTree().OfType<MonoBehaviour>().Select(b => (b, b.isActiveAndEnabled)).ToList();
            activeSelf = value;
            foreach (var (b, was) in behaviours)
                b.ActiveChanged(was);
        }

        internal IEnumerable<Component> GetComponentsInTree() =>
            components.Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInTree())).ToList();

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour b)
                b.ActiveChanged(false);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            // Every MonoBehaviour gets the message even while the object is inactive, whereas
            // Unity sends no messages to inactive objects.
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                received |= b.Send(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (var child in transform.children.ToList())
                child.gameObject.DestroyNow();
            foreach (var c in components.ToList())
                c.DestroyNow();
            transform.parent?.children.Remove(transform);
            Engine.objects.Remove(this);
            destroyed = true;
        }

        internal override Object Clone() => CloneTree(null);

        GameObject CloneTree(Transform parent)
        {
            var copy = new GameObject(parent == null ? name + "(Clone)" : name) { layer = layer, tag = tag, activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (var c in components.Where(c => !(c is Transform)))
                copy.Attach(c.CloneComponent());
            foreach (var child in transform.children)
                child.gameObject.CloneTree(copy.transform);
            if (parent == null)
                foreach (var b in copy.GetComponentsInTree().OfType<MonoBehaviour>())
                    b.ActiveChanged(false);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public void SendMessage(string methodName, object value, SendMessageOptions options) =>
            gameObject.SendMessage(methodName, value, options);

        internal virtual Component CloneComponent() => (Component)MemberwiseClone();

        internal override void DestroyNow()
        {
            gameObject.components.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// There is no enabled flag, so a behaviour counts as enabled until destroyed and only the
        /// object's activity decides; Unity also needs enabled to be true.
        /// </summary>
        public bool isActiveAndEnabled => !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<Coroutine> routines = new List<Coroutine>();

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(routine);
            routines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        /// <summary>Stops the coroutines made by the iterator method of that name.</summary>
        public void StopCoroutine(string methodName)
        {
            foreach (var c in routines)
                if (c.routine.GetType().Name.StartsWith("<" + methodName + ">"))
                    c.done = true;
        }

        internal override Component CloneComponent()
        {
            var copy = (MonoBehaviour)base.CloneComponent();
            copy.awoken = copy.started = false;
            copy.routines = new List<Coroutine>();
            return copy;
        }

        /// <summary>Awake the first time the object is active, then OnEnable or OnDisable on a change.</summary>
        internal void ActiveChanged(bool wasActiveAndEnabled)
        {
            if (!gameObject.activeInHierarchy) { if (wasActiveAndEnabled) Send("OnDisable"); return; }
            if (!awoken) { awoken = true; Send("Awake"); }
            if (isActiveAndEnabled && !wasActiveAndEnabled) Send("OnEnable");
            if (!isActiveAndEnabled && wasActiveAndEnabled) Send("OnDisable");
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (isActiveAndEnabled) Send("OnDisable");
            if (awoken) Send("OnDestroy");
            foreach (var c in routines) c.done = true;
            base.DestroyNow();
        }

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls the engine message of that name, private ones too, on the most derived type that has it.</summary>
        internal bool Send(string name, params object[] args)
        {
            MethodInfo m;
            lock (messages)
            {
                if (!messages.TryGetValue((GetType(), name), out m))
                {
                    for (Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                        m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                             .FirstOrDefault(x => x.Name == name);
                    messages[(GetType(), name)] = m;
                }
            }
            if (m == null) return false;
            try
            {
                object r = m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
                if (r is IEnumerator routine) StartCoroutine(routine);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            return true;
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>Setting the parent keeps the world position and rotation.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                // Only position and rotation are restored; localScale is left as it was, whereas
                // Unity also adjusts the local scale to keep the world scale.
                rotation = r;
            }
        }

        public Matrix4x4 localToWorldMatrix =>
            (parent == null ? Matrix4x4.identity : parent.localToWorldMatrix) * Matrix4x4.TRS(localPosition, localRotation, localScale);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.localToWorldMatrix.MultiplyPoint(localPosition);
            set => localPosition = parent == null ? value : parent.localToWorldMatrix.inverse.MultiplyPoint(value);
        }
        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }
}
