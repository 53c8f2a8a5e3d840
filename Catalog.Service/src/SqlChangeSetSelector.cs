/*
 * Turns the rows of a SQL query into change-set objects of type TElement, with subclasses
 * supplying the table lookup, a row prefilter and the row conversion. GetChangeSet first rewrites
 * the query text, replacing placeholder tokens with full table names taken from Selector and from
 * each set's Map. It then runs the rewritten query with the original parameters into a table named
 * RST. Each row that Prefilter returns is passed to CreateChangeSet, and the results come back as
 * a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Net.Mail;
using Data = Galtalix.Data;
using XData = Galtalix.Data.Builder;
using Definitions = Galtalix.Data.Definitions;
using DataHelper = Galtalix.Data.Definitions.Helper;
using Galtalix.Data;
using Galtalix.Data.Builder;

namespace Catalog.Service
{
    using Core = Feather.Core;
    /// <summary>
    /// Provides simple routine to retrieve IChangeSet objects from the provided tables.
    /// </summary>
    /// <typeparam name="TElement"></typeparam>
    public abstract class SqlChangeSetSelector<TElement> : IChangeSet<TElement>
        where TElement : class
    {
        /// <summary>
        /// Holds the template query, which is never modified; each GetChangeSet call builds a new
        /// query from the rewritten text.
        /// </summary>
        readonly XData.SqlQuery __sql;
        readonly IDbConnection __sqlconn;
        readonly Core.ILogger __logger;

        /// <summary>
        /// DataRow 단위의 행을 TElement 개체로 변환하는 과정을 구현하는 함수
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        protected abstract TElement CreateChangeSet(DataRow r);

        /// <summary>
        /// 데이터베이스에서 출력된 DataTable에 대한 2차 필터
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        protected abstract DataTable Prefilter(DataTable table);

        /// <summary>
        /// 데이터베이스에서 조회할 대상에 대한 정보를 가져옴
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        protected abstract Definitions.TableSchema Selector(MapTableSet table);

        /// <summary>
        /// Tokens that ChangeSqlText replaces in the command text; the tokens for a null previous
        /// or next set stay in the text as written.
        /// </summary>
        protected internal static class PlaceHolder
        {
            public static readonly string Previous = "${previous_table_name}";
            public static readonly string PreviousMaster = "${previous_master_table_name}";
            public static readonly string Next = "${next_table_name}";
            public static readonly string NextMaster = "${next_master_table_name}";
        }

        protected internal static class Property
        {
            public const string Previous = "CD_PRV";
            public const string Next = "CD_NXT";
        }

        protected SqlChangeSetSelector(XData.SqlQuery sql, IDbConnection sqlconn, Core.ILogger logger = null)
        {
            this.__sql = sql;
            this.__sqlconn = sqlconn;
            this.__logger = logger;
        }

        string ChangeSqlText(XData.SqlQuery sql, MapTableSet previous, MapTableSet next)
        {
            StringBuilder builder = new StringBuilder(sql.CommandText);
            if(previous != null) {
                // StringBuilder.Replace swaps every occurrence, so a template may name the same
                // table more than once; for example, ${previous_table_name} used twice gets the
                // full name of Selector(previous) in both places.
                builder.Replace(PlaceHolder.Previous, DataHelper.DefinitionHelper.FullTableName(Selector(previous)))
                        .Replace(PlaceHolder.PreviousMaster, DataHelper.DefinitionHelper.FullTableName(previous.Map));
            }

            if(next != null) {
                builder.Replace(PlaceHolder.Next, DataHelper.DefinitionHelper.FullTableName(Selector(next)))
                        .Replace(PlaceHolder.NextMaster, DataHelper.DefinitionHelper.FullTableName(next.Map));
            }

            return builder.ToString();
        }

        public IEnumerable<TElement> GetChangeSet(MapTableSet previous, MapTableSet next)
        {
            List<TElement> output = new List<TElement>();

            // QUERY
            using(var table = XData.SqlQuery.New(ChangeSqlText(this.__sql, previous, next), this.__sql.Parameters).ToTable(this.__sqlconn, "RST")) {
                // Rows that Prefilter drops never reach CreateChangeSet, and the output list is
                // filled before the using block disposes the table.
                foreach(DataRow loop in Prefilter(table).Rows) {
                    output.Add(CreateChangeSet(loop));
                }
                return output;
            }
        }

        /// <summary>
        /// Can be null, because the constructor's logger parameter defaults to null, so subclasses
        /// must check it before logging.
        /// </summary>
        protected internal Core.ILogger Logger {
            get {
                return this.__logger;
            }
        }
    }
}
