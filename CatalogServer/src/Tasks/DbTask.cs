using System;
using System.Data;
using Catalog.Service.Component;
using Feather.Core;

namespace CatalogServer.Tasks
{
    /// <summary>
    /// A task on its own connection to the "default" database (opened in OnStart, closed in
    /// OnStopped); a failure is written to the server log. Its status (TaskStatusService) is
    /// recorded as started when it starts, running once its services are built and stopped when
    /// it stops, with the type its Task attribute gives: SVC for a service or downloader, SCH for a
    /// scheduling task, as TaskStatus names them.
    /// </summary>
    public abstract class DbTask : AbstractTask
    {
        TaskStatusService __status;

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
                __status = TaskStatusService.New(this, Connection);
                context.Register(__status);
                __status.Start();
                Open(context);
                __status.Running();
            }
            catch (Exception e)
            {
                OnException(context, e);
                throw;
            }
        }

        protected override void OnStopped(ServerContext context)
        {
            if (null != __status)
            {
                __status.Stop();
                __status.Dispose();
            }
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
