using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace Valdetra.Tests
{
    /// <summary>
    /// A test double for any interfaces: every call is recorded as "Method:arg|arg" and answered by
    /// the handler (method name, arguments) or with null.
    /// </summary>
    internal class TestProxy : RealProxy, IRemotingTypeInfo
    {
        private readonly Type[] interfaces;
        private readonly Func<string, object[], object> handler;
        public readonly List<string> Calls = new List<string>();

        /// <summary>
        /// The base constructor takes the first interface, so the array must not be empty; Create
        /// always puts T first.
        /// </summary>
        private TestProxy(Type[] interfaces, Func<string, object[], object> handler) : base(interfaces[0])
        {
            this.interfaces = interfaces;
            // A null handler becomes one that returns null, so Invoke needs no null check.
            this.handler = handler ?? ((name, args) => null);
        }

        public static T Create<T>(out TestProxy proxy, Func<string, object[], object> handler = null, params Type[] more)
        {
            var types = new List<Type> { typeof(T) };
            types.AddRange(more);
            proxy = new TestProxy(types.ToArray(), handler);
            return (T)proxy.GetTransparentProxy();
        }

        public string TypeName { get; set; }

        /// <summary>
        /// A cast also succeeds when the requested type is a base interface of a listed one.
        /// </summary>
        public bool CanCastTo(Type fromType, object o) => Array.Exists(interfaces, i => fromType.IsAssignableFrom(i));

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            lock (Calls)
            {
                // InArgs holds only input arguments, so calling Send(1, "a") logs "Send:1|a".
                Calls.Add(call.MethodName + ":" + string.Join("|", call.InArgs));
            }
            return new ReturnMessage(handler(call.MethodName, call.Args), null, 0, call.LogicalCallContext, call);
        }
    }
}
