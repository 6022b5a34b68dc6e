// Stand-in for the SayKit ads and remote-config SDK (compiled into the game's assembly, as it needs the game's
// SayKitGameConfig). gameConfig keeps the game's own defaults. Rewarded ads are always ready and always watched to
// the end; interstitials, the rate popup and revoking GDPR consent only report themselves. Everything shown is
// logged and listed in SayKit.shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SayKit
{
    public static SayKitGameConfig gameConfig = new SayKitGameConfig();
    public static readonly List<string> shown = new List<string>();

    public static bool isRewardedAvailable(string place) { return true; }

    public static void showRewarded(string place, Action<bool> callback)
    {
        Show("rewarded " + place);
        callback?.Invoke(true);
    }

    public static void showInterstitial(string place) { Show("interstitial " + place); }
    public static void showRateAppPopup() { Show("rate app popup"); }
    public static void revokeGdprConsent() { Show("GDPR consent revoked"); }

    static void Show(string what)
    {
        shown.Add(what);
        Debug.Log("SayKit: " + what);
    }
}

// The SDK's UI host: one object kept across scenes, made on first request.
public class SayKitUI : MonoBehaviour
{
    static SayKitUI instance;

    public static SayKitUI getInstance()
    {
        if (instance == null)
        {
            var go = new GameObject("SayKitUI");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<SayKitUI>();
        }
        return instance;
    }
}

// One line of a SayKit promo response; the game reads none of its fields.
[Serializable]
public class SayPromoResponseLine { }
