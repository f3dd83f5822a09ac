/*
 * Process-wide publish/subscribe hub keyed by message name. Subscribers register callbacks under a
 * name, publishers invoke every callback for that name with one data object, and unsubscribing
 * removes the name once no callbacks remain.
 */
using System;
using System.Collections.Generic;

namespace SoldeRo.Base
{
    public class MessageBus
    {

        /// <summary>
        /// Lazy creates the single instance on first access to Instance; the private constructor
        /// prevents other instances.
        /// </summary>
        private static readonly Lazy<MessageBus> _instance = new Lazy<MessageBus>(() => new MessageBus());

        public static MessageBus Instance => _instance.Value;


        private Dictionary<string, Action<object>> _subscribers;

        private MessageBus()
        {
            _subscribers = new Dictionary<string, Action<object>>();
        }

        public void Subscribe(string message, Action<object> callback)
        {
      
            // The entry must exist before += because += reads the current value first, and a
            // missing key would throw.
            if (!_subscribers.ContainsKey(message))
            {
                _subscribers[message] = null;
            }
            // Subscribing the same callback twice makes it run twice per publish.
            _subscribers[message] += callback;
        }

        public void Unsubscribe(string message, Action<object> callback)
        {

            if (_subscribers.ContainsKey(message))
            {
                // Removes the most recently added matching callback; when none remain the delegate
                // becomes null.
                _subscribers[message] -= callback;

                if (_subscribers[message] == null)
                {
                    _subscribers.Remove(message);
                }
            }
        }

        public void Publish(string message, object data)
        {
       
            if (_subscribers.ContainsKey(message))
            {
                var action = _subscribers[message];
                // A null callback passed to Subscribe leaves a null entry, which ?. skips;
                // callbacks run in subscription order, and an exception stops later ones.
                action?.Invoke(data);
            }
        }
    }
}
