// Engine stand-in for UnityEngine.Ping, UnityException, AndroidJavaObject and AndroidJavaClass: the Android
// bridge only exists on Android, so every call to it throws.
using System;

namespace UnityEngine
{
    public sealed class Ping { }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal static UnityException NotHere() { return new UnityException("AndroidJava* is only available on Android"); }

        public void Call(string methodName, params object[] args) { throw NotHere(); }
        public T Call<T>(string methodName, params object[] args) { throw NotHere(); }
        public T GetStatic<T>(string fieldName) { throw NotHere(); }
        public T CallStatic<T>(string methodName, params object[] args) { throw NotHere(); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
