/*
 * Maps one row of the code-category table SVC.TB_CFG_CODE_CATEGORY onto properties, each tied by a
 * ColumnDefinition attribute to a column key that is also the key used with the inherited Storage.
 * Every getter passes a typed fallback to Storage.SetWhenNull and then reads the column back as
 * the property type. Every setter hands the column key, the new value and a lambda naming the
 * property to the inherited SetValue. The four Y/N flag setters (InUse, Visible, Immutable,
 * IsDeleted) first check their input and drop anything else without raising an error.
 */
using System;
using System.Linq.Expressions;

using Feather.Core.Data;
using Galtalix.Data.Definitions;

namespace Catalog.Domain.Service
{
    /// <summary>
    /// 코드 분류
    /// </summary>
    [Serializable()]
    [TableMapper ("TB_CFG_CODE_CATEGORY", Schema = "SVC", MapTo = typeof(CodeCategory))]
    public sealed class CodeCategory : NotifierObject
    {
        /// <summary>
        /// Creates an empty category; until a property is assigned, its getter supplies the
        /// fallback written in that getter.
        /// </summary>
        public CodeCategory() { }
        /// <summary>
        /// Wraps an existing CoreObject through the base constructor; being internal, it can only
        /// be called from this assembly.
        /// </summary>
        internal CodeCategory(CoreObject obj) : base(obj) { }

        public override string ToString()
        {
            // Example: CategoryCode "A01" and Name "Unit" give "[CodeCategory] Code=A01,
            // Name=Unit"; with neither set, both getters fall back to empty text, giving
            // "[CodeCategory] Code=, Name=".
            return string.Format("[CodeCategory] Code={0}, Name={1}", CategoryCode, Name);
        }

        /// <summary>
        /// 구분코드
        /// </summary>
        [ColumnDefinition("CAT_CD", Ordinal = 1, PrimaryKey = true, MaxSize=7)]
        public string CategoryCode
        {
            // Primary key column CAT_CD, at most 7 characters by its definition; the fallback is
            // empty text.
            get { return Storage.SetWhenNull("CAT_CD", string.Empty).Get<string>("CAT_CD"); }
            // The column key here must match the one in the getter; the lambda names the property
            // that SetValue is told about.
            set { SetValue<CodeCategory>("CAT_CD", value, o => o.CategoryCode); }
        }


        /// <summary>
        /// 구분명
        /// </summary>
        [ColumnDefinition("NAME", Ordinal = 2, Optional = false, MaxSize=100)]
        public string Name
        {
            // Required (Optional = false) and up to 100 characters; the fallback is empty text.
            get { return Storage.SetWhenNull("NAME", string.Empty).Get<string>("NAME"); }
            set { SetValue<CodeCategory>("NAME", value, o => o.Name); }
        }


        /// <summary>
        /// 구분 설명
        /// </summary>
        [ColumnDefinition("DESCRIPTION", Ordinal = 3, Optional = true)]
        public string Description
        {
            // Optional text with no MaxSize given; the fallback is empty text.
            get { return Storage.SetWhenNull("DESCRIPTION", string.Empty).Get<string>("DESCRIPTION"); }
            set { SetValue<CodeCategory>("DESCRIPTION", value, o => o.Description); }
        }

        /// <summary>
        /// 테이블 스키마명
        /// </summary>
        [ColumnDefinition("SCHEMA_NAME", Ordinal = 4, Optional = true, MaxSize=10)]
        public string SchemaName
        {
            // Unlike the other text columns, the fallback is "dbo" rather than empty, so an unset
            // schema name reads as "dbo".
            get { return Storage.SetWhenNull("SCHEMA_NAME", "dbo").Get<string>("SCHEMA_NAME"); }
            set { SetValue<CodeCategory>("SCHEMA_NAME", value, o => o.SchemaName); }
        }

        /// <summary>
        /// 코드 분류테이블 이름
        /// </summary>
        [ColumnDefinition("TABLE_NAME", Ordinal = 5, Optional = true, MaxSize=100)]
        public string TableName
        {
            // Optional, up to 100 characters; the fallback is empty text.
            get { return Storage.SetWhenNull("TABLE_NAME", string.Empty).Get<string>("TABLE_NAME"); }
            set { SetValue<CodeCategory>("TABLE_NAME", value, o => o.TableName); }
        }

        /// <summary>
        /// 정렬순서
        /// </summary>
        [ColumnDefinition("ORDINAL", Ordinal = 6, Optional = true)]
        public int Ordinal
        {
            // The fallback is 0, so rows that never set it all share the same sort value of 0.
            get { return Storage.SetWhenNull("ORDINAL", 0).Get<int>("ORDINAL"); }
            set { SetValue<CodeCategory>("ORDINAL", value, o => o.Ordinal); }
        }


