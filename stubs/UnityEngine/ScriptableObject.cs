// Stand-in for UnityEngine.ScriptableObject: a data object outside any scene. Created instances get Awake and
// OnEnable (when they define them) and no other messages.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Wake(so);
            return so;
        }

        internal static void Wake(ScriptableObject so)
        {
            StandIn.Send(so, "Awake", null, out _);
            StandIn.Send(so, "OnEnable", null, out _);
        }
    }
}
