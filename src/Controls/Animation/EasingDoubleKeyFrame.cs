/*
 * Provides a double keyframe that bends its interpolation through an optional IEasingFunction, so
 * any of the curve classes can shape a keyframe animation.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace Dornezo.Windows.Controls.Animation
{
    internal class EasingDoubleKeyFrame : DoubleKeyFrame
    {
        internal static readonly DependencyProperty EasingFunctionProperty = DependencyProperty.Register("EasingFunction", typeof(IEasingFunction), typeof(EasingDoubleKeyFrame), null);

        internal IEasingFunction EasingFunction
        {
            get
            {
                return (IEasingFunction)this.GetValue(EasingFunctionProperty);
            }
            set
            {
                this.SetValue(EasingFunctionProperty, value);
            }
        }

        /// <summary>
        /// Freezable cloning and freezing call this, so clones stay EasingDoubleKeyFrame instances.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new EasingDoubleKeyFrame();
        }

        protected override double InterpolateValueCore(double baseValue, double keyFrameProgress)
        {
            // Exact endpoints return base and target directly, so the curve is never called at 0
            // or 1.
            if (keyFrameProgress == 0.0)
                return baseValue;
            if (keyFrameProgress == 1.0)
                return this.Value;
            double easedProgress = keyFrameProgress;
            // With no function set, progress is used as is, which gives linear interpolation.
            if (this.EasingFunction != null)
                easedProgress = this.EasingFunction.Ease(keyFrameProgress);
            return this.InterpolateValueEase(baseValue, easedProgress);
        }

        private double InterpolateValueEase(double baseValue, double easedProgress)
        {
            // For example, base 10, Value 20, and progress 0.5 eased by QuadraticEase to 0.25
            // gives 12.5.
            return baseValue + (this.Value - baseValue) * easedProgress;
        }
    }
}