        /// <summary>
        /// 사용여부
        /// </summary>
        [ColumnDefinition("IN_USE", Ordinal = 7, MaxSize=1)]
        public string InUse
        {
            // The fallback is "Y", so an unset flag reads as "Y".
            get { return Storage.SetWhenNull("IN_USE", "Y").Get<string>("IN_USE"); }
            set 
            {
                // Null or empty input is ignored, leaving the current value in place.
                if (string.IsNullOrEmpty(value)) return;
                // Only this upper-cased, trimmed copy is tested; the original value is what gets
                // stored, so " y " passes the check and is saved as " y ".
                var uv = value.ToUpper().Trim();
                // Anything other than Y or N after normalising, for example "Yes", is dropped with
                // no exception, and the previous value stays.
                if ("Y".Equals(uv) || "N".Equals(uv))
                    SetValue<CodeCategory>("IN_USE", value, o => o.InUse); 
            }
        }

        /// <summary>
        /// 가시화 여부
        /// </summary>
        [ColumnDefinition("IS_VISIBLE", Ordinal = 8, MaxSize=1)]
        public string Visible
        {
            // The fallback is "Y", so an unset flag reads as "Y".
            get { return Storage.SetWhenNull("IS_VISIBLE", "Y").Get<string>("IS_VISIBLE"); }
            set {
                if (string.IsNullOrEmpty(value))
                    return;
                // Upper-cases with the invariant culture but, unlike the other flag setters, does
                // not trim: " Y" fails the check and is ignored, while "y" passes and is stored as
                // "y".
                var v = value.ToUpperInvariant();
                if ("Y".Equals(v) || "N".Equals(v))
                    SetValue<CodeCategory>("IS_VISIBLE", value, o => o.Visible); 
            }
        }

        /// <summary>
        /// 수정 불가능 여부
        /// 시스템 컬럼인 경우 Immutable로 설정.
        /// </summary>
        [ColumnDefinition("IS_IMMUTABLE", Ordinal = 9, MaxSize=1)]
        public string Immutable
        {
            // The fallback is "N", so an unset flag reads as "N".
            get { return Storage.SetWhenNull("IS_IMMUTABLE", "N").Get<string>("IS_IMMUTABLE"); }
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;
                // Same check as InUse: trimmed and upper-cased for the test only, so the untrimmed
                // input is what gets stored.
                var uv = value.ToUpper().Trim();
                if ("Y".Equals(uv) || "N".Equals(uv))
                    SetValue<CodeCategory>("IS_IMMUTABLE", value, o => o.Immutable);
            }
        }

        /// <summary>
        /// 삭제여부
        /// </summary>
        [ColumnDefinition("IS_DELETED", Ordinal = 10, MaxSize=1)]
        public string IsDeleted
        {
            // The fallback is "N"; input is checked the same way as InUse, so invalid input leaves
            // the previous value.
            get { return Storage.SetWhenNull("IS_DELETED", "N").Get<string>("IS_DELETED"); }
            set {
                if (string.IsNullOrEmpty(value))
                    return;
                var uv = value.ToUpper().Trim();
                if ("Y".Equals(uv) || "N".Equals(uv))
                    SetValue<CodeCategory>("IS_DELETED", value, o => o.IsDeleted); 
            }
        }


        /// <summary>
        /// 타임스탬프
        /// </summary>
        [ColumnDefinition("TIMESTAMP", Ordinal = 11, AutoGenerated=true)]
        public byte[] TimeStamp
        {
            get { return Storage.SetWhenNull("TIMESTAMP", new byte[] { }).Get<byte[]>("TIMESTAMP"); }
            set { SetValue<CodeCategory>("TIMESTAMP", value, o => o.TimeStamp); }
        }

        /// <summary>
        /// 등록자 ID
        /// </summary>
        [ColumnDefinition("REG_ID", Ordinal = 12, Optional = false)]
        public string RegId
        {
            // Required by its definition; the fallback is empty text.
            get { return Storage.SetWhenNull("REG_ID", string.Empty).Get<string>("REG_ID"); }
            set { SetValue<CodeCategory>("REG_ID", value, o => o.RegId); }
        }


        /// <summary>
        /// 등록자 IP
        /// </summary>
        [ColumnDefinition("REG_IP", Ordinal = 13, Optional = false)]
        public string RegIP
        {
            // Required by its definition; the fallback is empty text.
            get { return Storage.SetWhenNull("REG_IP", string.Empty).Get<string>("REG_IP"); }
            set { SetValue<CodeCategory>("REG_IP", value, o => o.RegIP); }
        }

        /// <summary>
        /// 등록일시
        /// </summary>
        [ColumnDefinition("REG_DATE", Ordinal = 14, Optional = true)]
        public DateTime? RegDate
        {
            // The fallback passed is itself null, so this is the one property here whose fallback
            // is null.
            get { return Storage.SetWhenNull("REG_DATE", null as DateTime?).Get<DateTime?>("REG_DATE");  }
            set { SetValue<CodeCategory>("REG_DATE", value, o => o.RegDate); }
        }
    }
}
