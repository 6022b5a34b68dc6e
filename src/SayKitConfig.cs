/*
 * Plain holder for the app key and the ad unit and analytics credentials; ad unit and Game
 * Analytics fields start empty, and the Tenjin key starts as placeholder text.
 */
using SayKitInternal;

public class SayKitConfig
{
    public string appKey;

    // Ads
    public string bannerAdUnitId = string.Empty;
    public string interstitialAdUnitId = string.Empty;
    public string rewardedAdUnitId = string.Empty;

    // Tenjin
    public string tenjinApiKey = "YOUR_TENJIN_API_KEY";

    // Game Analytics
    public string gameAnalyticsGameKey = string.Empty;
    public string gameAnalyticsGameSecret = string.Empty;
}
