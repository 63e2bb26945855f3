// Stand-in for the engine's Android bridge (not Unity's code). A Java class name maps to the C# class
// of the same full name in this assembly ('$' for nested classes); calls reach its members by name.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject
    {
        internal readonly object obj;
        readonly Type type;
        GCHandle raw;

        public AndroidJavaObject(string className, params object[] args)
        {
            type = JavaClass(className);
            obj = Activator.CreateInstance(type, args.Select(a => a is AndroidJavaObject j ? j.obj : a).ToArray());
        }
        protected AndroidJavaObject(Type type) { this.type = type; }
        internal AndroidJavaObject(object obj) { this.obj = obj; type = obj.GetType(); }

        internal static Type JavaClass(string className) =>
            typeof(AndroidJavaObject).Assembly.GetType(className.Replace('$', '+'))
            ?? throw new Exception("java.lang.ClassNotFoundException: " + className);

        public void Call(string methodName, params object[] args) => Invoke(type, obj, methodName, args);
        public T Call<T>(string methodName, params object[] args) => Result<T>(Invoke(type, obj, methodName, args));
        public void CallStatic(string methodName, params object[] args) => Invoke(type, null, methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Result<T>(Invoke(type, null, methodName, args));
        public T GetStatic<T>(string fieldName) => Result<T>(type.GetField(fieldName).GetValue(null));

        /// <summary>A handle that native code can hand back.</summary>
        public IntPtr GetRawObject()
        {
            if (!raw.IsAllocated) raw = GCHandle.Alloc(obj);
            return GCHandle.ToIntPtr(raw);
        }

        internal static object Invoke(Type type, object target, string name, object[] args)
        {
            // The method is chosen by name and argument count only, taking the first match;
            // Unity's bridge builds a JNI signature from the argument types, so overloads with the
            // same count can resolve differently here, and a miss throws a plain Exception rather
            // than Unity's AndroidJavaException.
            MethodInfo m = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
                .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length)
                ?? throw new Exception("java.lang.NoSuchMethodError: " + type.FullName + "." + name);
            var ps = m.GetParameters();
            return m.Invoke(m.IsStatic ? null : target, BindingFlags.DoNotWrapExceptions, null,
                args.Select((a, i) => Argument(a, ps[i].ParameterType)).ToArray(), null);
        }

        static object Argument(object a, Type t)
        {
            if (a == null || t.IsInstanceOfType(a)) return a;
            if (a is AndroidJavaObject j) a = j.obj;
            return t.IsInstanceOfType(a) ? a : Convert.ChangeType(a, t);
        }

        static T Result<T>(object r)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return r == null ? default : (T)(object)(r as AndroidJavaObject ?? new AndroidJavaObject(r));
            return (T)r;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(JavaClass(className)) { }
    }

    /// <summary>A C# object standing for a Java interface; Java calls reach its methods by name.</summary>
    public class AndroidJavaProxy
    {
        /// <summary>
        /// The interface name is ignored here, whereas in Unity it names the Java interface the
        /// proxy implements.
        /// </summary>
        public AndroidJavaProxy(string javaInterface) { }

        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            object r = AndroidJavaObject.Invoke(GetType(), this, methodName, args);
            return r == null ? null : new AndroidJavaObject(r);
        }

        /// <summary>Boxed java.lang.Long arguments arrive as long; other objects stay wrapped.</summary>
        public virtual AndroidJavaObject Invoke(string methodName, AndroidJavaObject[] javaArgs) =>
            Invoke(methodName, javaArgs.Select(a => a?.obj is java.lang.Long l ? (object)l.longValue() : a).ToArray());
    }

    public static class AndroidJNI
    {
        /// <summary>
        /// Both return 0 without attaching or detaching anything, whereas Unity's calls attach the
        /// thread to the Java VM or detach it.
        /// </summary>
        public static int AttachCurrentThread() => 0;
        public static int DetachCurrentThread() => 0;
    }
}
