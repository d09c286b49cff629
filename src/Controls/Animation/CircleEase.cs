/*
 * Eases progress along a quarter-circle arc, in the direction EasingMode picks.
 */
using System;
using System.Windows.Media.Animation;

namespace Dornezo.Windows.Controls.Animation
{
    public class CircleEase : EasingFunctionBase, System.Windows.Media.Animation.IEasingFunction
    {
        /// <summary>
        /// Freezable cloning (a storyboard clones its timelines before freezing them) calls this, so
        /// clones stay CircleEase instances.
        /// </summary>
        protected override System.Windows.Freezable CreateInstanceCore()
        {
            return new CircleEase();
        }

        public double Ease(double normalizedTime)
        {
            if (EasingMode == EasingMode.EaseIn)
            {
                return F(normalizedTime);
            }
            else if (EasingMode == EasingMode.EaseOut)
            {
                // EaseOut mirrors the curve, so at t = 0.5 EaseIn gives about 0.134 and EaseOut
                // about 0.866; any other mode returns t unchanged.
                return 1.0 - F(1.0 - normalizedTime);
            }
            else
            {
                return normalizedTime;
            }
        }

        private static double F(double t)
        {
            // t must stay within -1 to 1, or Math.Sqrt returns NaN.
            return 1.0 - Math.Sqrt(1.0 - t * t);
        }
    }
}
