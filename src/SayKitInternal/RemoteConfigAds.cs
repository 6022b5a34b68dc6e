/*
 * Serializable data shapes for remotely supplied ad rules: placement entries that name a group,
 * per-group skip and forced-impression counts, global placement names with watchdog values, and a
 * runtime timestamp and segment. None of them holds any logic.
 */
using System;

namespace SayKitInternal
{
    [Serializable]
    public class RemoteConfigAdsPlace
    {
        public string place;
        public string group;
        public string status;
        public string type;
    }

    [Serializable]
    public class RemoteConfigAdsGroup
    {
        public string group;
        public int skip_after_start;
        public int skip_after_interstitial;
        public int skip_after_rewarded;
        public int skip_period_duration;
        public int skip_period_limit;
        public int force_impression_every;
    }

    [Serializable]
    public class RemoteConfigAdsSettings
    {
        public string banner_placement;
        public string interstitial_placement;
        public string rewarded_placement;
        public int watchdog_interstitial;
        public int watchdog_rewarded;
        /// <summary>
        /// An int rather than a bool, so it stays zero when unset.
        /// </summary>
        public int banner_disabled;
    }
    
    [Serializable]
    public class RemoteConfigRuntime
    {
        public int timestamp;
        public int segment;
    }
}
