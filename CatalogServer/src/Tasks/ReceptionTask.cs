using System;
using System.IO;
using Catalog.App.Component;
using Catalog.Order;
using Catalog.Service;
using Catalog.Service.Component;
using Feather.Core;
using Galtalix.Common.Utils;

namespace CatalogServer.Tasks
{
    /// <summary>
    /// Takes each order file (VslOrder XML) dropped into the reception folder (repository
    /// "data_recv"): moves it into a dated folder there, records it (DataReceptionTaskService),
    /// validates its ship (a file that is no order is marked invalid), and hands a valid one to DataDistTaskService, which splits it and puts
    /// the row indexes on the qe_recv_* queues (the outputs of this task's queue group). A row sent
    /// to qe_validate is validated again from its file the same way.
    /// </summary>
    [Task("SVC")]
    public sealed class ReceptionTask : DbTask
    {
        DataReceptionTaskService __reception;
        IDataDistTaskService __distribution;
        string __folder;
        TaskBus<byte[]> __bus;

        public ReceptionTask(string name, ServerContext context) : base(name, context) { }

        protected override void Open(ServerContext context)
        {
            __folder = context.RepositorySet().Input.GetPath(string.Empty);
            __reception = DataReceptionTaskService.New(Connection, context.Selector(), context);
            __bus = TaskContext.NewSource<byte[]>().Bus(Name);
            __distribution = DataDistTaskService.New(Connection).Use(context.Codes()).Use(context.RepositorySet()).Use(__bus);
        }

        protected override void OnExecute(ServerContext context)
        {
            // qe_validate (CatalogCommandRequestor.DistributingRequest): a received order validated again, distributed when valid.
            foreach (var payload in __bus.Receive(n => "qe_validate" == n))
            {
                var idx = BitConverter.ToInt32(payload, 0);
                var data = __reception.Select(idx);
                if (null != data) Validate(context, idx, data.Path);
            }
            foreach (var file in Directory.GetFiles(__folder))
            {
                var target = Path.Combine(__folder, DateTime.Now.ToString("yyyyMMdd"));
                Directory.CreateDirectory(target);
                target = Path.Combine(target, Path.GetFileName(file));
                File.Move(file, target);

                Validate(context, __reception.Accept(string.Empty, target), target);
            }
        }

        void Validate(ServerContext context, int idx, string file)
        {
            VslOrder order;
            try
            {
                order = XmlSerializerUtil<VslOrder>.New().FromXml(File.ReadAllText(file));
            }
            catch (Exception e)
            {
                __reception.InvalidData(idx);
                context.Trace(string.Format("[{0}] {1} (#{2}) is no order: {3}", Name, file, idx, e.Message));
                return;
            }
            var valid = null != order.Registration ? __reception.ValidData(idx, order.Registration) : __reception.ValidData(idx, order.Profile.IMO);
            var data = __reception.Select(idx);
            if (valid && "001" == data.ProcStatus)
            {
                var result = __distribution.Update(data);
                context.Trace(string.Format("[{0}] {1} (#{2}) distributed: {3}.", Name, file, idx, result.Valid));
            }
            else
            {
                context.Trace(string.Format("[{0}] {1} (#{2}) refused, status {3}.", Name, file, idx, data == null ? null : data.ProcStatus));
            }
        }
    }
}
