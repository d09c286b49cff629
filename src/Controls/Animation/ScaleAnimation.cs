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
        private double bs;
        private double bt;

        public ScaleAnimation()
        {
            // The default range is 0.01 to 1.0, so the small end stays above zero.
            MinScale = 0.01;
            MaxScale = 1.0;
        }

        public double MaxScale { get { return bs; } set { bs = value; } }
        public double MinScale { get { return bt; } set { bt = value; } }

        protected override Storyboard CreateAnimationOverride(FrameworkElement control, FrameworkElement target)
        {
            // MinScale and MaxScale are passed in swapped order here and on the next line, and
            // both results feed the ScaleX and ScaleY calls alike.
            var scaleX = GetValueDependingOnDirection(MinScale, MaxScale);
            var scaleY = GetValueDependingOnDirection(MaxScale, MinScale);
            // A 0.5, 0.5 origin makes WPF scale around the element's middle instead of its
            // top-left corner.
            target.RenderTransformOrigin = new Point(0.5, 0.5);

            var storyboard = AnimationExtensions.Create().Animate(target)
                .EnsureDefaultTransforms()
                .ScaleX(0, scaleX, 0, scaleY)
                .ScaleY(0, scaleX, 0, scaleY)
                .AdjustSpeed()
                .Instance;

            return storyboard;
        }
        protected override void UpdateAnimationOverride(FrameworkElement control, Storyboard storyboard, FrameworkElement target, params object[] args)
        {
            var scaleX = GetValueDependingOnDirection(MinScale, MaxScale);
            var scaleY = GetValueDependingOnDirection(MaxScale, MinScale);
            double seconds = RadAnimation.GetDurationSecondsForLength(100);

            AnimationExtensions.Update(storyboard).Animate(target)
                .EnsureDefaultTransforms()
                .ScaleX(0, scaleX, seconds, scaleY)
                .Easings(Easing)
                .ScaleY(0, scaleX, seconds, scaleY)
                .Easings(Easing)
                .AdjustSpeed();
        }
    }
}
