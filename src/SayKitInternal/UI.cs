/*
 * Creates the SayKitUI instance automatically once the first scene has loaded, so no caller has to
 * do it.
 */
using UnityEngine;

namespace SayKitInternal
{
    class UI
    {
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        public static void init()
        {
            SayKitUI.getInstance();
        }
    }
}
