// Stand-in for Prism's Prism.Events.PubSubEvent<TPayload> (Prism is not served by the package registry).
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    /// <summary>
    /// Delivers each published payload to every current subscriber
    /// </summary>
    public class PubSubEvent<TPayload>
    {
        private readonly List<Action<TPayload>> subscribers = new List<Action<TPayload>>();

        public void Subscribe(Action<TPayload> action)
        {
            lock (subscribers)
            {
                subscribers.Add(action);
            }
        }

        public void Unsubscribe(Action<TPayload> action)
        {
            lock (subscribers)
            {
                subscribers.Remove(action);
            }
        }

        public void Publish(TPayload payload)
        {
            Action<TPayload>[] current;
            lock (subscribers)
            {
                current = subscribers.ToArray();
            }
            foreach (Action<TPayload> action in current)
            {
                action(payload);
            }
        }
    }
}
