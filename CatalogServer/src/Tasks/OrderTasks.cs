using Catalog.App.Component;
using Catalog.Service;
using Catalog.Service.Component;
using Feather.Core;

namespace CatalogServer.Tasks
{
    /// <summary>qe_recv_order_req: a non-AOS order part becomes an order (OrderProcTaskService).</summary>
    [Task("SVC")]
    public sealed class OrderTask : QueueTask
    {
        IOrderProcTaskService __service;

        public OrderTask(string name, ServerContext context) : base(name, context) { }

        protected override void Open(ServerContext context)
        {
            __service = OrderProcTaskService.New(Connection)
                .Use(DataReceptionTaskService.New(Connection, context.Selector(), context)).Use(context.Codes());
            // The as cast gives null instead of throwing when the service is not an IAcceptLogger,
            // and that null is then what gets registered.
            context.Register(__service as IAcceptLogger);
        }

        /// <summary>
        /// The (object) cast boxes idx so the call binds to the Update(object) overload. StockTask
        /// passes the int as it is. Handle reports only the result's Valid flag.
        /// </summary>
        protected override bool Handle(ServerContext context, int idx) { return __service.Update((object)idx).Valid; }
    }

    /// <summary>
    /// qe_recv_update_req: an update request is stored and registered with the scheduler
    /// (UpdateReqProcTaskService).
    /// </summary>
    [Task("SVC")]
    public sealed class UpdateRequestTask : QueueTask
    {
        IUpdateReqProcTaskService __service;

        public UpdateRequestTask(string name, ServerContext context) : base(name, context) { }

        protected override void Open(ServerContext context)
        {
            // SchedulerService gets its own Codes before it is attached, and the outer service is
            // given Codes as well.
            __service = UpdateReqProcTaskService.New(Connection)
                .Use(DataReceptionTaskService.New(Connection, context.Selector(), context))
                .Use(SchedulerService.New(Connection).Use(context.Codes())).Use(context.Codes());
            context.Register(__service as IAcceptLogger);
        }

        protected override bool Handle(ServerContext context, int idx) { return __service.Update((object)idx).Valid; }
    }

    /// <summary>qe_recv_stock_req: a stock report is stored (StockProcTaskService).</summary>
    [Task("SVC")]
    public sealed class StockTask : QueueTask
    {
        StockProcTaskService __service;

        public StockTask(string name, ServerContext context) : base(name, context) { }

        protected override void Open(ServerContext context)
        {
            __service = StockProcTaskService.New(Connection);
            context.Register(__service);
        }

        /// <summary>
        /// Here idx goes in unboxed, unlike the two tasks above.
        /// </summary>
        protected override bool Handle(ServerContext context, int idx) { return __service.Update(idx).Valid; }
    }
}
