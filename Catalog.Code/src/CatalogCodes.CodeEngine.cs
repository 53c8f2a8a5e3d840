/*
 * Turns code search fields into query clauses, wraps code rows as read-only CodeInfo values, and
 * loads each category's rows through ICodeService for CatalogCodes. A CodeCriteria subclass keeps
 * optional category, code, name and value strings. It adds one Where clause per non-empty field,
 * plus a not-deleted filter, to a SqlQueryBuilder. CatalogCodes is built only through New: its
 * constructor stores the service and logger, then runs Initialize. Initialize calls
 * GetCodeInfoCollection once per category to fill the code sets exposed by the properties here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galtalix.Data.Builder;
using Galtalix.Data.Core.Clauses;
using Galtalix.Data.Columns;
using Feather.Core.Data;

using Feather.Core;

using Catalog.Domain.Service;
using Galtalix.Data.Columns.Common;

namespace Catalog.Code
{
    #region > CodeCriteria <

    #region > supports< [category]

    [Serializable]
    public sealed class CodeCategoryCriteria : CodeCriteria
    {
        /// <summary>
        /// Only category and name apply to this criteria, so the code slot is passed as null.
        /// </summary>
        public CodeCategoryCriteria(string category = null, string name = null) : base(null, category, name) { }

        protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
        {
            if (HasCategory)
            {
                // The category filter is an exact match, while the name filter below is a
                // LIKE that matches anywhere.
                builder.Where.AddClause(q => q.Equals(b => b.Column<CodeCategory>(c => c.CategoryCode), Category));
            }
            if (HasName)
            {
                builder.Where.AddClause(q => q.Like(b => b.Column<CodeCategory>(c => c.Name), Name, Suffix.Both));
            }
            // Added whatever fields are set, so even an empty criteria limits the query to rows
            // whose CodeDetail.IsDeleted is "N".
            builder.Where.AddClause(q => q.Equals(b => b.Column<CodeDetail>(c => c.IsDeleted), "N"));
            return builder;
        }
    }

    #endregion


    [Serializable]
    public abstract class CodeCriteria : Feather.Core.Criteria
    {
        public CodeCriteria(string code = null, string category = null, string name = null, string value = null)
        {
            __code = code;
            __category = category;
            __name = name;
            __value = value;
        }

        /// <summary>
        /// Null and empty both count as absent; a whitespace-only string counts as present and
        /// becomes a filter.
        /// </summary>
        internal bool HasCategory { get { return !String.IsNullOrEmpty(__category); } }
        internal bool HasCode { get { return !String.IsNullOrEmpty(__code); } }
        internal bool HasName { get { return !String.IsNullOrEmpty(__name); } }
        internal bool HasValue { get { return !String.IsNullOrEmpty(__value); } }

        string __category;
        string __code;
        string __name;
        string __value;

        public string Category { get { return __category; } set { __category = value; } }
        public string Code { get { return __code; } set { __code = value; } }
        public string Name { get { return __name; } set { __name = value; } }
        public string Value { get { return __value; } set { __value = value; } }
    }

    #endregion


    #region > supports< [category, code, name, value]

    [Serializable]
    public sealed class CodeDetailCriteria : CodeCriteria
    {
        public CodeDetailCriteria(string code = null, string category = null, string name = null, string value = null) :
            base(code, category, name, value)
        { }


        /// <summary>
        /// Category, code and value each add an exact-match clause only when non-empty, and name
        /// adds a LIKE with wildcards on both sides, so "port" finds any name containing it.
        /// </summary>
        protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
        {
            if (HasCategory)
            {
                builder.Where.AddClause(q => q.Equals(b => b.Column<CodeDetail>(c => c.CategoryCode), Category));
            }
            if (HasCode)
            {
                builder.Where.AddClause(q => q.Equals(b => b.Column<CodeDetail>(c => c.Code), Code));
            }
            if (HasName)
            {
                builder.Where.AddClause(q => q.Like(b => b.Column<CodeDetail>(c => c.Name), Name, Suffix.Both));
            }
            if (HasValue)
            {
                builder.Where.AddClause(q => q.Equals(b => b.Column<CodeDetail>(c => c.Value), Value));
            }
            builder.Where.AddClause(q => q.Equals(b => b.Column<CodeDetail>(c => c.IsDeleted), "N"));
            return builder;
        }
    }

    #endregion


    #region > CodeInfo <

    [Serializable]
    public sealed class CodeInfo
    {
        /// <summary>
        /// Properties read straight through to these two objects; GetCodeInfoCollection passes the
        /// same category object to every CodeInfo it builds for one category.
        /// </summary>
        internal CodeInfo(CodeDetail detail, CodeCategory category)
        {
            __detail = detail;
            __category = category;
        }

        /// <summary>
        /// Leaves both wrapped objects null, so the property getters need an instance from the
        /// internal constructor to return values.
        /// </summary>
        public CodeInfo() { }

        /// <summary>
        /// Lets a CodeInfo be used where a string is expected, yielding its Code; c must not be
        /// null.
        /// </summary>
        public static implicit operator String(CodeInfo c) { return c.Code; }

        public String CategoryCode { get { return __category.CategoryCode; } }
        public String CategoryName { get { return __category.Name; } }
        public String Code { get { return __detail.Code; } }
        public String Name { get { return __detail.Name; } }
        public String Tag { get { return __detail.Tag; } }
        public String Value { get { return __detail.Value; } }
        public String Acronym { get { return __detail.Acronym; } }

        readonly CodeCategory __category;
        readonly CodeDetail __detail;
    }
    #endregion


    #region > CodeEngine <

    public sealed partial class CatalogCodes
    {
        private readonly ICodeService __service;
        private readonly ILogger __logger;

        #region > 속성 <

        /// <summary>
        /// [Catalog] 시스템의 코드유형 리스트를 반한한다.
        /// </summary>
        public MapTypes MapTypes { get { return __catalogTypes; } }

        public MapMediaTypes CatalogMediaTypes { get { return __catalogMediaTypes; } }

        /// <summary>
        /// DataState 코드 리스트를 반환한다.
        /// </summary>
        public DataStateTypes DataStateTypes { get { return __stateTypes; } }

        /// <summary>
        /// 메시지코드 리스트를 반환한다.
        /// </summary>
        public MessageTypes MessageTypes { get { return __msgTypes; } }

        /// <summary>
        /// 사용자코드 리스트를 반환한다.
        /// </summary>
        public UserTypes UserTypes { get { return __usrTypes; } }

        /// <summary>
        /// 스케줄링코드 리스트를 반환한다
        /// </summary>
        public SchedulerTypes SchedulerTypes { get { return __schTypes; } }

        public SchedulerStatusTypes SchedulerStatusTypes { get { return __schStatusTypes; } }
        /// <summary>
        /// Order와 관련된 코드 리스트를 반환한다.
        /// </summary>
        public OrderTypeCodes OrderTypeCodes { get { return __orderTypes; } }

        /// <summary>
        /// Order 처리 상태값에 대한 코드 리스트를 반환한다.
        /// </summary>
        public OrderProcStatusCodes OrderProcStatusCodes { get { return __orderProcTypes; } }

        public ProcTypeCodes ProcTypeCodes { get { return __procTypes; } }

        #endregion


        /// <summary>
        /// Private so that New is the way to build one. A failure during setup is swallowed and
        /// logged as a stack trace only when a logger was given, and any code set not yet built
        /// stays null.
        /// </summary>
        private CatalogCodes(ICodeService service, ILogger logger = null)
        {
            try
            {
                __logger = logger;
                // The assignment runs before Initialize because GetCodeInfoCollection reads the
                // __service field, not this argument.
                Initialize(__service = service);
            }
            catch (Exception ex)
            {
                if (__logger != null)
                {
                    __logger.Exception(ex.StackTrace);
                }
            }
        }

        public static CatalogCodes New(ICodeService service, ILogger logger = null) { return new CatalogCodes(service, logger); }


        /// <summary>
        /// Returns an empty list for a null or empty category and for a category the service does
        /// not return. In those cases the code set is still built, just with no rows.
        /// </summary>
        private ICollection<CodeInfo> GetCodeInfoCollection(string category)
        {
            if (String.IsNullOrEmpty(category))
            {
                return new List<CodeInfo>(0);
            }

            CodeCategory categoryInfo = __service.GetCategory(category);
            if (categoryInfo == null)
            {
                return new List<CodeInfo>(0);
            }

            // Each detail is paired with the one category object fetched above, and the result is
            // materialized as an array before being handed to a code set.
            return __service.GetCodeDetails(category).Select(detail => new CodeInfo(detail, categoryInfo)).ToArray();
        }
    }
    #endregion
}
