/*
 * Bulk-loads inventory rows from a transferred text stream into a SQL Server table whose create
 * and drop SQL come from embedded templates. The static constructor reads both templates once;
 * Create and Drop fill in the table names from the schema given to New and run them on the shared
 * connection. Update reads the input stream line by line, splits each line on "||" into an
 * InventoryObject, and streams those objects through an ObjectDataReader into SqlBulkCopy. Each
 * InventoryObject computes a Hash column from four of its fields as it is built.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using System.Data;
using System.Data.SqlClient;

using Catalog.Code;

using Galtalix.Data;
using Galtalix.Data.Builder;
using Galtalix.Data.Core;
using Galtalix.Data.Definitions;
using Galtalix.Data.Definitions.Helper;

using Feather.Core;
using Feather.Core.Net;

namespace Catalog.Service.Component
{
    /// <summary>
    /// 재고정보를 일괄 갱신합니다.
    /// </summary>
    public sealed class InventoryBatchUpdate
        : IInventoryBatchUpdate
        , Feather.Core.IAcceptLogger
    {
            /// <summary>
            /// SQL Text template 리소스를 제공합니다.
            /// </summary>
            public static class TemplateKey
            {
                /// <summary>
                /// Manifest resource names of the embedded SQL templates. The static constructor
                /// reads both, so a name that matches no resource makes GetManifestResourceStream
                /// return null and type initialization fail.
                /// </summary>
                public static readonly string CreateSql = "Catalog.Service.Component.Template.Sql.new_inv_template.sql";
                public static readonly string DropSql = "Catalog.Service.Component.Template.Sql.drop_table.sql";
            }
            
            
            #region static members...

                
            /// <summary>
            /// 매개변수 없을 경우 전달해야할 빈 <see cref="Parameter"/> 컬렉션입니다.
            /// </summary>
            static readonly List<Parameter> __empty = new List<Parameter>(0);

            /// <summary>
            /// Source name passed to every ValidationResult this class returns, through the Name
            /// property.
            /// </summary>
            static readonly string KEY_NM = "@service/batch/inventory";
            static readonly string __sql1;
            static readonly string __sql2;

            /// <summary>
            /// Runs once before first use of the type, so later Create and Drop calls only do
            /// string replacement on cached template text.
            /// </summary>
            static InventoryBatchUpdate()
            {
                Assembly asm = Assembly.GetAssembly(typeof(InventoryBatchUpdate));
                __sql1 = GetSqlTemplateText(asm.GetManifestResourceStream(TemplateKey.CreateSql));
                __sql2 = GetSqlTemplateText(asm.GetManifestResourceStream(TemplateKey.DropSql));
            }

            /// <summary>
            /// Disposing the reader also disposes the resource stream, so each template stream is
            /// closed after reading.
            /// </summary>
            static string GetSqlTemplateText(Stream input)
            {
                using (StreamReader rd = new StreamReader(input))
                {
                    return rd.ReadToEnd();
                }
            }

            #endregion


            ILogger __logger;

            /// <summary>
            /// Supplies the destination table name for bulk copy and the placeholder values for
            /// both templates.
            /// </summary>
            private Galtalix.Data.Definitions.TableSchema __schema;

            private System.Data.IDbConnection __sqlconn;

            #region IAcceptLogger members...

            void Feather.Core.IAcceptLogger.Accept(ILogger logger)
            {
                this.__logger = logger;
            }

            #endregion

            #region Constructors...

                /// <summary>
                /// 인스턴스를 생성합니다.
                /// </summary>
                /// <param name="schema">schema</param>
                /// <param name="sqlconn">sqlconn</param>
                /// <returns>IInventoryBatchUpdate</returns>
                public static IInventoryBatchUpdate New(Galtalix.Data.Definitions.TableSchema schema, System.Data.IDbConnection sqlconn)
                {
                    // Stores the schema and connection without checking or opening anything;
                    // Update opens the connection when it needs to.
                    return new InventoryBatchUpdate(schema, sqlconn);
                }

                private InventoryBatchUpdate(Galtalix.Data.Definitions.TableSchema schema, System.Data.IDbConnection sqlconn)
                {
                    this.__schema = schema;
                    this.__sqlconn = sqlconn;
                }

                #endregion

            #region IDisposable Members...

            /// <inheritdoc />
            public void Dispose()
            {
            }

            #endregion
            
            #region IInventoryBatchUpdate members
                
                /// <inheritdoc />
                public ValidationResult Create()
                {
                    // Any exception from running the SQL is turned into a Failure result that
                    // carries the full table name, and the exception itself is not kept.
                    SqlQuery query = this._SqlQuery(this.SqlText(__sql1, this.__schema));
                    try
                    {
                        query.NonQuery(this.__sqlconn);
                        return ValidationResult.Success(this.Name);
                    }
                    catch (Exception)
                    {
                        return ValidationResult.Failure(this.Name).Append(string.Format("Fail to create table {0}", DefinitionHelper.FullTableName(this.__schema)));
                    }
                }

                /// <inheritdoc />
                public ValidationResult Drop()
                {
                    SqlQuery query = this._SqlQuery(this.SqlText(__sql2, this.__schema));
                    try
                    {
                        query.NonQuery(this.__sqlconn);
                        return ValidationResult.Success(this.Name);
                    }
                    catch (Exception)
                    {
                        return ValidationResult.Failure(this.Name).Append(string.Format("Fail to drop table {0}", DefinitionHelper.FullTableName(this.__schema)));
                    }
                }
            
                /// <inheritdoc />
                public ValidationResult Update(INetworkTransferSource input)
                {
                    // An invalid source is returned as is, before any stream is opened or any row
                    // is written.
                    ValidationResult valid = input.Validate();
                    if(!valid.Valid)
                    {
                        return valid;
                    }
                    // The stream is declared before the bulk copy and outlives WriteToServer,
                    // because GetValue reads lines lazily while rows are being copied.
                    using (Stream stream = input.GetStream())
                    using (SqlBulkCopy blkcopy = new SqlBulkCopy(this.__sqlconn as SqlConnection))
                    {
                        // SqlBulkCopy needs an open connection; an already open one is reused, and
                        // Dispose does not close it later.
                        if(ConnectionState.Open != this.__sqlconn.State) { this.__sqlconn.Open(); }
                        // Nothing is parsed yet: the iterator yields one InventoryObject per line
                        // only when the data reader asks for the next row.
                        IEnumerable<InventoryObject> obj = this.GetValue(stream);
                        using (IEnumerator<InventoryObject> en = obj.GetEnumerator())
                        using (ObjectDataReader<InventoryObject> rd = new ObjectDataReader<InventoryObject>(en))
                        {
                            // Rows are sent in batches of 8192, and SqlRowsCopied fires after
                            // every 8192 rows with a handler that does nothing. Exceptions during
                            // copying are not caught here and reach the caller.
                            blkcopy.DestinationTableName = DefinitionHelper.FullTableName(this.__schema);
                            blkcopy.BatchSize = 8192;
                            blkcopy.NotifyAfter = 8192;
                            blkcopy.SqlRowsCopied += (s, e) => { };
                            blkcopy.WriteToServer(rd);
                        }
                        return ValidationResult.Success(this.Name);
                    }
                }

                /// <inheritdoc />
                public ValidationResult Update(object input)
                {
                    // An object that is not an INetworkTransferSource becomes null here before the
                    // typed overload calls Validate on it.
                    return this.Update(input as INetworkTransferSource);
                }

                #endregion

            /// <summary>
            /// Opens the stream as UTF-8, letting a byte order mark pick the actual encoding, with
            /// a 1024-byte buffer. The reader, and with it the stream, is disposed once enumeration
            /// ends.
            /// </summary>
            IEnumerable<InventoryObject> GetValue(Stream input)
            {
                using (StreamReader rd = new StreamReader(input, Encoding.UTF8, true, 1024))
                {
                    string ln = null;
                    while (null != (ln = rd.ReadLine()))
                    {
                        // StringSplitOptions.None keeps empty fields, so "A||||C" gives three
                        // fields, "A", "" and "C", and column positions stay aligned.
                        yield return new InventoryObject(ln.Split(new[] { "||" }, StringSplitOptions.None));
                    }
                }
            }

            /// <summary>
            /// 템플릿의 치환자를 테이블 정보로 바꿉니다.
            /// </summary>
            /// <param name="template">템플릿</param>
            /// <param name="schema">스키마</param>
            /// <returns>SQL 명령</returns>
            string SqlText(string template, TableSchema schema)
            {
                // Replaces every occurrence of each placeholder: the schema-qualified name, the
                // bare table name from schema.Source, and the schema name.
                return new StringBuilder(template)
                    .Replace("${full_table_name}", DefinitionHelper.FullTableName(schema))
                    .Replace("${table_name}", schema.Source)
                    .Replace("${schema}", schema.Schema)
                    .ToString();
            }

            /// <summary>
            /// create query object.
            /// </summary>
            /// <param name="sqlText">sqlText</param>
            /// <returns>SqlQuery</returns>
            SqlQuery _SqlQuery(string sqlText)
            {
                // The templates take no parameters, so one shared empty list serves every query.
                return SqlQuery.New(sqlText, __empty);
            }

            string Name { get { return KEY_NM;  } }
    }

    /// <summary>
    /// 물품재고(inventory) 매핑 클래스입니다.
    /// BA026T
    /// </summary>
    [TableMapper("BA026T", MapTo=typeof(InventoryObject))]
    [Serializable]
    public sealed class InventoryObject
    {
        /// <summary>
        /// CUST_CD, SHIP_CD and ITEM_CD are all marked as key columns, so one row stands for one
        /// customer, ship code and item.
        /// </summary>
        [ColumnDefinition("CUST_CD", PrimaryKey=true)]
        public string CustCode
        {
            get { return this.__custcd; }
            set { this.__custcd = value; }
        }

        [ColumnDefinition("CUST_NM")]
        public string CustName
        {
            get { return this.__custnm; }
            set { this.__custnm = value; }
        }

        [ColumnDefinition("SHIP_CD", PrimaryKey = true)]
        public string ShipCode
        {
            get { return this.__shipcd; }
            set { this.__shipcd = value; }
        }

        [ColumnDefinition("SHIP_NM")]
        public string ShipName
        {
            get { return this.__shipnm; }
            set { this.__shipnm = value; }
        }

        [ColumnDefinition("ITEM_CD", PrimaryKey = true)]
        public string ItemCode
        {
            get { return this.__itemcd; }
            set { this.__itemcd = value; }
        }

        [ColumnDefinition("ITEM_NM")]
        public string ItemName
        {
            get { return this.__itemnm; }
            set { this.__itemnm = value; }
        }

        [ColumnDefinition("EDITION")]
        public string Edition
        {
            get { return this.__edition; }
            set { this.__edition = value; }
        }

        [ColumnDefinition("AUTO_GB")]
        public string AutoGB
        {
            get { return this.__autogb; }
            set { this.__autogb = value; }
        }

        /// <summary>
        /// Derived value set by Update and not read from the input line.
        /// </summary>
        [ColumnDefinition("HASH")]
        public int Hash
        {
            get { return this.__hash; }
            set { this.__hash = value; }
        }

        public InventoryObject(string[] args)
        {
            this.Update(args);
        }

        /// <summary>
        /// Fields are taken by position, 0 to 7. A line with fewer than eight fields makes GetValue
        /// throw, and fields after the eighth are ignored. Hash is recomputed at the end, so it
        /// always matches the current field values.
        /// </summary>
        public InventoryObject Update(string[] args)
        {
            this.__custcd       = args.GetValue(0) as string;
            this.__custnm       = args.GetValue(1) as string;
            this.__shipcd       = args.GetValue(2) as string;
            this.__shipnm       = args.GetValue(3) as string;
            this.__itemcd       = args.GetValue(4) as string;
            this.__itemnm       = args.GetValue(5) as string;
            this.__edition      = args.GetValue(6) as string;
            this.__autogb       = args.GetValue(7) as string;
            this.__hash         = this.CalculateHash();
            return this;
        }

        private int CalculateHash()
        {
            // Combines per-field hashes of CustName, ShipCode, ItemName and Edition with XOR. The
            // key fields CUST_CD and ITEM_CD and the fields SHIP_NM and AUTO_GB do not affect it.
            return CalculateHash(this.__custnm, false)
                ^ CalculateHash(this.__shipcd, false)
                ^ CalculateHash(this.__itemnm, false)
                ^ CalculateHash(this.__edition, false)
                ;
        }

        /// <summary>
        /// Polynomial sum of character codes with powers of 37, wrapping in unchecked ulong
        /// arithmetic. For "ab" the result is 97*1 + 98*37 = 3723, and an empty string gives 0.
        /// When lowTolerance is true, only every other character counts, but every call here passes
        /// false.
        /// </summary>
        private static int CalculateHash(string read, bool lowTolerance)
        {
            ulong hashedValue = 0;
            int index = 0;
            ulong multiplier = 1u;
            while(index < read.Length)
            {
                hashedValue += read[index] * multiplier;
                multiplier *= 37u;
                if (lowTolerance) index += 2; else index++ ;
            }
            // The remainder lies from 0 to int.MaxValue - 1, so the cast never goes negative, and
            // XOR of such values stays non-negative too.
            return (int)(hashedValue % int.MaxValue);
        }

        private string __custcd;
        private string __custnm;
        private string __shipcd;
        private string __shipnm;
        private string __itemcd;
        private string __itemnm;
        private string __edition;
        private string __autogb;
        private int    __hash;
    }
}
