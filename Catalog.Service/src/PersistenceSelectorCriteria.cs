/*
 * Builds the WHERE part of a selector query from an optional name and an optional type. Both
 * values live in the criteria's Storage, and Assign reads them back through the Has* properties.
 * When neither value is given, the query is forced to match nothing instead of returning every
 * selector. Otherwise only rows whose UseYN is "Y" qualify.
 */
using Galtalix.Data.Builder;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using System;

namespace Catalog.Service
{
    [Serializable]
    public sealed class PersistenceSelectorCriteria : Feather.Core.Criteria
    {
        #region 생성자

        public PersistenceSelectorCriteria(String name = null, String type = null)
        {
            // The type goes under "S1" and the name under "S2", which is the reverse of the
            // parameter order, and the getters below read the same keys. A null argument is stored
            // as an empty string, so the Has* checks see null and "" alike.
            Storage.SetWhenNull("S1", type, string.Empty)
                   .SetWhenNull("S2", name, string.Empty);
        }

        #endregion 생성자

        #region 메소드

        protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
        {
            if (None)
            {
                // Compares the literals 1 and 2, which are never equal, so an empty criteria
                // returns no rows.
                builder.Where.AddClause(q => q.Equals(builder.Text("1"), builder.Text("2")));
                return builder;
            }

            if (HasName)
            {
                builder.Where.AddClause(qr => qr.Equals(b => b.Column<Catalog.Domain.Service.SelectorT>(o => o.Name), Name));
            }

            if (HasType)
            {
                builder.Where.AddClause(qr => qr.Equals(b => b.Column<Catalog.Domain.Service.SelectorT>(o => o.Type), Type));
            }
            // This filter is added whenever a name or a type is present, on top of the optional
            // equality filters.
            builder.Where.AddClause(qr => qr.Equals(b=>b.Column<Catalog.Domain.Service.SelectorT>(o=>o.UseYN),"Y"));
            return builder;
        }

        #endregion 메소드


        #region 속성

        internal bool None { get { return !HasName && !HasType; } }

        internal String Name { get { return Storage.Get<String>("S2"); } }

        internal Boolean HasName { get { return !string.IsNullOrEmpty(Name); } }

        internal String Type { get { return Storage.Get<String>("S1"); } }

        internal Boolean HasType { get { return !string.IsNullOrEmpty(Type); } }

        #endregion 속성
    }
}
