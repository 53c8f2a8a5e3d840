namespace Feather.Core {
    using Feather.Core.SetUp;
    using System;
    using System.Linq;
    using System.Reflection;

    /// <summary>Represents a invoker handler handles the Invoker object,which is informations of the object invocation .</summary>
    /// <see cref="ITaskHandler{T,V}" />
    public sealed class InvokerHandler : ITaskHandler<Invoker, Object> {
        private static readonly BindingFlags BND_DEFAULT = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod ;
        private ServerContext __context;

        /// <summary>Initializes a new instance of the <see cref="InvokerHandler"/> class.</summary>
        /// <param name="context">The context.</param>
        private InvokerHandler(ServerContext context) {
            __context = context;
        }

        /// <summary>Returns a new instace of the InvokerHandler class.</summary>
        /// <param name="context">The current context.</param>
        public static ITaskHandler<Invoker, Object> New(ServerContext context) {
            return new InvokerHandler(context);
        }

        /// <summary>Determines whether the specified invoker is supported.</summary>
        /// <param name="obj">The invoker object.</param>
        /// <returns><c>true</c> if the specified invoker is supported ; otherwise, <c>false</c>.</returns>
        public Boolean Support(Invoker obj) {
            try {
                return null != obj.GetObjectType();
            } catch {
                return false;
            }
        }

        /// <summary>Executes the object-invocation and return value.</summary>
        /// <param name="obj">Ane nvoker object.</param>
        /// <returns>An Object value.</returns>
        public Object Execute(Invoker obj) {
            // The type needs a parameterless constructor. With no method name, the new instance
            // itself is returned.
            var o = Activator.CreateInstance(obj.GetObjectType());
            if (String.IsNullOrEmpty(obj.Method)) {
                return o;
            }
            try {
                var values = GetValues(obj.Parameters);
                var method = GetMethod(o == null ? obj.GetObjectType(): o.GetType(), obj.Method, values);

                if (null == method) {
                    return null;
                }
                // The parameters are resolved a second time here, so the values passed to Invoke
                // are fresh and not the ones used for the lookup.
                return method.Invoke(o, GetValues(obj.Parameters));
            } catch (Exception ex) {
                __context.Exception(ex.ToString());
                return null;
            }
        }

        bool ITaskHandler.Support(Object obj) {
            return Support(obj as Invoker);
        }

        Object ITaskHandler.Execute(Object obj) {
            return Execute(obj as Invoker);
        }

        public void Dispose() {
        }

        private Object[] GetValues(ParameterCollection coll) {
            return coll.Select(p => {
                // The placeholder "@{svc_context}" is matched case-insensitively and replaced by
                // the server context.
                if ("@{svc_context}".Equals(p.ValueString, StringComparison.InvariantCultureIgnoreCase)) {
                    return __context;
                }
                return p.GetValue();
            }).ToArray();
        }

        /// <summary>Search Invoking method with specified name and values.</summary>
        /// <param name="type">The type of the invoked object.</param>
        /// <param name="method">The name of the invoked method.</param>
        /// <param name="values">The values used to search invoked method.</param>
        /// <returns>MethodInfo or null.</returns>
        private MethodInfo GetMethod(Type type, String method, Object[] values) {
            // Lookup is by the exact runtime types of the values, so a null value throws (Execute
            // logs it) and a subtype does not match a base-type parameter.
            var m = type.GetMethod(method, BND_DEFAULT, binder: null, types: values.Select(t => t.GetType()).ToArray(), modifiers: new ParameterModifier[0]);
            return m;
        }
    }
}
