// Stand-ins for UnityEngine's AndroidJavaObject and AndroidJavaClass: there is no Java VM here, so every
// call reaches no device and answers the default of the type asked for; each static call is logged.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className) { ClassName = className; }

        internal string ClassName { get; }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Debug.Log("CallStatic: " + ClassName + "." + methodName + "(" + string.Join(", ", args) + ")");
            return default;
        }
        public T GetStatic<T>(string fieldName) => default;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
