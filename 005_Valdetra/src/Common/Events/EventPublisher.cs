/*
 * Declares the contracts for an in-process event aggregator. Publishers send a message of some
 * type, and every listener registered for that type gets it. The optional marshal delegate is
 * given an action to run, so delivery can be moved onto another thread. Listeners are registered
 * either as objects that implement IListener, or directly through a typed IListener. The
 * holdStrongReference flag decides whether a listener must unsubscribe itself. The
 * ServerEventUpdate and ServerEventLog types above are the sort of message these contracts carry.
 */
using System;
using System.Collections.Concurrent;

namespace Valdetra.Common.Events
{
    /// <summary>
    /// General-purpose event aggregator that can be used to wire together loosely coupled application components.
    /// A single instance should be shared across the entire application.
    /// <para> Allows [duck] typed events as well as type-safe events.</para>
    /// </summary>
    public interface IEventPublisher
    {
        /// <summary>
        /// Sends the message to all subscribed to this type.
        /// Executes immediately.
        /// </summary>
        void SendMessage<TMessage>(TMessage message, Action<Action> marshal = null);

        /// <summary>
        /// Sends the message to all subscribed to this type.
        /// Creates message instance and sends.
        /// Executes immediately.
        /// </summary>
        void SendMessage<TMessage>(Action<Action> marshal = null) where TMessage : new();
    }

    /// <summary>
    /// Subscribe to and unsubscribe from events
    /// </summary>
    public interface IEventSubscriptionManager
    {
        /// <summary>
        /// Registers listener with the aggregator.
        /// </summary>
        /// <param name="listener">
        /// A listener will be automatically detected based on whether it implements the <see cref="IListener{TMessage}"/> interface.
        /// </param>
        /// <param name="holdStrongReference">Strongly reference the listener, the listener must explicitly unsubscribe.</param>
        IEventSubscriptionManager AddListener(object listener, bool? holdStrongReference = null);

        /// <summary>
        /// Registers listener with the aggregator.
        /// </summary>
        /// <param name="listener">
        /// A listener will be automatically detected based on whether it implements the <see cref="IListener{TMessage}"/> interface.
        /// </param>
        /// <param name="holdStrongReference">Strongly reference the listener, the listener must explicitly unsubscribe.</param>
        IEventSubscriptionManager AddListener<T>(IListener<T> listener, bool? holdStrongReference = null);

        /// <summary>
        /// Removes listener from the aggregator.
        /// </summary>
        /// <param name="listener">
        /// A listener will be automatically detected based on whether it implements the <see cref="IListener{TMessage}"/> interface.
        /// </param>
        IEventSubscriptionManager RemoveListener(object listener);
    }

    /// <summary>
    /// TMessage is contravariant, so a listener for a base type such as object can stand in
    /// wherever a listener for a more derived message type is expected.
    /// </summary>
    public interface IListener<in TMessage>
    {
        void Handle(TMessage message);
    }

    /// <summary>
    /// The numbers follow the order of declaration, from Warning at 0 to None at 5. LicenseLog
    /// sends the verbosity as an int, so reordering these members would change what existing
    /// clients decode.
    /// </summary>
    public enum Verbosity
    {
        Warning,
        Info,
        Error,
        Log,
        Debug,
        None,
        Informational,
        Success
    }
}
