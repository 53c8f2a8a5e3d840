/*
 * Maps rows of the SVC.TB_CFG_CODE table onto a change-notifying entity whose primary key is the
 * pair Code and CategoryCode. Each property reads and writes one named column in the inherited
 * Storage. The ColumnDefinition attributes give the mapper each column's name, position, key role,
 * size and optionality. Getters pass a fallback to Storage before reading: an empty string, an
 * empty array, zero, "Y", "N" or null. Setters hand the new value to SetValue with a lambda naming
 * the property. The four flag setters first filter their input so that only a Y or N passes.
 */
using System;
using Galtalix.Data.Definitions;
using Feather.Core.Data;

namespace Catalog.Domain.Service
{
    [Serializable, TableMapper("TB_CFG_CODE", Schema = "SVC", MapTo = typeof(CodeDetail))]
    public sealed class CodeDetail : NotifierObject
    {
        #region [Constructors]

        public CodeDetail() { }

        /// <summary>
        /// Lets code in this assembly build the entity from an existing CoreObject by passing it to
        /// the base constructor.
        /// </summary>
        internal CodeDetail(CoreObject obj) : base(obj) { }

        #endregion

        public override string ToString()
        {
            // Shows only the key columns and Name. For example, Code "A1", CategoryCode "C", Name
            // "Foo" gives "[CodeDetail] Code=A1, Category=C, Name=Foo".
            return string.Format("[CodeDetail] Code={0}, Category={1}, Name={2}", this.Code, this.CategoryCode, this.Name);
        }


        /// <summary>
        /// Ordinal 1 here and ordinal 2 on CategoryCode make up a two-column primary key, and both
        /// fall back to an empty string.
        /// </summary>
        [ColumnDefinition("CODE", PrimaryKey = true, Ordinal = 1)]
        public string Code
        {
            get { return this.Storage.SetWhenNull("CODE", string.Empty).Get<string>("CODE"); }
            set { this.SetValue<CodeDetail>("CODE", value, o => o.Code); }
        }


        [ColumnDefinition("CAT_CD", PrimaryKey = true, Ordinal = 2)]
        public string CategoryCode
        {
            get { return this.Storage.SetWhenNull("CAT_CD", string.Empty).Get<string>("CAT_CD"); }
            set { this.SetValue<CodeDetail>("CAT_CD", value, o => o.CategoryCode); }
        }


        [ColumnDefinition("NAME", Ordinal = 3, MaxSize=100, Optional=false)]
        public string Name
        {
            get { return this.Storage.SetWhenNull("NAME", string.Empty).Get<string>("NAME"); }
            set { this.SetValue<CodeDetail>("NAME", value, o => o.Name); }
        }


        [ColumnDefinition("DESCRIPTION", Ordinal = 4, Optional=true)]
        public string Description
        {
            get { return this.Storage.SetWhenNull("DESCRIPTION", string.Empty).Get<string>("DESCRIPTION"); }
            set { this.SetValue<CodeDetail>("DESCRIPTION", value, o => o.Description); }
        }


        [ColumnDefinition("DATA", Ordinal = 5, Optional = true)]
        public byte[] Data
        {
            get { return this.Storage.SetWhenNull("DATA", new byte[] {}).Get<byte[]>("DATA"); }
            set { this.SetValue<CodeDetail>("DATA", value, o => o.Data); }
        }


        [ColumnDefinition("VALUE", Ordinal = 6, Optional = true)]
        public string Value
        {
            get { return this.Storage.SetWhenNull("VALUE", string.Empty).Get<string>("VALUE"); }
            set { this.SetValue<CodeDetail>("VALUE", value, o => o.Value); }
        }


        [ColumnDefinition("ACRONYM", Ordinal = 7, Optional = true)]
        public string Acronym
        {
            get { return this.Storage.SetWhenNull("ACRONYM", string.Empty).Get<string>("ACRONYM"); }
            set { this.SetValue<CodeDetail>("ACRONYM", value, o => o.Acronym); }
        }


        [ColumnDefinition("TAG", Ordinal = 8, Optional = true)]
        public string Tag
        {
            // Unlike the other getters, this one passes the empty-string fallback straight to Get
            // rather than going through SetWhenNull first.
            get { return this.Storage.Get<string>("TAG", string.Empty); }
            set { this.SetValue<CodeDetail>("TAG", value, o => o.Tag); }
        }


        [ColumnDefinition("ORDINAL", Ordinal = 9, Optional=true)]
        public int Ordinal
        {
            get { return this.Storage.SetWhenNull("ORDINAL", 0).Get<int>("ORDINAL"); }
            set { this.SetValue<CodeDetail>("ORDINAL", value, o => o.Ordinal); }
        }

