/*
 * Extends TextBox with three dependency properties, Watermark, Icon and Temporary, that only hold
 * values. The class reads none of them itself, so any display of them comes from the control
 * template, which is chosen through the default style key set in the static constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Dornezo.Windows.Controls
{
    public class TextBoxWatermark : TextBox
    {
        /// <summary>
        /// Typed as object, so the watermark can be a string or any other content the template
        /// knows how to show.
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty =
           DependencyProperty.Register("Watermark", typeof(object), typeof (TextBoxWatermark), new UIPropertyMetadata(null));
        /// <summary>
        /// Icon holds a Style rather than an image, and the template is left to apply it.
        /// </summary>
        public static readonly DependencyProperty IconProperty = 
            DependencyProperty.Register("Icon", typeof(Style), typeof(TextBoxWatermark), new UIPropertyMetadata(null));
        public static readonly DependencyProperty TemporaryProperty =
            DependencyProperty.Register("Temporary", typeof (string), typeof (TextBoxWatermark), new UIPropertyMetadata(null));

        public TextBoxWatermark()
        {
            
        }

        public object Watermark
        {
            get { return GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        public Style Icon
        {
            get { return (Style)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        static TextBoxWatermark()
        {
            // Without this override the control would pick up the plain TextBox style and ignore
            // any template defined for this type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextBoxWatermark), new FrameworkPropertyMetadata(typeof(TextBoxWatermark)));
        }

        public string Temporary
        {
            get { return (string)GetValue(TemporaryProperty); }
            set { SetValue(TemporaryProperty, value); }
        }

        
    }
}
