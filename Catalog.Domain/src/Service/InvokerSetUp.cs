/*
 * Maps rows of the SVC.TB_CFG_INVOKER table onto a change-notifying entity keyed by the two
 * integers SIN and MIN. Each property reads and writes one named column in the inherited Storage.
 * Getters supply a fallback before reading, and setters pass the value to SetValue with a lambda
 * naming the property. The columns describe an invoker by a type string, a type Guid, a customer
 * code and a name, plus optional probing path, assembly name and type name strings, followed by
 * registration audit columns.
 */
using System;
using Galtalix.Data.Definitions;
using Feather.Core.Data;

namespace Catalog.Domain.Service
{
    [Serializable, TableMapper("TB_CFG_INVOKER", Schema = "SVC", MapTo = typeof(InvokerSetUp))]
    public sealed class InvokerSetUp : NotifierObject
    {
        #region [Constructors]

        public InvokerSetUp() { }

        /// <summary>
        /// Lets code in this assembly build the entity from an existing CoreObject by passing it to
        /// the base constructor.
        /// </summary>
        internal InvokerSetUp(CoreObject obj) : base(obj) { }

        #endregion


        #region [Properties]

        public override string ToString()
        {
            // Adds nothing to the base result, so unlike CodeDetail no column values show up in
            // the text.
            return base.ToString();
        }


        /// <summary>
        /// SIN here and MIN below form a two-column primary key. Both fall back to -1 rather than 0
        /// when unset.
        /// </summary>
        [ColumnDefinition("SIN", PrimaryKey = true, Ordinal = 1)]
        public int SIN
        {
            get { return this.Storage.SetWhenNull("SIN", -1).Get<int>("SIN"); }
            set { this.SetValue<InvokerSetUp>("SIN", value, o => o.SIN); }
        }


        [ColumnDefinition("MIN", PrimaryKey = true, Ordinal = 2)]
        public int MIN
        {
            get { return this.Storage.SetWhenNull("MIN", -1).Get<int>("MIN"); }
            set { this.SetValue<InvokerSetUp>("MIN", value, o => o.MIN); }
        }

        /// <summary>
        /// MaxSize 7 is only declared on the attribute; the setter stores any string without a
        /// length check.
        /// </summary>
        [ColumnDefinition("TYPE", Ordinal = 3, Optional = false, MaxSize=7)]
        public string InvokerType
        {
            get { return this.Storage.SetWhenNull("TYPE", string.Empty).Get<string>("TYPE"); }
            set { this.SetValue<InvokerSetUp>("TYPE", value, o => o.InvokerType); }
        }


        [ColumnDefinition("TYPE_ID", Ordinal = 4, Optional = false)]
        public Guid TypeId
        {
            get { return this.Storage.SetWhenNull("TYPE_ID", Guid.Empty).Get<Guid>("TYPE_ID"); }
            set { this.SetValue<InvokerSetUp>("TYPE_ID", value, o => o.TypeId); }
        }


        /// <summary>
        /// The customer code is required and capped at 15 by its attribute, and it reads as an
        /// empty string when unset.
        /// </summary>
        [ColumnDefinition("CUST_CD", Ordinal = 5, Optional=false, MaxSize=15)]
        public string CustCode
        {
            get { return this.Storage.SetWhenNull("CUST_CD", string.Empty).Get<string>("CUST_CD"); }
            set { this.SetValue<InvokerSetUp>("CUST_CD", value, o => o.CustCode); }
        }


        [ColumnDefinition("NAME", Ordinal = 6, Optional=false, MaxSize=100)]
        public string Name
        {
            get { return this.Storage.SetWhenNull("NAME", string.Empty).Get<string>("NAME"); }
            set { this.SetValue<InvokerSetUp>("NAME", value, o => o.Name); }
        }


        [ColumnDefinition("DESCRIPTION", Ordinal = 7, Optional = true)]
        public string Description
        {
            get { return this.Storage.SetWhenNull("DESCRIPTION", string.Empty).Get<string>("DESCRIPTION"); }
            set { this.SetValue<InvokerSetUp>("DESCRIPTION", value, o => o.Description); }
        }


        /// <summary>
        /// The probing path, assembly name and type name columns are optional and declared with
        /// MaxSize 100. Each falls back to an empty string, so an absent value and an empty one
        /// read the same.
        /// </summary>
        [ColumnDefinition("PROBING_PATH", Ordinal = 8, Optional = true, MaxSize = 100)]
        public string ProbingPath
        {
            get { return this.Storage.SetWhenNull("PROBING_PATH", string.Empty).Get<string>("PROBING_PATH"); }
            set { this.SetValue<InvokerSetUp>("PROBING_PATH", value, o => o.ProbingPath); }
        }


        [ColumnDefinition("ASSEMBLY_NM", Ordinal = 9, Optional = true, MaxSize=100)]
        public string AssemblyName
        {
            get { return this.Storage.SetWhenNull("ASSEMBLY_NM", string.Empty).Get<string>("ASSEMBLY_NM"); }
            set { this.SetValue<InvokerSetUp>("ASSEMBLY_NM", value, o => o.AssemblyName); }
        }


        [ColumnDefinition("TYPE_NM", Ordinal = 10, Optional=true, MaxSize = 100)]
        public string TypeName
        {
            get { return this.Storage.SetWhenNull("TYPE_NM", string.Empty).Get<string>("TYPE_NM"); }
            set { this.SetValue<InvokerSetUp>("TYPE_NM", value, o => o.TypeName); }
        }

        /// <summary>
        /// Declared non-optional, but an unset value still reads as an empty string; RegIP below
        /// behaves the same way.
        /// </summary>
        [ColumnDefinition("REG_ID", Ordinal = 11, Optional = false)]
        public string RegId
        {
            get { return this.Storage.SetWhenNull("REG_ID", string.Empty).Get<string>("REG_ID"); }
            set { this.SetValue<InvokerSetUp>("REG_ID", value, o => o.RegId); }
        }

        [ColumnDefinition("REG_IP", Ordinal = 12, Optional = false)]
        public string RegIP
        {
            get { return this.Storage.SetWhenNull("REG_IP", string.Empty).Get<string>("REG_IP"); }
            set { this.SetValue<InvokerSetUp>("REG_IP", value, o => o.RegIP); }
        }

        [ColumnDefinition("REG_DATE", Ordinal = 13, Optional = true)]
        public DateTime? RegDate
        {
            // Optional, with a null fallback, so a record without a registration date reads as
            // null.
            get { return this.Storage.SetWhenNull("REG_DATE", null as DateTime?).Get<DateTime?>("REG_DATE"); }
            set { this.SetValue<InvokerSetUp>("REG_DATE", value, o => o.RegDate); }
        }

        #endregion
    }
}
