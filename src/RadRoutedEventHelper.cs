/*
 * Adds, removes and raises routed events on any DependencyObject. Each element's instance handlers
 * are kept in one EventHandlersStore held in a ConditionalWeakTable (not in a dependency property:
 * 3D children are Freezables, and setting a property on them would raise Changed). RaiseEvent builds
 * the route first (Direct: the source only; Bubble: the source then its parents; Tunnel: the same,
 * reversed), then at each element runs its class handlers and then a copy of its instance handlers.
 * An element's parent is the target of its RoutedEvent.LogicalParentProperty while that is alive,
 * else its 3D parent for a 3D element, else its visual parent for a Visual or Visual3D, else its logical parent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace Dornezo.Windows
{
    /// <summary>
    /// Routes <see cref="RoutedEvent"/>s over DependencyObjects.
    /// </summary>
    internal static class RadRoutedEventHelper
    {
        /// <summary>
        /// Identifies the DependencyObjectType attached property, which caches the element's
        /// <see cref="Dornezo.Windows.DependencyObjectType"/>.
        /// </summary>
        public static readonly DependencyProperty DependencyObjectTypeProperty =
            DependencyProperty.RegisterAttached("DependencyObjectType", typeof(DependencyObjectType), typeof(RadRoutedEventHelper), new PropertyMetadata(null));

        private static readonly ConditionalWeakTable<DependencyObject, EventHandlersStore> eventHandlersStores =
            new ConditionalWeakTable<DependencyObject, EventHandlersStore>();

        /// <summary>
        /// Adds an instance handler for the routed event to the element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="routedEvent">The routed event.</param>
        /// <param name="handler">The handler, of the event's HandlerType.</param>
        /// <param name="handledEventsToo">true to invoke the handler for handled events too.</param>
        public static void AddHandler(DependencyObject element, RoutedEvent routedEvent, Delegate handler, bool handledEventsToo)
        {
            EventHandlersStore store = eventHandlersStores.GetValue(element, key => new EventHandlersStore());
            store.AddRoutedEventHandler(routedEvent, handler, handledEventsToo);
        }

        /// <summary>
        /// Removes one instance handler for the routed event from the element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="routedEvent">The routed event.</param>
        /// <param name="handler">The handler.</param>
        public static void RemoveHandler(DependencyObject element, RoutedEvent routedEvent, Delegate handler)
        {
            EventHandlersStore store;
            if (eventHandlersStores.TryGetValue(element, out store))
            {
                store.RemoveRoutedEventHandler(routedEvent, handler);
                if (store.Count == 0)
                {
                    eventHandlersStores.Remove(element);
                }
            }
        }

        /// <summary>
        /// Raises the routed event described by the arguments, starting at the element.
        /// </summary>
        /// <param name="element">The element the event is raised on.</param>
        /// <param name="e">The event data; its RoutedEvent says which event.</param>
        public static void RaiseEvent(DependencyObject element, RadRoutedEventArgs e)
        {
            e.Source = element;
            if (e.OriginalSource == null)
            {
                e.OriginalSource = element;
            }

            List<DependencyObject> route = BuildRoute(element, e.RoutedEvent.RoutingStrategy);
            for (int i = 0; i < route.Count; i++)
            {
                InvokeClassHandlers(route[i], e);
                InvokeInstanceHandlers(route[i], e);
            }
        }

        /// <summary>
        /// Lists the elements the event visits, in order.
        /// </summary>
        private static List<DependencyObject> BuildRoute(DependencyObject source, RoutingStrategy routingStrategy)
        {
            List<DependencyObject> route = new List<DependencyObject>();
            route.Add(source);
            if (routingStrategy != RoutingStrategy.Direct)
            {
                for (DependencyObject parent = GetParent(source); parent != null; parent = GetParent(parent))
                {
                    route.Add(parent);
                }
                if (routingStrategy == RoutingStrategy.Tunnel)
                {
                    route.Reverse();
                }
            }
            return route;
        }

        /// <summary>
        /// Returns the element's parent for routing, or null.
        /// </summary>
        private static DependencyObject GetParent(DependencyObject element)
        {
            WeakReference logicalParent = element.GetValue(RoutedEvent.LogicalParentProperty) as WeakReference;
            if (logicalParent != null)
            {
                DependencyObject parent = logicalParent.Target as DependencyObject;
                if (parent != null)
                {
                    return parent;
                }
            }
            Media.Media3D.ITreeNode3D node = element as Media.Media3D.ITreeNode3D;
            if (node != null && node.Parent3D is DependencyObject)
            {
                return (DependencyObject)node.Parent3D;
            }
            if (element is System.Windows.Media.Visual || element is System.Windows.Media.Media3D.Visual3D)
            {
                return VisualTreeHelper.GetParent(element);
            }
            return LogicalTreeHelper.GetParent(element);
        }

        /// <summary>
        /// Runs the class handlers registered for the element's type and its base types.
        /// </summary>
        private static void InvokeClassHandlers(DependencyObject target, RadRoutedEventArgs e)
        {
            DependencyObjectType type = target.GetDependencyObjectType();
            if (type == null)
            {
                type = DependencyObjectType.FromSystemType(target.GetType());
                target.SetDependencyObjectType(type);
            }
            for (RoutedEventHandlerInfoList list = EventManager.GetDTypedClassListeners(type, e.RoutedEvent); list != null; list = list.Next)
            {
                RoutedEventHandlerInfo[] handlers = list.Handlers;
                for (int i = 0; i < handlers.Length; i++)
                {
                    handlers[i].InvokeHandler(target, e);
                }
            }
        }

        /// <summary>
        /// Runs a copy of the element's own handlers, so handlers added or removed meanwhile do not disturb it.
        /// </summary>
        private static void InvokeInstanceHandlers(DependencyObject target, RadRoutedEventArgs e)
        {
            EventHandlersStore store;
            if (eventHandlersStores.TryGetValue(target, out store))
            {
                List<RoutedEventHandlerInfo> list = store[e.RoutedEvent];
                if (list != null)
                {
                    RoutedEventHandlerInfo[] handlers = list.ToArray();
                    for (int i = 0; i < handlers.Length; i++)
                    {
                        handlers[i].InvokeHandler(target, e);
                    }
                }
            }
        }
    }
}
