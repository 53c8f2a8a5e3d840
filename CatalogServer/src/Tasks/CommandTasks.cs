/*
 * Two scheduling tasks turn command payloads into scheduled sends, one for notices and one for
 * inventories. Each builds its bus and its service in Open, which DbTask.OnStart calls once the
 * "default" connection is open. The bus belongs to the queue group named as the task, and the
 * service runs on that connection. Each run drains the bus, resolves every payload with the
 * service's own resolver into a pair and schedules it under the context's default holder.
 */
using System;
using System.Linq;
using Catalog.App.Component;
using Catalog.Service.Component;
using Feather.Core;

namespace CatalogServer.Tasks
{
    /// <summary>
    /// qe_notice_cmd (CatalogCommandRequestor.NoticeScheduling): the nominated notices of a token
    /// are scheduled for sending (NoticeService.Schedule, with the payload read by its resolver).
    /// </summary>
    [Task("SCH")]
    public sealed class NoticeCommandTask : DbTask
    {
        NoticeService __service;
        TaskBus<byte[]> __bus;

        public NoticeCommandTask(string name, ServerContext context) : base(name, context) { }

        protected override void Open(ServerContext context)
        {
            __bus = TaskContext.NewSource<byte[]>().Bus(Name);
            __service = NoticeService.New(Connection, context.Codes());
            // Registered with the context, as DbTask registers its status service.
            context.Register(__service);
        }

        protected override void OnExecute(ServerContext context)
        {
            foreach (var payload in __bus.Receive())
            {
                // The service's own resolver decodes the payload, so its layout is the one that
                // service reads; Item1 is the token named in the trace below.
                var command = __service.GetResolver().Resolve(payload);
                // The holder goes second here, while InventoryCommandTask passes it third.
                var sends = __service.Schedule(command.Item1, context.DefaultHolder(), command.Item2).ToArray();
                context.Trace(string.Format("[{0}] notices {1}: {2} send(s).", Name, command.Item1, sends.Length));
            }
        }
    }

    /// <summary>
    /// qe_inv_cmd (CatalogCommandRequestor.InventoryScheduling): the nominated inventories of a
    /// token are scheduled for sending (InventoryService.Schedule).
    /// </summary>
    [Task("SCH")]
    public sealed class InventoryCommandTask : DbTask
    {
        InventoryService __service;
        TaskBus<byte[]> __bus;

        public InventoryCommandTask(string name, ServerContext context) : base(name, context) { }

        protected override void Open(ServerContext context)
        {
            __bus = TaskContext.NewSource<byte[]>().Bus(Name);
            __service = InventoryService.New(Connection, context.Codes());
            context.Register(__service);
        }

        protected override void OnExecute(ServerContext context)
        {
            foreach (var payload in __bus.Receive())
            {
                var command = __service.GetResolver().Resolve(payload);
                // Here the holder is the third argument, after both parts of the resolved command.
                var sends = __service.Schedule(command.Item1, command.Item2, context.DefaultHolder()).ToArray();
                context.Trace(string.Format("[{0}] inventories {1}: {2} send(s).", Name, command.Item1, sends.Length));
            }
        }
    }
}
