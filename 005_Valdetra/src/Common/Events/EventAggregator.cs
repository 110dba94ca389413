/*
 * The in-process event aggregator behind IEventPublisher and IEventSubscriptionManager. A
 * listener is any object; SendMessage hands a message to every listener that implements
 * IListener for the message type (or, by contravariance, for a base type of it). Listeners are
 * held weakly unless holdStrongReference is true, so a forgotten listener can still be collected;
 * a strongly held one stays until RemoveListener. The marshal delegate, when given, receives each
 * delivery as an action to run, for example on another thread; without it delivery runs at once
 * on the sender's thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valdetra.Common.Events
{
    public class EventAggregator : IEventPublisher, IEventSubscriptionManager
    {
        private readonly List<ListenerReference> listeners = new List<ListenerReference>();
        private readonly object lockObject = new object();

        public void SendMessage<TMessage>(TMessage message, Action<Action> marshal = null)
        {
            if (marshal == null)
            {
                marshal = action => action();
            }

            foreach (IListener<TMessage> listener in GetListeners().OfType<IListener<TMessage>>())
            {
                marshal(() => listener.Handle(message));
            }
        }

        public void SendMessage<TMessage>(Action<Action> marshal = null) where TMessage : new()
        {
            SendMessage(new TMessage(), marshal);
        }

        public IEventSubscriptionManager AddListener(object listener, bool? holdStrongReference = null)
        {
            lock (lockObject)
            {
                if (!listeners.Any(l => ReferenceEquals(l.Target, listener)))
                {
                    listeners.Add(new ListenerReference(listener, holdStrongReference ?? false));
                }
            }
            return this;
        }

        public IEventSubscriptionManager AddListener<T>(IListener<T> listener, bool? holdStrongReference = null)
        {
            return AddListener((object)listener, holdStrongReference);
        }

        public IEventSubscriptionManager RemoveListener(object listener)
        {
            lock (lockObject)
            {
                listeners.RemoveAll(l => l.Target == null || ReferenceEquals(l.Target, listener));
            }
            return this;
        }

        /// <summary>
        /// The live listeners at this moment; collected ones are dropped on the way.
        /// </summary>
        private List<object> GetListeners()
        {
            lock (lockObject)
            {
                listeners.RemoveAll(l => l.Target == null);
                return listeners.Select(l => l.Target).Where(t => t != null).ToList();
            }
        }

        private class ListenerReference
        {
            private readonly object strongReference;
            private readonly WeakReference weakReference;

            public ListenerReference(object listener, bool holdStrongReference)
            {
                if (holdStrongReference)
                {
                    strongReference = listener;
                }
                else
                {
                    weakReference = new WeakReference(listener);
                }
            }

            public object Target => strongReference ?? weakReference.Target;
        }
    }
}
