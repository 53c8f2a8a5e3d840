/*
 * Loads and stores persistence selector definitions kept as SelectorT rows. Select groups the
 * stored rows by Type and yields one PersistenceSelector per type, holding a Selector for each
 * row. Update goes the other way, upserting one row per selector keyed by name and type. Both use
 * the repository created from the constructor's connection, which Dispose releases.
 */
#region ?? File  : PersistenceSelectorService.cs

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using Catalog.Domain.Service;
using Galtalix.Data;
using Galtalix.Data.Definitions;
using Galtalix.Data.Repository;
using Feather.Core;
using Feather.Core.Net;
using Galtalix.Data.Builder;

#endregion

namespace Catalog.Service.Component
{
    public sealed class PersistenceSelectorService : SqlUpdateService<IEnumerable<PersistenceSelector>>, IPersistenceSelector
    {
        private IDataRepository<SelectorT> __repository;

        private PersistenceSelectorService(IDbConnection sqlconn, ILogger logger = null)
            : base(sqlconn, logger)
        {
            __repository = DataRepository.Create<SelectorT>(sqlconn);
        }

        public static IPersistenceSelector New(IDbConnection sqlconn, ILogger logger = null)
        {
            return new PersistenceSelectorService(sqlconn, logger);
        }

        /// <summary>
        /// Runs as an iterator, so the query executes only when the result is first enumerated and
        /// again on each new enumeration. Groups come out in the order their Type first occurs in
        /// the query result.
        /// </summary>
        public IEnumerable<PersistenceSelector> Select(PersistenceSelectorCriteria criteria)
        {
            var groups = __repository.Find(criteria).GroupBy(selector => selector.Type, g => g);

            foreach (var group in groups)
            {
                PersistenceSelector ps = PersistenceSelector.New(group.Key, new List<Selector>());

                foreach (SelectorT selector in group)
                {
                    ps.SetSelector(Selector.New(selector.Name, selector.ConnectionString, selector.InvariantProviderName));
                }

                yield return ps;
            }

            yield break;
        }

        /// <summary>
        /// Snapshots both sequences with ToArray before writing. It inserts a row when none matches
        /// the selector's name and type, and otherwise updates the match. Repository exceptions
        /// propagate; otherwise Success is returned whatever Insert or Update report.
        /// </summary>
        protected override ValidationResult Update(IEnumerable<PersistenceSelector> input, ILogger logger = null)
        {
            foreach (var persistence in input.ToArray())
            {
                foreach (var selector in persistence.Selectors.ToArray())
                {
                    var single = Single(selector.Name, persistence.Type);

                    if (single == null)
                    {
                        __repository.Insert(SetSelectorT(new SelectorT() /* 신규 */, persistence.Type, selector));
                    }
                    else
                    {
                        __repository.Update(SetSelectorT(single, persistence.Type, selector));
                    }
                }
            }

            return ValidationResult.Success(Name);
        }

        /// <summary>
        /// Releases the repository only on an explicit dispose and ignores any error while doing
        /// so.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {                    
                    __repository.Dispose();
                }
                catch 
                {
                }

            }
        }

        /// <summary>
        /// Returns the first row matching the name and type, or null when there is none.
        /// </summary>
        private SelectorT Single(string name, string type)
        {
            return __repository.Find(new PersistenceSelectorCriteria(name, type)).FirstOrDefault();
        }


        /// <summary>
        /// Overwrites every stored field from the selector and sets UseYN to "Y" on each save; a
        /// null output becomes a new row.
        /// </summary>
        private SelectorT SetSelectorT(SelectorT output, string type, Selector selector)
        {
            output = output ?? new SelectorT() /* 신규 */;

            output.Name = selector.Name;
            output.Type = type;
            output.ConnectionString = selector.ConnectionString;
            output.InvariantProviderName = selector.InvariantProviderName;
            output.UseYN = "Y";

            return output;
        }

        /// <summary>
        /// Identifier reported in the ValidationResult that Update returns.
        /// </summary>
        protected override string Name
        {
            get { return "service/persistence_selector"; }
        }
    }
}
