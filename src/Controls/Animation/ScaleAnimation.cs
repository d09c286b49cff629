/*
 * Builds and refreshes a storyboard that scales a target element about its center between MinScale
 * and MaxScale, with the direction and storyboard plumbing left to the base class. The create step
 * sets up scale tracks with zero times. The update step rewrites them with a computed duration and
 * the current Easing.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace Dornezo.Windows.Controls.Animation
{
    public class ScaleAnimation : OrientedAnimation
    {
        private double maxScale;
        private double minScale;

        public ScaleAnimation()
        {
            // The default range is 0.01 to 1.0, so the small end stays above zero.
            MinScale = 0.01;
            MaxScale = 1.0;
        }

        public double MaxScale { get { return maxScale; } set { maxScale = value; } }
        public double MinScale { get { return minScale; } set { minScale = value; } }

        protected override Storyboard CreateAnimationOverride(FrameworkElement control, FrameworkElement target)
        {
            // In scales from MinScale to MaxScale and Out from MaxScale to MinScale, alike on both
            // axes.
            var fromScale = GetValueDependingOnDirection(MinScale, MaxScale);
            var toScale = GetValueDependingOnDirection(MaxScale, MinScale);
            // A 0.5, 0.5 origin makes WPF scale around the element's middle instead of its
            // top-left corner.
            target.RenderTransformOrigin = new Point(0.5, 0.5);

            return AnimationExtensions.Create().Animate(target)
                .EnsureDefaultTransforms()
                .ScaleX(0, fromScale, 0, toScale)
                .ScaleY(0, fromScale, 0, toScale)
                .AdjustSpeed()
                .Instance;
        }
        protected override void UpdateAnimationOverride(FrameworkElement control, Storyboard storyboard, FrameworkElement target, params object[] args)
        {
            var fromScale = GetValueDependingOnDirection(MinScale, MaxScale);
            var toScale = GetValueDependingOnDirection(MaxScale, MinScale);
            double seconds = RadAnimation.GetDurationSecondsForLength(100);

            AnimationExtensions.Update(storyboard).Animate(target)
                .EnsureDefaultTransforms()
                .ScaleX(0, fromScale, seconds, toScale)
                .Easings(Easing)
                .ScaleY(0, fromScale, seconds, toScale)
                .Easings(Easing)
                .AdjustSpeed();
        }
    }
}
