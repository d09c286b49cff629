/*
 * A TextBox subclass that adds three bindable dependency properties, each defaulting to null: an
 * object Watermark, a Style-typed Icon and a string Temporary. Its static constructor points the
 * default style key at this type, so its look comes from a style keyed to PasswordBoxWatermark.
 */
using System.Windows;
using System.Windows.Controls;


namespace Dornezo.Windows.Controls
{
    public class PasswordBoxWatermark : TextBox
    {
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register("Watermark", typeof(object), typeof(PasswordBoxWatermark), new UIPropertyMetadata(null));

        public object Watermark
        {
            get { return GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        /// <summary>
        /// Icon takes a whole Style rather than an image or content object.
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(System.Windows.Style), typeof(PasswordBoxWatermark), new UIPropertyMetadata(null));

        public System.Windows.Style Icon
        {
            get { return (System.Windows.Style)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        /// <summary>
        /// Without this override, the control would inherit TextBox's default style key and render
        /// with the TextBox template.
        /// </summary>
        static PasswordBoxWatermark()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PasswordBoxWatermark), new FrameworkPropertyMetadata(typeof(PasswordBoxWatermark)));
        }

        /// <summary>
        /// Temporary is stored apart from Text, and this class never copies a value between the
        /// two.
        /// </summary>
        public static readonly DependencyProperty TemporaryProperty =
            DependencyProperty.Register("Temporary", typeof(string), typeof(PasswordBoxWatermark), new UIPropertyMetadata(null));


        public string Temporary
        {
            get { return (string)GetValue(TemporaryProperty); }
            set { SetValue(TemporaryProperty, value); }
        }
    }
}
