// Stand-in for Unity's Java bridge: AndroidJavaClass/Object calls go to the class registered under the Java class name (stubs/Android).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Marks a stand-in class that answers the calls made to one Java class.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class JavaClassAttribute : Attribute { public string Name { get; } public JavaClassAttribute(string name) { Name = name; } }

    public class AndroidJavaObject : IDisposable
    {
        static Dictionary<string, Type> classes;
        internal readonly string className;
        /// <summary>The stand-in's own object, when this Java object has one.</summary>
        public object Target { get; }

        /// <summary>
        /// Each call is looked up by name and argument count on the .NET class marked with
        /// JavaClassAttribute for this Java class name, unlike Unity, whose bridge calls the real
        /// Java method through JNI.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public AndroidJavaObject(string className, object target) { this.className = className; Target = target; }

        static Type ClassFor(string name)
        {
            if (classes == null)
                classes = typeof(AndroidJavaObject).Assembly.GetTypes()
                    .Select(t => (t, a: t.GetCustomAttribute<JavaClassAttribute>())).Where(x => x.a != null)
                    .ToDictionary(x => x.a.Name, x => x.t);
            return classes.TryGetValue(name, out var t) ? t : null;
        }

        object Dispatch(string method, object[] args, Type ret, bool isStatic)
        {
            var type = ClassFor(className);
            var m = type?.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length && (x.IsStatic || Target != null));
            if (m == null)
            {
                Debug.Log($"{className}.{method}({string.Join(", ", args)})");
                // When nothing matches, the call is only logged and gives null or the return
                // type's default (0 or false), where Unity's bridge would reach Java and throw if
                // no such method exists.
                return ret == typeof(string) ? null : ret != null && ret.IsValueType ? Activator.CreateInstance(ret) : null;
            }
            var ps = m.GetParameters();
            var conv = args.Select((a, i) => a == null || ps[i].ParameterType.IsInstanceOfType(a) ? a : Convert.ChangeType(a, ps[i].ParameterType)).ToArray();
            var r = m.Invoke(m.IsStatic ? null : Target, conv);
            return ret == null || r == null || ret.IsInstanceOfType(r) ? r : Convert.ChangeType(r, ret);
        }

        public void Call(string methodName, params object[] args) => Dispatch(methodName, args, null, false);
        public T Call<T>(string methodName, params object[] args) => (T)Dispatch(methodName, args, typeof(T), false);
        public void CallStatic(string methodName, params object[] args) => Dispatch(methodName, args, null, true);
        public T CallStatic<T>(string methodName, params object[] args) => (T)Dispatch(methodName, args, typeof(T), true);
        public T Get<T>(string fieldName) => (T)Dispatch("get_" + fieldName, new object[0], typeof(T), false);
        public T GetStatic<T>(string fieldName) => (T)Dispatch("get_" + fieldName, new object[0], typeof(T), true);
        public void Set<T>(string fieldName, T val) => Dispatch("set_" + fieldName, new object[] { val }, null, false);
        /// <summary>
        /// Dispose does nothing here, unlike Unity, which releases the Java reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, (object)null) { }
    }


    /// <summary>Unity's UnitySendMessage: a native call back into the game, delivered on the next frame.</summary>
    public static class UnityPlayer
    {
        public static void UnitySendMessage(string gameObjectName, string methodName, string message) =>
            Loop.Post(() =>
            {
                var go = GameObject.Find(gameObjectName);
                if (go == null) Debug.Log($"UnitySendMessage: no GameObject {gameObjectName}");
                else go.SendMessage(methodName, message);
            });
    }
}
