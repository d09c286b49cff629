/*
 * Extends the standard button with a geometry, a width, a height and a margin, all dependency
 * properties that a theme template can bind to when drawing the shape. Like the icon buttons, it
 * carries no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dornezo.Windows.Controls
{
    /// <summary>
    /// An attentuated button control with a leading vector
    /// </summary>
    // REF: [http://windowsclient.net/articles/wpframework.aspx|http://windowsclient.net/articles/wpframework.aspx]
    public class VectorButton : Button
    {
        public static readonly DependencyProperty VectorDataProperty   = DependencyProperty.Register("VectorData",   typeof(Geometry), typeof(VectorButton));
        /// <summary>
        /// No default is given for either size, so an unset width or height reads as 0.0 until a
        /// style or caller supplies a value.
        /// </summary>
        public static readonly DependencyProperty VectorWidthProperty  = DependencyProperty.Register("VectorWidth",  typeof(double),   typeof(VectorButton));
        public static readonly DependencyProperty VectorHeightProperty = DependencyProperty.Register("VectorHeight", typeof(double),   typeof(VectorButton));
        public static readonly DependencyProperty VectorMarginProperty = DependencyProperty.Register("VectorMargin", typeof(Thickness), typeof(VectorButton));

        /// <summary>
        /// Sets the default style key to this type, so the theme's style for VectorButton supplies
        /// the template.
        /// </summary>
        static VectorButton() { DefaultStyleKeyProperty.OverrideMetadata(typeof(VectorButton), new FrameworkPropertyMetadata(typeof(VectorButton))); }

        /// <summary>Get/set the vector to display</summary>
        public Geometry VectorData
        {
            get { return (Geometry)GetValue(VectorDataProperty); }
            set { SetValue(VectorDataProperty, value); }
        }

        /// <summary>Get/set the width of the vector</summary>
        public double VectorWidth
        {
            get { return (double)GetValue(VectorWidthProperty); }
            set { SetValue(VectorWidthProperty, value); }
        }

        /// <summary>
        /// XAML and bindings set the dependency property directly, so code added to these accessors
        /// would not run for them.
        /// </summary>
        public double VectorHeight
        {
            get { return (double)GetValue(VectorHeightProperty); }
            set { SetValue(VectorHeightProperty, value); }
        }

        /// <summary>Get/set the margin for the vector</summary>
        public Thickness VectorMargin
        {
            get { return (Thickness)GetValue(VectorMarginProperty); }
            set { SetValue(VectorMarginProperty, value); }
        }
    }
}
