/*
 * Asks the NativeShare Android plugin whether an app package, and optionally a given class in it,
 * is installed. The Java class and the current Unity activity are looked up on first use and
 * cached in static fields that all callers share.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class AndroidUtility : MonoBehaviour
{
    #region Native Properties
    private string subject, text, title;
    private string targetPackage, targetClass;
    private System.Collections.Generic.List<string> files, mimes;

    static private AndroidJavaClass m_ajc = null;
    static private AndroidJavaObject m_context = null;
    #endregion

    #region Plugin Functions
    static private AndroidJavaClass AJC
    {
        get
        {
            if (m_ajc == null)
                m_ajc = new AndroidJavaClass("com.yasirkula.unity.NativeShare");

            return m_ajc;
        }
    }

    static private AndroidJavaObject Context
    {
        get
        {
            if (m_context == null)
            {
                // The UnityPlayer class wrapper is disposed after use, but the activity reference
                // is kept for later calls.
                using (AndroidJavaObject unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    m_context = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
                }
            }
            return m_context;
        }
    }

    public static bool TargetExists(string androidPackageName, string androidClassName = null)
    {
        // A null or empty package returns false before any Java call. A null class name becomes an
        // empty string, so the plugin always receives a string.
        if (string.IsNullOrEmpty(androidPackageName))
            return false;

        if (androidClassName == null)
            androidClassName = string.Empty;

        return AJC.CallStatic<bool>("TargetExists", Context, androidPackageName, androidClassName);
    }

    #endregion
}
