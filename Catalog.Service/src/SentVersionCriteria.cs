/*
 * Matches sent-version rows whose CustCode equals any of the supplied identifiers: IMO, customer
 * code or the TORVELIN entry. Blank identifiers are dropped in the constructor, and if none remain
 * the query matches nothing.
 */
using Galtalix.Data.Columns.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Catalog.Service
{
    [Serializable]
    public sealed class SentVersionCriteria : Feather.Core.Criteria
    {
        #region 생성자

        public SentVersionCriteria(string imo, string custcd, string torvelin = "TORVELIN")
        {
            // Null, empty and whitespace values are removed before storing. For example, imo "",
            // custcd "C1" and the default third value give ["C1", "TORVELIN"].
            Storage.SetWhenNull("A01", new[] { imo, custcd, torvelin }.Where(v => !string.IsNullOrWhiteSpace(v)).ToArray());
        }

        #endregion Public Constructors

        #region 메소드

        protected override Galtalix.Data.Builder.SqlQueryBuilder Assign(Galtalix.Data.Builder.SqlQueryBuilder builder)
        {
            if (HasValues)
            {
                builder.Where.AddClause(qr => qr.In(b => b.Column<Catalog.Domain.Scheduler.SentVersion>(c => c.CustCode), Values.ToArray()));
            }
            else builder.Where.AddClause(qr => qr.Equals(builder.Text("1"), builder.Text("2")));

            return builder;
        }

        #endregion 메소드

        #region 속성

        private IEnumerable<string> Values
        {
            // Falls back to an empty array, so HasValues is false rather than failing when the key
            // is absent.
            get { return Storage.Get("A01", new string[0]); }
        }

        private bool HasValues
        {
            get { return 0 < Values.Count(); }
        }

        #endregion 속성
    }
}
