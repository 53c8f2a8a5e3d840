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
    /// validates its ship, and hands a valid one to DataDistTaskService, which splits it and puts
    /// the row indexes on the qe_recv_* queues (the outputs of this task's queue group).
    /// </summary>
    public sealed class ReceptionTask : DbTask
    {
        DataReceptionTaskService __reception;
        IDataDistTaskService __distribution;
        string __folder;

        public ReceptionTask(string name, ServerContext context) : base(name, context) { }

        protected override void Open(ServerContext context)
        {
            __folder = context.RepositorySet().Input.GetPath(string.Empty);
            __reception = DataReceptionTaskService.New(Connection, context.Selector(), context);
            __distribution = DataDistTaskService.New(Connection).Use(context.Codes()).Use(context.RepositorySet())
                .Use(TaskContext.NewSource<byte[]>().Bus(Name));
        }

        protected override void OnExecute(ServerContext context)
        {
            foreach (var file in Directory.GetFiles(__folder))
            {
                var target = Path.Combine(__folder, DateTime.Now.ToString("yyyyMMdd"));
                Directory.CreateDirectory(target);
                target = Path.Combine(target, Path.GetFileName(file));
                File.Move(file, target);

                var idx = __reception.Accept(string.Empty, target);
                var order = XmlSerializerUtil<VslOrder>.New().FromXml(File.ReadAllText(target));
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
}
