/*
 * Extension methods that forward routed-event registration, removal and raising on any
 * DependencyObject to RadRoutedEventHelper, and read or write the element's DependencyObjectType,
 * which is kept in an attached property owned by that helper.
 */
using System;
using System.Windows;

namespace Dornezo.Windows
{
    public static class DependencyObjectExtensions
    {
        public static void AddHandler(this DependencyObject element, RoutedEvent routedEvent, Delegate handler, bool handlesToo)
        {
            RadRoutedEventHelper.AddHandler(element, routedEvent, handler, handlesToo);
        }

        /// <summary>
        /// Same as the four-argument overload, with handlesToo passed as false.
        /// </summary>
        public static void AddHandler(this DependencyObject element, RoutedEvent routedEvent, Delegate handler)
        {
            RadRoutedEventHelper.AddHandler(element, routedEvent, handler, false);
        }

        public static void RemoveHandler(this DependencyObject element, RoutedEvent routedEvent, Delegate handler)
        {
            RadRoutedEventHelper.RemoveHandler(element, routedEvent, handler);
        }

        public static void RaiseEvent(this DependencyObject element, RadRoutedEventArgs e)
        {
            RadRoutedEventHelper.RaiseEvent(element, e);
        }

        internal static DependencyObjectType GetDependencyObjectType(this DependencyObject element)
        {
            // Because of the as cast, this returns null when the property holds no value or holds
            // a value of another type.
            return element.GetValue(RadRoutedEventHelper.DependencyObjectTypeProperty) as DependencyObjectType;
        }

        internal static void SetDependencyObjectType(this DependencyObject element, DependencyObjectType type)
        {
            element.SetValue(RadRoutedEventHelper.DependencyObjectTypeProperty, type);
        }
    }
}
