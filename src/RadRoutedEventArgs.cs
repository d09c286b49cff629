/*
 * Event data for a routed event raised with DependencyObjectExtensions.RaiseEvent. RaiseEvent sets
 * Source to the element it is raised on (and OriginalSource too when it has none yet); a handler
 * sets Handled to keep later handlers that do not ask for handled events from running.
 */
using System;

namespace Dornezo.Windows
{
    /// <summary>
    /// Contains the state of a routed event raised on a DependencyObject.
    /// </summary>
    public class RadRoutedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RadRoutedEventArgs"/> class.
        /// </summary>
        public RadRoutedEventArgs()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RadRoutedEventArgs"/> class for the given event.
        /// </summary>
        /// <param name="routedEvent">The routed event.</param>
        public RadRoutedEventArgs(RoutedEvent routedEvent)
        {
            this.RoutedEvent = routedEvent;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RadRoutedEventArgs"/> class for the given event
        /// and source.
        /// </summary>
        /// <param name="routedEvent">The routed event.</param>
        /// <param name="source">The source, which is also taken as the original source.</param>
        public RadRoutedEventArgs(RoutedEvent routedEvent, object source)
        {
            this.RoutedEvent = routedEvent;
            this.Source = source;
            this.OriginalSource = source;
        }

        /// <summary>
        /// Gets or sets the routed event.
        /// </summary>
        public RoutedEvent RoutedEvent { get; set; }

        /// <summary>
        /// Gets or sets whether the event is handled.
        /// </summary>
        public bool Handled { get; set; }

        /// <summary>
        /// Gets or sets the element the event was raised on.
        /// </summary>
        public object Source { get; set; }

        /// <summary>
        /// Gets the first source of the event.
        /// </summary>
        public object OriginalSource { get; internal set; }

        /// <summary>
        /// Invokes a handler of the event. The default calls it with the target as sender and this
        /// instance as the event data; derived classes can call their own handler type directly.
        /// </summary>
        /// <param name="genericHandler">The handler.</param>
        /// <param name="genericTarget">The element the handler is attached to.</param>
        protected virtual void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            genericHandler.DynamicInvoke(genericTarget, this);
        }

        /// <summary>
        /// Lets the routing code call <see cref="InvokeEventHandler"/>.
        /// </summary>
        internal void InvokeHandler(Delegate handler, object target)
        {
            this.InvokeEventHandler(handler, target);
        }
    }
}
