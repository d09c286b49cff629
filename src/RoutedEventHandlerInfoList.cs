/*
 * The class handlers that one type registered for one routed event, chained through Next to those
 * of its nearest base type that registered any, so that walking the chain runs the handlers of the
 * most derived type first.
 */
namespace Dornezo.Windows
{
    /// <summary>
    /// A type's class handlers for a routed event, linked to its base type's.
    /// </summary>
    internal sealed class RoutedEventHandlerInfoList
    {
        /// <summary>
        /// The handlers registered by the type itself.
        /// </summary>
        internal RoutedEventHandlerInfo[] Handlers;

        /// <summary>
        /// The handlers of the nearest base type that registered any, or null.
        /// </summary>
        internal RoutedEventHandlerInfoList Next;
    }
}
