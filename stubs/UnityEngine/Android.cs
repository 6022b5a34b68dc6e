// Stand-ins for UnityEngine's AndroidJavaObject and AndroidJavaClass: there is no Java VM here, so every
// call reaches no device and answers the default of the type asked for.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { ClassName = className; }

        internal string ClassName { get; }

        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => default;
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => default;
        public T Get<T>(string fieldName) => default;
        public T GetStatic<T>(string fieldName) => default;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
