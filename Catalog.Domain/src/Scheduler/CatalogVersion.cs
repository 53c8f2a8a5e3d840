using System;
using Catalog.Core;
using Galtalix.Data.Definitions;
using Feather.Core.Data;

namespace Catalog.Domain.Scheduler {
    /* 전송 대상 관리 정보 */

    /// <summary>
    /// 카탈로그 버전 정보 테이블
    /// </summary>
    [Serializable]
    [TableMapper("TB_CFG_CAT_VERSION", Schema = "SCH", MapTo = typeof(CatalogVersion))]
    public sealed class CatalogVersion : NotifierObject, IVersionData, ICloneable {
        /// <summary>
        /// Parameterless constructor used when version rows are created or mapped.
        /// </summary>
        public CatalogVersion() { }
        /// <summary>
        /// Builds a version record from an existing core object through the base constructor.
        /// </summary>
        internal CatalogVersion(CoreObject obj) : base(obj) { }

        /// <summary>
        /// Through IVersionData the code is the version Type. Subtype and CustCode are not part of
        /// it.
        /// </summary>
        string IVersionData.Code { get { return this.Type; } }

        /// <summary>
        /// 버전 유형 (D-DB, CIP, CS 패키지)
        /// </summary>
        [ColumnDefinition("TYPE", PrimaryKey = true, MaxSize = 7, Ordinal = 1)]
        public string Type
        {
            // Type, Subtype and CustCode together form the primary key, so one version row exists
            // per combination.
            get { return Storage.SetWhenNull("TYPE", string.Empty).Get<string>("TYPE"); }
            set { SetValue<CatalogVersion>("TYPE", value, o => o.Type); }
        }

        /// <summary>
        /// CIP 세부 타입 (CS, DRAMA, KARAOKE, MOVIE, WSHOW, ALLIN)
        /// CS, Karaoke, DRAMA, MOVIE, WSHOW, Whole 버전이 별도로 운영됩니다.
        /// CS, Whole 는 1부터 카운팅되며, 나머지는 앱 시작 버전이 1000부터 시작합니다.
        /// </summary>
        [ColumnDefinition("S_TYPE", PrimaryKey = true, MaxSize = 7, Ordinal = 2)]
        public string Subtype
        {
            get { return Storage.SetWhenNull("S_TYPE", string.Empty).Get<string>("S_TYPE"); }
            set { SetValue<CatalogVersion>("S_TYPE", value, o => o.Subtype); }
        }

        /// <summary>
        /// 부여된 국가 코드
        /// </summary>
        [ColumnDefinition("CUST_CD", PrimaryKey = true, Ordinal = 3)]
        public string CustCode
        {
            get { return Storage.SetWhenNull("CUST_CD", string.Empty).Get<string>("CUST_CD"); }
            set { SetValue<CatalogVersion>("CUST_CD", value, o => o.CustCode); }
        }

        /// <summary>
        /// 버전
        /// </summary>
        [ColumnDefinition("VERSION", Ordinal = 4, Optional = false)]
        public int Version
        {
            // 0 is returned when no version is stored. Per the comment above, counting starts at 1
            // or at 1000 depending on the subtype.
            get { return Storage.SetWhenNull("VERSION", 0).Get<int>("VERSION"); }
            set { SetValue<CatalogVersion>("VERSION", value, o => o.Version); }
        }

        /// <summary>
        /// 등록한 ID
        /// </summary>
        [ColumnDefinition("REG_ID", Ordinal = 5, Optional = false)]
        public string RegId
        {
            get { return Storage.SetWhenNull("REG_ID", string.Empty).Get<string>("REG_ID"); }
            set { SetValue<CatalogVersion>("REG_ID", value, o => o.RegId); }
        }

        /// <summary>
        /// 등록한 IP
        /// </summary>
        [ColumnDefinition("REG_IP", Ordinal = 6, Optional = false)]
        public string RegIP
        {
            get { return Storage.SetWhenNull("REG_IP", string.Empty).Get<string>("REG_IP"); }
            set { SetValue<CatalogVersion>("REG_IP", value, o => o.RegIP); }
        }

        /// <summary>
        /// 등록 일자
        /// </summary>
        [ColumnDefinition("REG_DATE", Ordinal = 7)]
        public DateTime? RegDate
        {
            get { return Storage.SetWhenNull("REG_DATE", (DateTime?)null).Get<DateTime?>("REG_DATE"); }
            set { SetValue<CatalogVersion>("REG_DATE", value, o => o.RegDate); }
        }

        /// <summary>
        /// 버전 세부 코드
        /// 변경될 수 있습니다.
        /// </summary>
        int IVersionData.Version
        {
            // The interface member reads and writes the same VERSION column, so a set through
            // IVersionData raises the same change notification.
            get { return this.Version; }
            set { this.Version = value; }
        }

        /// <summary>
        /// Adds nothing to the base ToString.
        /// </summary>
        public override string ToString() {
            return base.ToString();
        }
    }
}
