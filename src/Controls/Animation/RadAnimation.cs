/*
 * Base of the storyboard animations. A user builds a ready storyboard with CreateAnimation (which
 * lets the subclass create its tracks and then fills in their timing), starts it with the
 * storyboard's own Begin, and after changing the animation's settings refreshes the same storyboard
 * with UpdateAnimation. It also turns a travelled length into a duration.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Dornezo.Windows.Controls.Animation
{
    /// <summary>
    /// Builds and refreshes a storyboard for a target element.
    /// </summary>
    public abstract class RadAnimation
    {
        private static double speedRatio = 1.0;

        /// <summary>
        /// Gets or sets the speed factor applied to every storyboard these animations build or
        /// refresh from then on: 2 plays them twice as fast. It must be greater than 0.
        /// </summary>
        public static double SpeedRatio
        {
            get { return speedRatio; }
            set { speedRatio = value; }
        }

        /// <summary>
        /// Returns the duration, in seconds, of a movement over the given length in pixels. It
        /// grows with the square root of the length, as for a movement under constant
        /// acceleration: 0 gives 0.1, 100 about 0.28, 500 gives 0.5 and 2000 gives 0.9.
        /// </summary>
        public static double GetDurationSecondsForLength(double length)
        {
            return 0.1 + 0.4 * Math.Sqrt(length / 500.0);
        }

        /// <summary>
        /// Builds the storyboard that animates the target with the current settings. Start it with
        /// its Begin method.
        /// </summary>
        /// <param name="control">The control that runs the animation.</param>
        /// <param name="target">The element the animation changes.</param>
        public Storyboard CreateAnimation(FrameworkElement control, FrameworkElement target)
        {
            Storyboard storyboard = CreateAnimationOverride(control, target);
            UpdateAnimationOverride(control, storyboard, target);
            return storyboard;
        }

        /// <summary>
        /// Rewrites a storyboard built by CreateAnimation to the current settings. A running
        /// storyboard takes the changes when it is begun again.
        /// </summary>
        public void UpdateAnimation(FrameworkElement control, Storyboard storyboard, FrameworkElement target, params object[] args)
        {
            UpdateAnimationOverride(control, storyboard, target, args);
        }

        /// <summary>
        /// Creates the storyboard and its tracks; their timing may be left to UpdateAnimationOverride.
        /// </summary>
        protected abstract Storyboard CreateAnimationOverride(FrameworkElement control, FrameworkElement target);

        /// <summary>
        /// Rewrites the tracks created by CreateAnimationOverride to the current settings.
        /// </summary>
        protected abstract void UpdateAnimationOverride(FrameworkElement control, Storyboard storyboard, FrameworkElement target, params object[] args);
    }
}
