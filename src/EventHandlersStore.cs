/*
 * Keeps, for each routed event, a list of handler infos keyed by the event's GlobalIndex. Adding
 * creates the list on first use and appends to it, and removing drops one matching handler. The
 * copy constructor shares the source's dictionary, so both stores see the same entries.
 */
using System;
using System.Collections.Generic;
using System.Windows;

 
namespace Dornezo.Windows
{
    internal class EventHandlersStore
    {
        private Dictionary<int,List<RoutedEventHandlerInfo>> entries;
        public EventHandlersStore()
        { 
            this.entries = new Dictionary<int, List<RoutedEventHandlerInfo>>();
        }

        public EventHandlersStore(EventHandlersStore source)
        {
            this.entries = source.entries;
        }
        public int Count
        {
            get { return this.entries.Count; }
        }
        public List<RoutedEventHandlerInfo> this[RoutedEvent key]
        {
            get
            {
                // A key whose only handler was removed is dropped, so it yields null like one
                // that was never added.
                if( this.entries.ContainsKey(key.GlobalIndex))
                {
                    return this.entries[key.GlobalIndex];
                }

                return null;
            }
        }
 
        public void AddRoutedEventHandler(RoutedEvent routedEvent, Delegate handler, bool handledEventsToo)
        {
            EventManager.CheckParameters(routedEvent, handler);
            RoutedEventHandlerInfo rehi = new RoutedEventHandlerInfo( handler, handledEventsToo );
            List<RoutedEventHandlerInfo> list = this[routedEvent];
            // A null list means the event has no handlers (never added, or all removed); a fresh
            // list fills the slot.
            if( list == null )
            {
                this.entries[routedEvent.GlobalIndex] =
                    list = new List<RoutedEventHandlerInfo>();
            }
            list.Add(rehi);
        }
 
        public void RemoveRoutedEventHandler(RoutedEvent routedEvent, Delegate handler)
        {
            EventManager.CheckParameters(routedEvent, handler);
            List<RoutedEventHandlerInfo> list = this[routedEvent];
 
            if (list != null &&
                list.Count > 0)
            {
                //one event registered with one handler
                if (list.Count == 1)
                {
                    if(list[0].Handler == handler)
                    {
                        entries.Remove(routedEvent.GlobalIndex);
                    }
                    
                    return;
                }
 
                // Only the first matching entry is removed, so a handler that was added twice
                // needs two removals.
                for (int i = 0; i < list.Count; ++i)
                {
                    if (list[i].Handler == handler)
                    {
                        list.RemoveAt(i);
                        return;
                    }
                }
            }
        }
    }
}
