/*
 * Registers routed events and class handlers. Each event gets the next GlobalIndex. Class handlers
 * are kept in a DTypeMap whose value for a type is a List<ClassHandlers>, one entry per event. An
 * entry either holds the type's own handlers (HasSelfHandlers), chained through Next to those of
 * its nearest base type that has any, or, once looked up, caches the chain the type inherits.
 * When a type gains its first own handler for an event, the types recorded in ActiveDTypes that
 * derive from it are relinked to the new list.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Dornezo.Windows
{
    /// <summary>
    /// Registers routed events and class handlers for DependencyObjects.
    /// </summary>
    public static class EventManager
    {
        private static readonly object synchronized = new object();
        private static readonly DTypeMap classListeners = new DTypeMap(100);
        private static int globalIndexCount;

        /// <summary>
        /// Registers a routed event.
        /// </summary>
        /// <param name="name">The name of the event.</param>
        /// <param name="routingStrategy">How the event travels.</param>
        /// <param name="handlerType">The delegate type of its handlers.</param>
        /// <param name="ownerType">The type that registers it.</param>
        /// <returns>The new routed event.</returns>
        public static RoutedEvent RegisterRoutedEvent(string name, RoutingStrategy routingStrategy, Type handlerType, Type ownerType)
        {
            lock (synchronized)
            {
                return new RoutedEvent(name, routingStrategy, handlerType, ownerType, globalIndexCount++);
            }
        }

        /// <summary>
        /// Registers a class handler that runs for unhandled events only.
        /// </summary>
        /// <param name="classType">The class whose instances (and those of its subclasses) get the handler.</param>
        /// <param name="routedEvent">The routed event.</param>
        /// <param name="handler">The handler, of the event's HandlerType.</param>
        public static void RegisterClassHandler(Type classType, RoutedEvent routedEvent, Delegate handler)
        {
            RegisterClassHandler(classType, routedEvent, handler, false);
        }

        /// <summary>
        /// Registers a class handler. Class handlers run before the instance handlers of the same element,
        /// those of a derived class before those of its base classes.
        /// </summary>
        /// <param name="classType">The class whose instances (and those of its subclasses) get the handler.</param>
        /// <param name="routedEvent">The routed event.</param>
        /// <param name="handler">The handler, of the event's HandlerType.</param>
        /// <param name="handledEventsToo">true to invoke the handler for handled events too.</param>
        public static void RegisterClassHandler(Type classType, RoutedEvent routedEvent, Delegate handler, bool handledEventsToo)
        {
            CheckParameters(routedEvent, handler);
            DependencyObjectType type = DependencyObjectType.FromSystemType(classType);
            RoutedEventHandlerInfo info = new RoutedEventHandlerInfo(handler, handledEventsToo);

            lock (synchronized)
            {
                List<ClassHandlers> classHandlersList = GetClassHandlersList(type);
                int index = IndexOf(classHandlersList, routedEvent);
                if (index >= 0 && classHandlersList[index].HasSelfHandlers)
                {
                    // Replace the array rather than write into it, so a route walking the old one is not disturbed.
                    RoutedEventHandlerInfoList ownList = classHandlersList[index].Handlers;
                    RoutedEventHandlerInfo[] handlers = new RoutedEventHandlerInfo[ownList.Handlers.Length + 1];
                    Array.Copy(ownList.Handlers, handlers, ownList.Handlers.Length);
                    handlers[ownList.Handlers.Length] = info;
                    ownList.Handlers = handlers;
                    return;
                }

                ClassHandlers classHandlers = new ClassHandlers();
                classHandlers.RoutedEvent = routedEvent;
                classHandlers.Handlers = new RoutedEventHandlerInfoList();
                classHandlers.Handlers.Handlers = new RoutedEventHandlerInfo[] { info };
                classHandlers.Handlers.Next = FindOwnHandlers(type.BaseType, routedEvent);
                classHandlers.HasSelfHandlers = true;
                if (index >= 0)
                {
                    classHandlersList[index] = classHandlers;
                }
                else
                {
                    classHandlersList.Add(classHandlers);
                }

                // Derived types seen earlier must now reach the new list.
                ItemStructList<DependencyObjectType> activeTypes = classListeners.ActiveDTypes;
                for (int i = 0; i < activeTypes.Count; i++)
                {
                    DependencyObjectType activeType = activeTypes.List[i];
                    if (!activeType.IsSubclassOf(type))
                    {
                        continue;
                    }
                    List<ClassHandlers> activeList = (List<ClassHandlers>)classListeners[activeType];
                    int activeIndex = IndexOf(activeList, routedEvent);
                    if (activeIndex < 0)
                    {
                        continue;
                    }
                    ClassHandlers activeHandlers = activeList[activeIndex];
                    if (activeHandlers.HasSelfHandlers)
                    {
                        activeHandlers.Handlers.Next = FindOwnHandlers(activeType.BaseType, routedEvent);
                    }
                    else
                    {
                        activeHandlers.Handlers = FindOwnHandlers(activeType, routedEvent);
                        activeList[activeIndex] = activeHandlers;
                    }
                }
            }
        }

        /// <summary>
        /// Throws when the event or the handler is null, or when the handler is not of the event's HandlerType.
        /// </summary>
        /// <param name="routedEvent">The routed event.</param>
        /// <param name="handler">The handler.</param>
        internal static void CheckParameters(RoutedEvent routedEvent, Delegate handler)
        {
            if (routedEvent == null)
            {
                throw new ArgumentNullException("routedEvent");
            }
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }
            if (handler.GetType() != routedEvent.HandlerType)
            {
                throw new ArgumentException("The handler is not of the routed event's handler type.", "handler");
            }
        }

        /// <summary>
        /// Returns the class handlers that run for an instance of the type: the chain of the type itself
        /// or of its nearest base type that registered any, or null. The result is cached for the type.
        /// </summary>
        /// <param name="type">The type of the element.</param>
        /// <param name="routedEvent">The routed event.</param>
        /// <returns>The first list of the chain, or null.</returns>
        internal static RoutedEventHandlerInfoList GetDTypedClassListeners(DependencyObjectType type, RoutedEvent routedEvent)
        {
            lock (synchronized)
            {
                List<ClassHandlers> classHandlersList = GetClassHandlersList(type);
                int index = IndexOf(classHandlersList, routedEvent);
                if (index >= 0)
                {
                    return classHandlersList[index].Handlers;
                }

                ClassHandlers classHandlers = new ClassHandlers();
                classHandlers.RoutedEvent = routedEvent;
                classHandlers.Handlers = FindOwnHandlers(type, routedEvent);
                classHandlersList.Add(classHandlers);
                return classHandlers.Handlers;
            }
        }

        /// <summary>
        /// Returns the type's list of class handler entries, creating it (and so recording the type in
        /// ActiveDTypes) on first use.
        /// </summary>
        private static List<ClassHandlers> GetClassHandlersList(DependencyObjectType type)
        {
            List<ClassHandlers> classHandlersList = (List<ClassHandlers>)classListeners[type];
            if (classHandlersList == null)
            {
                classHandlersList = new List<ClassHandlers>();
                classListeners[type] = classHandlersList;
            }
            return classHandlersList;
        }

        /// <summary>
        /// Returns the own handlers of the type or of its nearest base type that has any, or null.
        /// Cached inherited entries are skipped, so the result does not depend on relinking order.
        /// </summary>
        private static RoutedEventHandlerInfoList FindOwnHandlers(DependencyObjectType type, RoutedEvent routedEvent)
        {
            for (; type != null; type = type.BaseType)
            {
                List<ClassHandlers> classHandlersList = (List<ClassHandlers>)classListeners[type];
                int index = IndexOf(classHandlersList, routedEvent);
                if (index >= 0 && classHandlersList[index].HasSelfHandlers)
                {
                    return classHandlersList[index].Handlers;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the index of the event's entry in the list, or -1 when the list is null or has none.
        /// </summary>
        private static int IndexOf(List<ClassHandlers> classHandlersList, RoutedEvent routedEvent)
        {
            if (classHandlersList != null)
            {
                for (int i = 0; i < classHandlersList.Count; i++)
                {
                    if (classHandlersList[i].RoutedEvent == routedEvent)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }
    }
}
