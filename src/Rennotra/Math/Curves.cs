/*
 * Builds new AnimationCurves over the range 0 to 1: a flat line at 1, a straight ramp and an eased
 * ramp.
 */
namespace Rennotra.Math
{
    using UnityEngine;

    /// <summary>
    /// Animation curve utilities.
    /// </summary>
    public static class Curves
    {
        /// <summary>
        /// Create a new curve that is a straight horizontal line.
        /// </summary>
        /// <returns>The straight curve.</returns>
        public static AnimationCurve CreateStraightCurve()
        {
            AnimationCurve curve = new AnimationCurve();
            // Both keys have value 1, so the curve outputs 1 at every time.
            curve.AddKey(new Keyframe(0f, 1f));
            curve.AddKey(new Keyframe(1f, 1f));
            return curve;
        }

        /// <summary>
        /// Create a new curve that is a simple, constant, linear increase.
        /// </summary>
        /// <returns>The linear curve.</returns>
        public static AnimationCurve CreateLinearCurve()
        {
            // tan(π/4) is 1, the slope of the line from (0,0) to (1,1), so tangents of 1 on both
            // keys keep the curve straight.
            float tangent = Mathf.Tan(Mathf.PI / 4.0f);
            AnimationCurve curve = new AnimationCurve();
            curve.AddKey(new Keyframe(0f, 0f, tangent, tangent));
            curve.AddKey(new Keyframe(1f, 1f, tangent, tangent));
            return curve;
        }

        /// <summary>
        /// Create a new curve that swings from 0 to 1, by way of easing.
        /// </summary>
        /// <returns>The smooth curve.</returns>
        public static AnimationCurve CreateSmoothCurve()
        {
            AnimationCurve curve = new AnimationCurve();
            // Zero tangents at both ends make the curve flat where it starts and finishes, which
            // gives an ease-in-out shape.
            curve.AddKey(new Keyframe(0f, 0f, 0f, 0f));
            curve.AddKey(new Keyframe(1f, 1f, 0f, 0f));
            return curve;
        }
    }
}
