/*
 * Groups the version differences found for one IMO with its DeploySetUp record. ToString reports
 * the IMO and the item count, e.g. "IMO=X | Items=2".
 */
namespace Catalog.Service
{
    using Catalog.Domain.Scheduler;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public sealed class VersionDiffResult
    {
        private static readonly ICollection<VersionDiff> __empty = new List<VersionDiff>(0);

        private readonly string __imo;
        private readonly ICollection<VersionDiff> __collection;
        private readonly DeploySetUp __setup;

        public VersionDiffResult(string imo, DeploySetUp setup, ICollection<VersionDiff> collection)
        {
            __imo = imo;
            __setup = setup;
            // A null collection is replaced by one shared empty list, so ToString, HasItems and
            // Items never meet null.
            __collection = collection ?? __empty;
        }

        public override string ToString()
        {
            return string.Format("IMO={0} | Items={1}", __imo, __collection.Count);
        }

        public string IMO { get { return __imo; } }

        public DeploySetUp Info { get { return __setup;} }

        public bool HasItems { get { return 0 < __collection.Count; } }

        public ICollection<VersionDiff> Items { get { return __collection; } }
    }
}
