/*
 * Gives easing curves a bindable EasingMode dependency property that subclasses read inside their
 * Ease method. It is a Freezable, so a storyboard holding a curve can still be frozen and begun.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace Dornezo.Windows.Controls.Animation
{
    public abstract class EasingFunctionBase : Freezable
    {
        public EasingMode EasingMode
        {
            get
            {
                return (EasingMode)GetValue(EasingModeProperty);
            }
            set
            {
                SetValue(EasingModeProperty, value);
            }
        }

        /// <summary>
        /// With null metadata, WPF defaults the property to the enum's zero value.
        /// </summary>
        public static readonly DependencyProperty EasingModeProperty = DependencyProperty.Register("EasingMode", typeof(EasingMode), typeof(EasingFunctionBase), null);

        protected EasingFunctionBase()
        {
        }
    }
}
