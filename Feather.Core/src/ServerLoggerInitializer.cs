/*
 * Builds the logger set from the loaded setup. It copies the display switches into the context's
 * LoggerSource and creates each configured logger by reflection, registering it with its level. It
 * then hands the context proxy to every child that accepts one.
 */
using Feather.Core.SetUp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Feather.Core
{
    internal sealed class ServerLoggerInitializer : IServerInitializer
    {
        /// <summary>
        /// Replaces each "@{name}" string argument with the context variable of that name. If the
        /// variable is null the argument is dropped, so later arguments shift left. Other values
        /// pass through unchanged.
        /// </summary>
        IEnumerable<object> GetTemplate(object[] args, ServerContext context)
        {
            foreach (var arg in args)
            {
                var argText = arg as string;
                if (argText != null && argText.StartsWith("@{") && argText.EndsWith("}"))
                {
                    var item = context.GetVariable<object>(argText.Replace(@"@{", "").Replace(@"}", ""));
                    if (item != null)
                    {
                        yield return item;
                    }
                    continue;
                }

                yield return arg;
            }
        }

        public void Init(ServerContext context)
        {
            var setUp = context.GetVariable<ServerSetUp>();
            if (null == setUp) return;

            var coll = context.LoggerSource;

            var src = setUp.LoggerSource;
            if (null != src)
            {
                coll.ShowTime = src.ShowTime;
                coll.ShowLevel = src.ShowLevel;

                foreach (var mup in src.Loggers)
                {
                    // Skips ids already registered and entries whose type cannot be resolved. A
                    // created object that is not an ILogger becomes null, and Add ignores it.
                    if (coll.Contains(mup.Id) || null == mup.GetObjectType()) continue;

                    if (0 < mup.Constructors.Count)
                    {
                        coll.Add(Activator.CreateInstance(mup.GetObjectType(), GetTemplate(mup.GetConstructorValues(), context).ToArray()) as ILogger, mup.Level);
                        continue;
                    }

                    coll.Add(Activator.CreateInstance(mup.GetObjectType()) as ILogger, mup.Level);
                }

                // Failures while passing the proxy are swallowed, and the loggers stay registered.
                try
                {
                    ((IAcceptLogger)coll).Accept(context.__proxy);
                }
                catch
                {
                }
            }
        }
    }
}
