/*
 * Maps a row of table TB_INFO_SEND_REQ_PKG in schema SCH onto an object whose properties read and
 * write named columns held in the inherited Storage. The attributes mark VSL_IDX and SND_REQ_ID as
 * a composite primary key. Getters give each unset column a fallback, and setters route every
 * change through SetValue.
 */
using System;
using Feather.Core.Data;
using Galtalix.Data.Definitions;

namespace Catalog.Domain.Scheduler
{
    [Serializable]
    [TableMapper("TB_INFO_SEND_REQ_PKG", Schema = "SCH", MapTo = typeof(SendRequestPackage))]
    public sealed class SendRequestPackage : NotifierObject
    {
        public SendRequestPackage() { }
        /// <summary>
        /// Lets code in this assembly build the package from an existing CoreObject handed to the
        /// base class.
        /// </summary>
        internal SendRequestPackage(CoreObject obj) : base(obj) { }

        [ColumnDefinition("VSL_IDX", PrimaryKey = true, Ordinal = 1)]
        public int VslIdx
        {
            // Passes -1 to SetWhenNull as the value for an unset column, so an unset key reads as
            // -1.
            get { return Storage.SetWhenNull("VSL_IDX", -1).Get<int>("VSL_IDX"); }
            set
            {
                // Passes the column name, the new value and an expression selecting this same
                // property, so each setter must name its own column and property.
                this.SetValue<SendRequestPackage>("VSL_IDX", value, o => o.VslIdx);
            }
        }

        [ColumnDefinition("SND_REQ_ID", PrimaryKey = true, Ordinal = 2)]
        public int RequestId
        {
            get { return Storage.SetWhenNull("SND_REQ_ID", -1).Get<int>("SND_REQ_ID"); }
            set
            {
                this.SetValue<SendRequestPackage>("SND_REQ_ID", value, o => o.RequestId);
            }
        }

        [ColumnDefinition("PKG_TYPE", Ordinal = 3)]
        public string PackageType
        {
            get { return Storage.SetWhenNull("PKG_TYPE", string.Empty).Get<string>("PKG_TYPE"); }
            set
            {
                this.SetValue<SendRequestPackage>("PKG_TYPE", value, o => o.PackageType);
            }
        }

        [ColumnDefinition("FILE_NM", Ordinal = 4)]
        public string FileName
        {
            get { return Storage.SetWhenNull("FILE_NM", string.Empty).Get<string>("FILE_NM"); }
            set { this.SetValue<SendRequestPackage>("FILE_NM", value, o => o.FileName); }
        }

        [ColumnDefinition("FILE_CNT", Ordinal = 5)]
        public int FileCount
        {
            // Unlike the other getters, passes 0 straight to Get instead of going through
            // SetWhenNull.
            get { return Storage.Get<int>("FILE_CNT", 0); }
            set
            {
                this.SetValue<SendRequestPackage>("FILE_CNT", value, o => o.FileCount);
            }
        }

        /// <summary>
        /// REG_ID and REG_IP are marked Optional = false, while REG_DATE is marked Optional = true.
        /// </summary>
        [ColumnDefinition("REG_ID", Ordinal = 6, Optional = false)]
        public string RegId
        {
            get { return this.Storage.SetWhenNull("REG_ID", string.Empty).Get<string>("REG_ID"); }
            set
            {
                this.SetValue<SendRequestPackage>("REG_ID", value, o => o.RegId);
            }
        }

        [ColumnDefinition("REG_IP", Ordinal = 7, Optional = false)]
        public string RegIP
        {
            get { return this.Storage.SetWhenNull("REG_IP", string.Empty).Get<string>("REG_IP"); }
            set {
                this.SetValue<SendRequestPackage>("REG_IP", value, o => o.RegIP);
            }
        }

        [ColumnDefinition("REG_DATE", Ordinal = 8, Optional = true)]
        public DateTime? RegDate
        {
            // The fallback is null, so an unset registration date reads as null.
            get { return this.Storage.SetWhenNull("REG_DATE", null).Get<DateTime?>("REG_DATE"); }
            set
            {
                this.SetValue<SendRequestPackage>("REG_DATE", value, o => o.RegDate);
            }
        }

        public override string ToString()
        {
            // Adds nothing and returns the base text.
            return base.ToString();
        }
    }
}
