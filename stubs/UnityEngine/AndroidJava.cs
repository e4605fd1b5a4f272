// Stand-in for Unity's Android bridge: AndroidJavaClass/AndroidJavaObject calls go to the Java-side stand-in
// registered under that Java class name ([JavaClass] classes in stubs/Android); a class with none logs the call
// and returns the default. UnitySendMessage is how the Java side answers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public class JavaClassAttribute : Attribute
    {
        public readonly string name;
        public JavaClassAttribute(string name) { this.name = name; }
    }

    public class AndroidJavaObject : IDisposable
    {
        private static Dictionary<string, Type> registry;
        /// <summary>Every call that reached the Java side, as "class.method(args)".</summary>
        public static readonly List<string> calls = new List<string>();
        public static bool printCalls;
        protected readonly string className;
        private readonly Type type;
        internal readonly object instance;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            type = Lookup(className);
            if (type != null && !type.IsAbstract) instance = Activator.CreateInstance(type, args);
        }

        internal AndroidJavaObject(object instance)
        {
            this.instance = instance;
            type = instance.GetType();
            className = type.GetCustomAttribute<JavaClassAttribute>()?.name ?? type.Name;
        }

        private static Type Lookup(string className)
        {
            if (registry == null)
                registry = typeof(AndroidJavaObject).Assembly.GetTypes()
                    .Where(t => t.GetCustomAttribute<JavaClassAttribute>() != null)
                    .ToDictionary(t => t.GetCustomAttribute<JavaClassAttribute>().name);
            registry.TryGetValue(className, out Type type);
            return type;
        }

        /// <summary>The Java side answers as Android does: UnitySendMessage(objectName, method, text).</summary>
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            GameObject target = GameObject.Find(objectName);
            if (target != null) target.SendMessage(methodName, message);
            else Debug.Log("UnitySendMessage: no object " + objectName);
        }

        private object Dispatch(bool isStatic, string method, object[] args, Type returnType)
        {
            string line = className + "." + method + "(" + string.Join(", ", args.Select(a => a is AndroidJavaObject j ? j.className : a is Array array ? "[" + string.Join(", ", array.Cast<object>()) + "]" : a)) + ")";
            calls.Add(line);
            if (printCalls) Console.WriteLine("Java: " + line);
            if (type != null)
            {
                var flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
                object[] plain = args.Select(a => a is AndroidJavaObject j ? j.instance : a).ToArray();
                // Overloads are picked by name and argument count alone, and the first one found
                // wins; Unity picks the Java method whose signature matches the argument types.
                MethodInfo m = type.GetMethods(flags).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == plain.Length);
                if (m != null) return Wrap(m.Invoke(isStatic ? null : instance, plain), returnType);
            }
            // With no registered class, or no method of that name and argument count, the call
            // only leaves its log line and gives null or the value type's default. Unity throws an
            // AndroidJavaException for a class or method that Java does not have.
            return returnType != null && returnType.IsValueType ? Activator.CreateInstance(returnType) : null;
        }

        private static object Wrap(object value, Type returnType)
        {
            if (returnType == typeof(AndroidJavaObject) && value != null && !(value is AndroidJavaObject)) return new AndroidJavaObject(value);
            return value;
        }

        public void CallStatic(string method, params object[] args) { Dispatch(true, method, args, null); }
        public T CallStatic<T>(string method, params object[] args) { return (T)Dispatch(true, method, args, typeof(T)); }
        public void Call(string method, params object[] args) { Dispatch(false, method, args, null); }
        public T Call<T>(string method, params object[] args) { return (T)Dispatch(false, method, args, typeof(T)); }

        public T GetStatic<T>(string field)
        {
            if (type != null)
            {
                var p = type.GetProperty(field, BindingFlags.Public | BindingFlags.Static);
                var f = type.GetField(field, BindingFlags.Public | BindingFlags.Static);
                object value = p != null ? p.GetValue(null) : f?.GetValue(null);
                if (value != null) return (T)Wrap(value, typeof(T));
            }
            // A field that is missing gives the default here, while Unity throws.
            return default(T);
        }

        /// <summary>
        /// Releases nothing, whereas Unity's Dispose frees the Java object reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
