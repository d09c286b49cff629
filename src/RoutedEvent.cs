/*
 * A routed event registered through EventManager.RegisterRoutedEvent, routed over any
 * DependencyObject by RadRoutedEventHelper. GlobalIndex is the number EventManager gave it, which
 * keys its handlers in EventHandlersStore. LogicalParentProperty lets an element that is not in a
 * WPF tree name its parent for routing (Viewport3D sets it on its 3D children to a WeakReference
 * to itself).
 */
using System;
using System.Windows;

namespace Dornezo.Windows
{
    /// <summary>
    /// Represents a routed event that can be raised on any DependencyObject.
    /// </summary>
    public sealed class RoutedEvent
    {
        /// <summary>
        /// Identifies the LogicalParent attached property: a WeakReference to the element that routing
        /// takes as the parent of the element it is set on.
        /// </summary>
        public static readonly DependencyProperty LogicalParentProperty =
            DependencyProperty.RegisterAttached("LogicalParent", typeof(WeakReference), typeof(RoutedEvent), new PropertyMetadata(null));

        private readonly string name;
        private readonly RoutingStrategy routingStrategy;
        private readonly Type handlerType;
        private readonly Type ownerType;
        private readonly int globalIndex;

        internal RoutedEvent(string name, RoutingStrategy routingStrategy, Type handlerType, Type ownerType, int globalIndex)
        {
            this.name = name;
            this.routingStrategy = routingStrategy;
            this.handlerType = handlerType;
            this.ownerType = ownerType;
            this.globalIndex = globalIndex;
        }

        /// <summary>
        /// Gets the name of the event.
        /// </summary>
        public string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// Gets how the event travels: Bubble, Tunnel or Direct.
        /// </summary>
        public RoutingStrategy RoutingStrategy
        {
            get { return this.routingStrategy; }
        }

        /// <summary>
        /// Gets the delegate type that every handler of the event must have.
        /// </summary>
        public Type HandlerType
        {
            get { return this.handlerType; }
        }

        /// <summary>
        /// Gets the type that registered the event.
        /// </summary>
        public Type OwnerType
        {
            get { return this.ownerType; }
        }

        /// <summary>
        /// Gets the number EventManager gave the event when it was registered.
        /// </summary>
        internal int GlobalIndex
        {
            get { return this.globalIndex; }
        }
    }
}
