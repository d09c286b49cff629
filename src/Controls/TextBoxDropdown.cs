/*
 * Adds a PopupClosed routed event to the watermark text box. Each time a template is applied, the
 * Popup named PART_Popup is looked up, and its Closed event is raised again from this control as a
 * bubbling routed event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Dornezo.Windows.Controls
{
    [TemplatePart(Name = "PART_Popup", Type = typeof (FrameworkElement))]
    public class TextBoxDropdown : TextBoxWatermark
    {

        #region TapEvent

        /// <summary>
        /// The field is named TapEvent, but it registers under the name "PopupClosed", and the
        /// PopupClosed CLR event below wraps it.
        /// </summary>
        public static readonly System.Windows.RoutedEvent TapEvent = System.Windows.EventManager.RegisterRoutedEvent("PopupClosed",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TextBoxDropdown));

        public event RoutedEventHandler PopupClosed
        {
            add { AddHandler(TapEvent, value); }
            remove { RemoveHandler(TapEvent, value); }
        }

        private void RaiseTapEvent()
        {
            var newEventArgs = new RoutedEventArgs(TapEvent);
            RaiseEvent(newEventArgs);
        }

        #endregion

        public static readonly DependencyProperty CustomPopupProperty =
            DependencyProperty.Register("CustomPopup", typeof(Popup), typeof(TextBoxDropdown));

        public Popup CustomPopup
        {
            get { return (Popup)GetValue(CustomPopupProperty); }
            set { SetValue(CustomPopupProperty, value); }
        }

       

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The cast yields null when the template has no PART_Popup or that part is not a
            // Popup. The result replaces any value set on CustomPopup before.
            CustomPopup = Template.FindName("PART_Popup", this) as Popup;

            // With no popup part, nothing is hooked and PopupClosed never fires.
            if (CustomPopup != null)
                CustomPopup.Closed += (sender, e) => RaiseTapEvent();
        }
    }
    
}
