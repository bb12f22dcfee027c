// Engine stand-in for UnityEngine.Ping, UnityException, AndroidJavaObject and AndroidJavaClass: the Android bridge
// exists only on Android (Engine.Platform), where a class reaches its stand-in in Engine.JavaClasses; anywhere else,
// or for a class without a stand-in, every call throws.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Ping, this class is empty: it has no constructor that takes an address, and
    /// no isDone, time or ip.
    /// </summary>
    public sealed class Ping { }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        private Func<string, object[], object> _java;

        internal AndroidJavaObject(Func<string, object[], object> java) { _java = java; }

        protected AndroidJavaObject() { }

        protected void Bind(string className)
        {
            if (Application.platform == RuntimePlatform.Android) Engine.JavaClasses.TryGetValue(className, out _java);
        }

        private object Answer(string member, object[] args)
        {
            if (_java == null) throw new UnityException("AndroidJava* is only available on Android");
            return _java(member, args ?? new object[0]);
        }

        private static T As<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)(value == null ? null : new AndroidJavaObject((Func<string, object[], object>)value));
            return value == null ? default(T) : (T)Convert.ChangeType(value, typeof(T));
        }

        public void Call(string methodName, params object[] args) { Answer(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return As<T>(Answer(methodName, args)); }
        public T GetStatic<T>(string fieldName) { return As<T>(Answer(fieldName, null)); }
        public T CallStatic<T>(string methodName, params object[] args) { return As<T>(Answer(methodName, args)); }
        /// <summary>
        /// Dispose does nothing here, whereas Unity's releases the Java-side reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { Bind(className); }
    }
}
