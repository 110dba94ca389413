/*
 * Keeps one shared instance per type in a thread-safe map. The key is the generic argument, not
 * the runtime type. After Register<IFoo>(foo), Get<IFoo>() returns foo but Get<Foo>() returns
 * null.
 */
using System;
using System.Collections.Concurrent;

namespace Valdetra.Common.Services
{
    public static class ServiceFactory
    {
        private static readonly ConcurrentDictionary<Type, object> InstanceDictionary = new ConcurrentDictionary<Type, object>();

        public static void Register<T>(T instance) where T : class
        {
            // Removes any earlier instance, so registering the same type twice replaces the first
            // one.
            Unregister<T>();

            if (!InstanceDictionary.ContainsKey(typeof(T)))
            {
                InstanceDictionary.TryAdd(typeof(T), instance);
            }
        }

        public static void Unregister<T>()
        {
            if (InstanceDictionary.ContainsKey(typeof(T)))
            {
                InstanceDictionary.TryRemove(typeof(T), out _);
            }
        }

        public static T Get<T>() where T : class
        {
            // Returns null when nothing is registered for the type.
            return InstanceDictionary.TryGetValue(typeof(T), out object instance) ? (T)instance : null;
        }
    }
}