        /// <summary>
        /// A row that has no value here reads as "Y", so a code counts as in use by default.
        /// </summary>
        [ColumnDefinition("IN_USE", Ordinal = 10, MaxSize=1)]
        public string InUse
        {
            get { return this.Storage.SetWhenNull("IN_USE", "Y").Get<string>("IN_USE"); }
            set
            {
                // A null or empty value is ignored and the stored flag stays as it was. Any value
                // other than Y or N is likewise dropped with no error.
                if (string.IsNullOrEmpty(value)) return;

                // The check runs on an upper-cased, trimmed copy, but the value as given is what
                // gets stored. For example, " y " passes the check and is stored as " y ".
                var newValue = value.ToUpper().Trim();
                if ("Y".Equals(newValue) || "N".Equals(newValue)) {
                    this.SetValue<CodeDetail>("IN_USE", value, o => o.InUse);
                }
            }
        }

        [ColumnDefinition("IS_VISIBLE", Ordinal = 11, MaxSize=1)]
        public string Visible
        {
            get { return this.Storage.SetWhenNull("IS_VISIBLE", "Y").Get<string>("IS_VISIBLE"); }
            set {
                if (string.IsNullOrEmpty(value)) return;

                // This setter uses an invariant upper-case and does not trim. So "y" is accepted
                // and stored as "y", while " Y" fails the check and is ignored.
                var newValue = value.ToUpperInvariant();
                if ("Y".Equals(newValue) || "N".Equals(newValue)) {
                    this.SetValue<CodeDetail>("IS_VISIBLE", value, o => o.Visible);
                }
            }
        }

        [ColumnDefinition("IS_IMMUTABLE", Ordinal = 12, MaxSize = 1)]
        public string Immutable
        {
            // Unlike InUse and Visible, this flag and IsDeleted fall back to "N".
            get { return this.Storage.SetWhenNull("IS_IMMUTABLE", "N").Get<string>("IS_IMMUTABLE"); }
            set
            {
                if (string.IsNullOrEmpty(value)) return;

                var newValue = value.ToUpper().Trim();
                if ("Y".Equals(newValue) || "N".Equals(newValue)) {
                    this.SetValue<CodeDetail>("IS_IMMUTABLE", value, o => o.Immutable);
                }
            }
        }

        [ColumnDefinition("IS_DELETED", Ordinal = 13, MaxSize = 1)]
        public string IsDeleted
        {
            get { return this.Storage.SetWhenNull("IS_DELETED", "N").Get<string>("IS_DELETED"); }
            set
            {
                if (string.IsNullOrEmpty(value)) return;

                var newValue = value.ToUpper().Trim();
                if ("Y".Equals(newValue) || "N".Equals(newValue)) {
                    this.SetValue<CodeDetail>("IS_DELETED", value, o => o.IsDeleted);
                }
            }
        }

        [ColumnDefinition("TIMESTAMP", Ordinal = 14, AutoGenerated = true)]
        public byte[] TimeStamp
        {
            get { return this.Storage.SetWhenNull("TIMESTAMP", new byte[] { }).Get<byte[]>("TIMESTAMP"); }
            set { this.SetValue<CodeDetail>("TIMESTAMP", value, o => o.TimeStamp); }
        }

        /// <summary>
        /// RegId and RegIP are declared non-optional, yet both read as an empty string when unset.
        /// </summary>
        [ColumnDefinition("REG_ID", Ordinal = 15, Optional = false)]
        public string RegId
        {
            get { return this.Storage.SetWhenNull("REG_ID", string.Empty).Get<string>("REG_ID"); }
            set { this.SetValue<CodeDetail>("REG_ID", value, o => o.RegId); }
        }

        [ColumnDefinition("REG_IP", Ordinal = 16, Optional = false)]
        public string RegIP
        {
            get { return this.Storage.SetWhenNull("REG_IP", string.Empty).Get<string>("REG_IP"); }
            set { this.SetValue<CodeDetail>("REG_IP", value, o => o.RegIP); }
        }

        [ColumnDefinition("REG_DATE", Ordinal = 17, Optional = true)]
        public DateTime? RegDate
        {
            // The fallback is null, so callers must handle a missing registration date.
            get { return this.Storage.SetWhenNull("REG_DATE", null as DateTime?).Get<DateTime?>("REG_DATE"); }
            set { this.SetValue<CodeDetail>("REG_DATE", value, o => o.RegDate); }
        }
    }
}
