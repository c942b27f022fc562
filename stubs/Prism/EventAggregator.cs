// Stand-in for Prism's Prism.Events.EventAggregator (Prism is not served by the package registry).
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, object> events = new Dictionary<Type, object>();

        /// <summary>
        /// Accepts any type with a parameterless constructor, unlike Prism, which also requires an
        /// EventBase subclass.
        /// </summary>
        public TEventType GetEvent<TEventType>() where TEventType : new()
        {
            lock (events)
            {
                object found;
                if (!events.TryGetValue(typeof(TEventType), out found))
                {
                    found = new TEventType();
                    events.Add(typeof(TEventType), found);
                }
                return (TEventType)found;
            }
        }
    }
}
