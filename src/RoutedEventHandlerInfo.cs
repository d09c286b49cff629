/*
 * One handler of a routed event together with whether it also runs for events already marked
 * handled. EventHandlersStore keeps lists of these for each element, and EventManager keeps arrays
 * of them for each class.
 */
using System;

namespace Dornezo.Windows
{
    /// <summary>
    /// A routed event handler and whether it is invoked for handled events too.
    /// </summary>
    internal struct RoutedEventHandlerInfo
    {
        private readonly Delegate handler;
        private readonly bool handledEventsToo;

        /// <summary>
        /// Initializes a new instance of the <see cref="RoutedEventHandlerInfo"/> struct.
        /// </summary>
        /// <param name="handler">The handler.</param>
        /// <param name="handledEventsToo">true to invoke the handler for handled events too.</param>
        public RoutedEventHandlerInfo(Delegate handler, bool handledEventsToo)
        {
            this.handler = handler;
            this.handledEventsToo = handledEventsToo;
        }

        /// <summary>
        /// Gets the handler.
        /// </summary>
        public Delegate Handler
        {
            get { return this.handler; }
        }

        /// <summary>
        /// Gets whether the handler is invoked for handled events too.
        /// </summary>
        public bool InvokeHandledEventsToo
        {
            get { return this.handledEventsToo; }
        }

        /// <summary>
        /// Invokes the handler on the target, unless the event is handled and the handler does not
        /// ask for handled events.
        /// </summary>
        /// <param name="target">The element the handler is attached to.</param>
        /// <param name="routedEventArgs">The event data.</param>
        internal void InvokeHandler(object target, RadRoutedEventArgs routedEventArgs)
        {
            if (!routedEventArgs.Handled || this.handledEventsToo)
            {
                routedEventArgs.InvokeHandler(this.handler, target);
            }
        }
    }
}
