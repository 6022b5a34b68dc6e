/*
 * Reports whether Facebook, Twitter or Instagram are installed by asking
 * AndroidUtility.TargetExists about their Android package names.
 */
using UnityEngine;

public class MobileUtility : MonoBehaviour {

    public static bool CheckFacebook()
    {
        // Either the full or the lite Facebook app counts as installed.
        return (AndroidUtility.TargetExists("com.facebook.katana") || AndroidUtility.TargetExists("com.facebook.lite"));
    }

    public static bool CheckTwitter()
    {
        return AndroidUtility.TargetExists("com.twitter.android");
    }

    public static bool CheckInstagram()
    {
        return AndroidUtility.TargetExists("com.instagram.android");
    }
}
