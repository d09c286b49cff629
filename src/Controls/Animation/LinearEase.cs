/*
 * Identity curve that returns progress unchanged, giving a constant rate.
 */
namespace Dornezo.Windows.Controls.Animation
{
    internal class LinearEase : System.Windows.Media.Animation.IEasingFunction
    {
        internal LinearEase()
        {
        }

        /// <summary>
        /// Reachable only through IEasingFunction.
        /// </summary>
        double System.Windows.Media.Animation.IEasingFunction.Ease(double normalizedTime)
        {
            return normalizedTime;
        }
    }
}
