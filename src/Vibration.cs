/*
 * Haptic feedback, all of it muted while isEnabled is false: Impact uses the taptic engine when it
 * is supported, clamping strength so that 5 plays Heavy, and otherwise may fall back to a plain
 * vibration.
 */
using UnityEngine;

public static class Vibration
{
    public static bool isEnabled = true;

    public static void Vibrate()
    {
        if (isEnabled)
            Handheld.Vibrate();
    }

    public static void Impact(IosTapticFeedback.ImpactFeedback feedback)
    {
        // This overload always falls back to a plain vibration when there is no taptic engine.
        Impact((int)feedback, true);
    }

    // strength 0..2 = Light, Medium, Heavy; without a taptic engine a plain vibration stands in when vibrateFallback
    public static void Impact(int strength, bool vibrateFallback)
    {
        if (!isEnabled)
            return;

        if (CanTaptic())
            IosTapticFeedback.Impact((IosTapticFeedback.ImpactFeedback)Mathf.Clamp(strength, 0, 2));
        else if (vibrateFallback)
            Handheld.Vibrate();
    }

    public static bool CanTaptic()
    {
        return IosTapticFeedback.IsSupported;
    }
}
