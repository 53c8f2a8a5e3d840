using System;
using System.Data;
using Feather.Core;

namespace CatalogServer.Tasks
{
    /// <summary>
    /// A task on its own connection to the "default" database (opened in OnStart, closed in
    /// OnStopped); a failure is written to the server log.
    /// </summary>
    public abstract class DbTask : AbstractTask
    {
        protected DbTask(string name, ServerContext context) : base(name, context) { }

        protected IDbConnection Connection { get; private set; }

        /// <summary>Builds the services the task hands its work to.</summary>
        protected abstract void Open(ServerContext context);

        protected override void OnStart(ServerContext context)
        {
            try
            {
                Connection = context.NewSqlConnection("default");
                Connection.Open();
                Open(context);
            }
            catch (Exception e)
            {
                OnException(context, e);
                throw;
            }
        }

        protected override void OnStopped(ServerContext context)
        {
            if (null != Connection) Connection.Dispose();
        }

        protected override void OnException(ServerContext context, Exception e)
        {
            context.Exception(string.Format("[{0}] {1}", Name, e));
        }
    }

    /// <summary>
    /// A task that takes the 4-byte row indexes (BitConverter, as the senders write them) off the
    /// input queues of its queue group (named as the task) and hands each one on.
    /// </summary>
    public abstract class QueueTask : DbTask
    {
        TaskBus<byte[]> __bus;

        protected QueueTask(string name, ServerContext context) : base(name, context) { }

        protected abstract bool Handle(ServerContext context, int idx);

        protected override void OnStart(ServerContext context)
        {
            __bus = TaskContext.NewSource<byte[]>().Bus(Name);
            base.OnStart(context);
        }

        protected override void OnExecute(ServerContext context)
        {
            foreach (var payload in __bus.Receive())
            {
                var idx = BitConverter.ToInt32(payload, 0);
                context.Trace(string.Format("[{0}] #{1} {2}.", Name, idx, Handle(context, idx) ? "done" : "failed"));
            }
        }
    }
}
