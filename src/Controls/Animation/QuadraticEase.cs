/*
 * Accelerating curve that returns the square of progress, so 0.5 maps to 0.25.
 */
namespace Dornezo.Windows.Controls.Animation
{
    internal class QuadraticEase : System.Windows.Media.Animation.IEasingFunction
    {
        internal QuadraticEase()
        {
        }

        /// <summary>
        /// The explicit implementation makes it callable only through IEasingFunction.
        /// </summary>
        double System.Windows.Media.Animation.IEasingFunction.Ease(double normalizedTime)
        {
            return normalizedTime * normalizedTime;
        }
    }
}
