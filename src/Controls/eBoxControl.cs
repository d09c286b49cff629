/*
 * A bare control whose whole appearance comes from a theme style keyed by its own type.
 */
using System.Windows;
using Dornezo.Windows;
using System.Windows.Controls;

namespace Dornezo.Windows.Controls
{
    public class eBoxControl : System.Windows.Controls.Control
    {
        static eBoxControl()
        {
            // Without this override, WPF would apply Control's default style instead of one keyed
            // by eBoxControl.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(eBoxControl), new FrameworkPropertyMetadata(typeof(eBoxControl)));
        }

        public eBoxControl()
        {
        }
    }
}
