/*
 * An animation that runs one way or the other: Direction picks between the values for bringing
 * the target in and for taking it out, and Easing shapes the movement.
 */
using System.Windows.Media.Animation;

namespace Dornezo.Windows.Controls.Animation
{
    /// <summary>
    /// Base of animations with a direction (In or Out) and an easing.
    /// </summary>
    public abstract class OrientedAnimation : RadAnimation
    {
        private AnimationDirection direction;
        private IEasingFunction easing;

        /// <summary>
        /// Gets or sets whether the animation brings the target in (the default) or takes it out.
        /// </summary>
        public AnimationDirection Direction { get { return direction; } set { direction = value; } }

        /// <summary>
        /// Gets or sets the easing of the movement; null uses the fallback easing.
        /// </summary>
        public IEasingFunction Easing { get { return easing; } set { easing = value; } }

        /// <summary>
        /// Returns inValue when Direction is In and outValue when it is Out.
        /// </summary>
        protected double GetValueDependingOnDirection(double inValue, double outValue)
        {
            return Direction == AnimationDirection.In ? inValue : outValue;
        }
    }
}
