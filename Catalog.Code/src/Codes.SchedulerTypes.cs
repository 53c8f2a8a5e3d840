using System;
using System.Collections.Generic;


namespace Catalog.Code
{
    /// <summary>
    /// [DataCatalog] 시스템에서 관리하는 코드의 기본적인 검증 기능을 제공한다.
    /// </summary>
    public sealed class UserTypes : AbstractCodeTypes
    {
        internal UserTypes(string category, ICollection<CodeInfo> collection) : base(category, collection) { }

        /// <summary>
        /// DataCatalog 인터페이스 사용자 개체임을 확인하여 반환한다.
        /// </summary>
        /// <param name="info">사용자를 식별하기 위한 코드정보 개체</param>
        /// <returns>DataCatalog 인터페이스 사용자 일치여부</returns>
        public bool IsCatalog(CodeInfo info) { return IsCode(info, "101"); }

        /// <summary>
        /// DataCatalog 인터페이스 사용자 여부를 반환한다.
        /// </summary>
        /// <param name="code">사용자를 식별하기 위한 코드문자열</param>
        /// <returns>DataCatalog 인터페이스 사용자 일치여부</returns>
        public bool IsCatalog(string code)
        {
            if (String.IsNullOrEmpty(code))
            {
                return false;
            }
            return IsCatalog(ByCode(code));
        }

        /// <summary>
        /// This is the same code text as the check in IsCatalog, so comparing it with IsCatalog
        /// always returns true when the code is loaded.
        /// </summary>
        public CodeInfo Catalog { get { return ByCode("101"); } }
    }

    /// <summary>
    /// [DataCatalog] 시스템에서 관리하는 코드의 기본적인 검증 기능을 제공한다.
    /// </summary>
    public sealed class SchedulerTypes : AbstractCodeTypes
    {
        /// <summary>
        /// 메타 정보 스케줄러를 식별하는 코드 정보를 반환한다.
        /// </summary>
        /// <value>메타 정보 스케줄러 식별 코드 정보</value>
        public CodeInfo Catalog { get { return ByCode("101"); } }

        /// <summary>
        /// 패치 정보 스케줄러를 식별하는 코드 정보를 반환한다.
        /// </summary>
        /// <value>패치 정보 스케줄러 식별 코드 정보</value>
        public CodeInfo Patch { get { return ByCode("102"); } }

        /// <summary>
        /// 공지 정보 스케줄러를 식별하는 코드 정보를 반환한다.
        /// </summary>
        /// <value>공지 정보 스케줄러 식별 코드 정보</value>
        public CodeInfo Notice { get { return ByCode("103"); } }

        /// <summary>
        /// 표준 정보 스케줄러를 식별하는 코드 정보를 반환한다.
        /// </summary>
        /// <value>표준 정보 스케줄러 식별 코드 정보</value>
        public CodeInfo Standard { get { return ByCode("104"); } }

        /// <summary>
        /// IMO 정기 정보 스케줄러를 식별하는 코드 정보를 반환한다.
        /// </summary>
        /// <value>IMO 정기 정보 스케줄러 식별 코드 정보</value>
        public CodeInfo RegularImo { get { return ByCode("111"); } }

        /// <summary>
        /// IMO 정기 정보 스케줄러를 식별하는 코드 정보를 반환한다.
        /// </summary>
        /// <value>IMO 정기 정보 스케줄러 식별 코드 정보</value>
        public CodeInfo MetaImo { get { return ByCode("112"); } }

        /// <summary>
        /// IMO 정기 정보 스케줄러를 식별하는 코드 정보를 반환한다.
        /// </summary>
        /// <value>IMO 정기 정보 스케줄러 식별 코드 정보</value>
        public CodeInfo NoticeImo { get { return ByCode("113"); } }

        /// <summary>
        /// IMO 정기 정보 스케줄러를 식별하는 코드 정보를 반환한다.
        /// </summary>
        /// <value>IMO 정기 정보 스케줄러 식별 코드 정보</value>
        public CodeInfo PatchImo { get { return ByCode("114"); } }

        /// <summary>
        /// IMO 정기 정보 스케줄러를 식별하는 코드 정보를 반환한다.
        /// </summary>
        /// <value>IMO 정기 정보 스케줄러 식별 코드 정보</value>
        public CodeInfo StandardImo { get { return ByCode("115"); } }

        internal SchedulerTypes(string category, ICollection<CodeInfo> collection) : base(category, collection) { }
    }

    public sealed class SchedulerStatusTypes : AbstractCodeTypes
    {
        /// <summary>
        /// Codes are zero-padded three-character strings; passing "1" instead of "001" finds
        /// nothing.
        /// </summary>
        public CodeInfo NotReady { get { return ByCode("000"); } }
        public CodeInfo Waiting { get { return ByCode("001"); } }
        public CodeInfo Empty { get { return ByCode("002"); } }
        public CodeInfo Disabled { get { return ByCode("003"); } }
        public CodeInfo Enabled { get { return ByCode("004"); } }
        public CodeInfo Performing { get { return ByCode("005"); } }
        public CodeInfo Performed { get { return ByCode("006"); } }
        public CodeInfo Unmarked { get { return ByCode("007"); } }
        public CodeInfo Marked { get { return ByCode("008"); } }
        public CodeInfo Repeat { get { return ByCode("009"); } }
        public CodeInfo Finish { get { return ByCode("010"); } }
        public CodeInfo Expired { get { return ByCode("011"); } }

        internal SchedulerStatusTypes(string category, ICollection<CodeInfo> collection) : base(category, collection) { }
    }
}
