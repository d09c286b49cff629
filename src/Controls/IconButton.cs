/*
 * Extends the standard button with an image and a thickness, both dependency properties that a
 * theme template can bind to when drawing a leading icon. The class holds no logic beyond
 * registering them and pointing the control at its own default style.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dornezo.Windows.Controls
{
    /// <summary>
    /// An attentuated button control with a leading icon
    /// </summary>
    // REF: http://windowsclient.net/articles/wpframework.aspx
    public class IconButton : Button
    {
        /// <summary>
        /// Registered without metadata, so an unset margin is a zero Thickness and an unset icon is
        /// null.
        /// </summary>
        public static readonly DependencyProperty IconMarginProperty = DependencyProperty.Register("IconMargin", typeof(Thickness), typeof(IconButton));
        public static readonly DependencyProperty IconProperty       = DependencyProperty.Register("Icon",       typeof(ImageSource), typeof(IconButton));
        
        static IconButton() { DefaultStyleKeyProperty.OverrideMetadata(typeof(IconButton), new FrameworkPropertyMetadata(typeof(IconButton))); }
        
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
