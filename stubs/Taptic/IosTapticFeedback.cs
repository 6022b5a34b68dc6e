// Stand-in for the iOS taptic engine plug-in (IosTapticFeedback): impact feedback Light/Medium/Heavy.
// There is no taptic engine here: IsSupported is false and Impact does nothing.
public static class IosTapticFeedback
{
    public enum ImpactFeedback { Light, Medium, Heavy }

    public static bool IsSupported => false;

    public static void Impact(ImpactFeedback feedback) { }
}
