/*
 * Maps one row of table TB_CFG_APP_DEPLOY_SETUP_PROPERTY in schema SCH, keyed by PROP_NM, to an
 * object. Each getter reads its column from Storage by name, and each setter passes the column
 * name, new value and a property selector to SetValue.
 */
using System;
using System.Xml.Serialization;
using Galtalix.Data.Definitions;
using Feather.Core.Data;

namespace Catalog.Domain.Scheduler {
    /// <summary>
    /// App배포 대상 속성 Setup 
    /// </summary>
    [Serializable]
    [TableMapper("TB_CFG_APP_DEPLOY_SETUP_PROPERTY", Schema = "SCH", MapTo = typeof(AppDeploySetUpProperty))]
    public sealed class AppDeploySetUpProperty : NotifierObject {
        public AppDeploySetUpProperty() { }
        /// <summary>
        /// Wraps an existing CoreObject by handing it to the base constructor.
        /// </summary>
        internal AppDeploySetUpProperty(CoreObject obj) : base(obj) { }

        /// <summary>
        /// 속성명
        /// </summary>
        [ColumnDefinition("PROP_NM", PrimaryKey = true, Ordinal = 1, MaxSize = 20)]
        public string Name
        {
            // SetWhenNull is called before Get, so an unset name reads as an empty string rather
            // than null.
            get { return Storage.SetWhenNull("PROP_NM", string.Empty).Get<string>("PROP_NM"); }
            // The selector lambda names this property for SetValue alongside the raw column key.
            set { SetValue<AppDeploySetUpProperty>("PROP_NM", value, o => o.Name); }
        }

        /// <summary>
        /// 속성 값
        /// </summary>
        [ColumnDefinition("PROP_VAL", Ordinal = 2)]
        public string Value
        {
            get { return Storage.SetWhenNull("PROP_VAL", string.Empty).Get<string>("PROP_VAL"); }
            set { SetValue<AppDeploySetUpProperty>("PROP_VAL", value, o => o.Value); }
        }

        /// <summary>
        /// 속성 형식
        /// 1-App,2-확장자,3-응용프로그램 종료대기시간
        /// </summary>
        [ColumnDefinition("PROP_TYPE", Ordinal = 3)]
        public int Type
        {
            // An unset type reads as 0, which is outside the 1–3 codes listed in the summary.
            get { return Storage.SetWhenNull("PROP_TYPE", 0).Get<int>("PROP_TYPE"); }
            set { SetValue<AppDeploySetUpProperty>("PROP_TYPE", value, o => o.Type); }
        }

        /// <summary>
        /// 등록자 ID
        /// </summary>
        [ColumnDefinition("REG_ID", Ordinal = 4, Optional = false)]
        public string RegId
        {
            get { return Storage.SetWhenNull("REG_ID", string.Empty).Get<string>("REG_ID"); }
            set { SetValue<AppDeploySetUpProperty>("REG_ID", value, o => o.RegId); }
        }

        /// <summary>
        /// 등록자 IP
        /// </summary>
        [ColumnDefinition("REG_IP", Ordinal = 5, Optional = false)]
        public string RegIP
        {
            get { return Storage.SetWhenNull("REG_IP", string.Empty).Get<string>("REG_IP"); }
            set { SetValue<AppDeploySetUpProperty>("REG_IP", value, o => o.RegIP); }
        }

        /// <summary>
        /// 등록일자
        /// </summary>
        [ColumnDefinition("REG_DATE", Ordinal = 6, Optional = true)]
        public DateTime? RegDate
        {
            // Unlike the string columns, the default here is null, so an unset registration date
            // reads as null.
            get { return Storage.SetWhenNull("REG_DATE", (DateTime?)null).Get<DateTime?>("REG_DATE"); }
            set { SetValue<AppDeploySetUpProperty>("REG_DATE", value, o => o.RegDate); }
        }

        /// <summary>
        /// Adds nothing to the base text.
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }
    }
}
