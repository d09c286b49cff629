/*
 * Gives a toggle button the same image and margin properties as the push button. They are
 * registered again with this class as owner, so templates and bindings treat the two sets as
 * separate properties.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Dornezo.Windows.Controls
{
	/// <summary>
    /// An attentuated button control with a leading icon
    /// </summary>
    // REF: http://windowsclient.net/articles/wpframework.aspx
    public class ToggleButtonIcon : ToggleButton
    {
        public static readonly DependencyProperty IconMarginProperty = DependencyProperty.Register("IconMargin", typeof(Thickness), typeof(ToggleButtonIcon));
        public static readonly DependencyProperty IconProperty       = DependencyProperty.Register("Icon",       typeof(ImageSource), typeof(ToggleButtonIcon));
        
        /// <summary>
        /// The default style key is the push button's type, so this control takes the theme style
        /// defined for that button rather than one of its own.
        /// </summary>
        static ToggleButtonIcon() { DefaultStyleKeyProperty.OverrideMetadata(typeof(ToggleButtonIcon), new FrameworkPropertyMetadata(typeof(IconButton))); }
        
        /// <summary>Get/set the margin for the icon</summary>
        public Thickness IconMargin
        {
            get { return (Thickness)GetValue(IconMarginProperty); }
            set { SetValue(IconMarginProperty, value); }
        }

        /// <summary>Get/set the icon to display</summary>
        public ImageSource Icon
        {
            get { return (ImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }
	}
}
