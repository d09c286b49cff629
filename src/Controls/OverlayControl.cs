/*
 * Shows and hides overlay content: Show assigns the content and sets IsOpen, and Close clears
 * IsOpen and the content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dornezo.Windows.Controls
{
    /// <summary>
    /// Content control for overlays
    /// </summary>
    public class OverlayControl:ContentControl
    {
        /// <summary>
        /// Is overlay visible
        /// </summary>
        public bool IsOpen  
        {
            get
            {
                return (bool)GetValue(IsOpenProperty);
            }
            set { SetValue(IsOpenProperty,value); }
        }

        /// <summary>
        /// IsOpen defaults to false. This class changes no visibility itself, so IsOpen takes
        /// effect only through a style, trigger or binding that reads it.
        /// </summary>
        public static DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(OverlayControl));

        /// <summary>
        /// Show overlay with content
        /// </summary>
        /// <param name="content">content</param>
        public void Show(object content)
        {
            this.Content = content;
            CurrentContent = content;
            IsOpen = true;
        }

        private object CurrentContent = null;

        /// <summary>
        /// Close overlay
        /// </summary>
        public void Close()
        {
            // IsOpen is cleared before Content, so anything reacting to IsOpen still sees the
            // content at that moment.
            IsOpen = false;
            this.Content = null;
            if (CurrentContent != null)
                CurrentContent = null;
        }
    }
}
