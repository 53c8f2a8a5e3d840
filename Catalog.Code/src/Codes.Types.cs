/*
 * Defines the code sets for data states, map media, map coverage types, message types and process
 * types, each a thin layer over the shared base lookups. Most predicates come in pairs: a string
 * overload resolves the code through ByCode, then the CodeInfo overload decides. The decision
 * either matches a fixed code through IsCode or parses the row's Value as a number and tests an
 * inclusive range with ValueInRange. DataStateTypes adds a static table from single-letter values
 * to DataState, and MessageTypes maps a C101 map-type row to one of its own message codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Feather.Core.Data;

namespace Catalog.Code
{
    public sealed class DataStateTypes : AbstractCodeTypes
    {
        /// <summary>
        /// Shared by all instances and filled once in the static constructor; it is separate from
        /// the base class's per-instance index of the same name.
        /// </summary>
        static readonly IDictionary<string, DataState> __indexes;

        static DataStateTypes()
        {
            __indexes = new Dictionary<string, DataState>();
            __indexes.Add("U", DataState.Unchanged);
            __indexes.Add("A", DataState.Added);
            __indexes.Add("D", DataState.Removed);
            __indexes.Add("M", DataState.Modified);
        }

        /// <summary>
        /// The row collection feeds only the base index, not the static letter table.
        /// </summary>
        internal DataStateTypes(string category, ICollection<CodeInfo> collection) : base(category, collection) { }

        /// <summary>
        /// 인자로 지정된 코드정보와 관련된 DataState 값을 반환한다.
        /// </summary>
        /// <param name="info">상태를 알고자하는 코드정보 개체</param>
        /// <returns>주어지는 code와 관련된 DataState값</returns>
        public DataState State(CodeInfo info)
        {
            // The lookup uses the code's Value, not its Code, so the C901 rows must store "U",
            // "A", "D" or "M" in that column; any other value maps to Unchanged.
            if (info == null || !__indexes.ContainsKey(info.Value))
            {
                return DataState.Unchanged;
            }

            return __indexes[info.Value];
        }

        /// <summary>
        /// 인자로 지정된 코드와 관련된 DataState값을 반환한다.
        /// </summary>
        /// <param name="code">상태를 알고자하는 코드 문자열</param>
        /// <returns>주어지는 code와 관련된 DataState값</returns>
        public DataState State(String code)
        {
            // Null or empty codes, and codes not in this set, fall back to Unchanged, the latter
            // through State(CodeInfo) receiving null.
            if (String.IsNullOrEmpty(code))
            {
                return DataState.Unchanged;
            }

            return State(ByCode(code));
        }

        public String Value(DataState state)
        {
            // Reverse lookup over the four entries, so Modified gives "M". For a DataState not in
            // the table, FirstOrDefault yields a default pair whose Key is null.
            String key = __indexes.FirstOrDefault(v => v.Value == state).Key;

            return key;
        }


        /// <summary>
        /// These properties look up rows by Code, while State reads Value, so a row's code and its
        /// stored letter are independent of each other.
        /// </summary>
        public CodeInfo Unchanged { get { return ByCode("100"); } }
        public CodeInfo Added { get { return ByCode("101"); } }
        public CodeInfo Modified { get { return ByCode("102"); } }
        public CodeInfo Removed { get { return ByCode("103"); } }
    }


    public sealed class MapMediaTypes : AbstractCodeTypes
    {
        internal MapMediaTypes(string category, ICollection<CodeInfo> collection) : base(category, collection) { }

        /// <summary>
        /// True only when info is in this category, a row with code "D" exists in the set, and
        /// info's code equals "D" ignoring case.
        /// </summary>
        public bool IsDigital(CodeInfo info) { return IsCode(info, "D"); }
        public bool IsDigital(string code)
        {
            if (String.IsNullOrEmpty(code))
            {
                return false;
            }
            return IsDigital(ByCode(code));
        }

        /// <summary>
        /// Same test as IsDigital, using code "P".
        /// </summary>
        public bool IsPaper(CodeInfo info) { return IsCode(info, "P"); }
        public bool IsPaper(string code)
        {
            if (String.IsNullOrEmpty(code))
            {
                return false;
            }
            return IsPaper(ByCode(code));
        }

        /// <summary>
        /// True for a null info or any row that is neither the D nor the P code.
        /// </summary>
        public bool IsUnknown(CodeInfo info) { return !(IsDigital(info) || IsPaper(info)); }
        /// <summary>
        /// This string overload also returns true for null, empty or unknown codes.
        /// </summary>
        public bool IsUnknwon(string code) { return !(IsDigital(code) || IsPaper(code)); }


        public CodeInfo Unknown { get { return ByCode("100"); } }
        public CodeInfo Paper { get { return ByCode("103"); } }
        public CodeInfo Digital { get { return ByCode("102"); } }
    }

    /// <summary>
    /// [DataCatalog] 시스템에서 관리하는 해도 커버리지 종류를 판별하는 코드 값을 제공한다.
    /// </summary>
    public sealed class MapTypes : AbstractCodeTypes
    {
        internal MapTypes(string category, ICollection<CodeInfo> collection) : base(category, collection) { }

        #region > Digital <

        /// <summary>
        /// A null or unknown code gives a null CodeInfo, which the overload below turns into false.
        /// </summary>
        public bool IsUKHODigital(string code) { return IsUKHODigital(ByCode(code)); }
        public bool IsUKHODigital(CodeInfo info)
        {
            if (info == null) { return false; }
            // Value is parsed as a Byte, so "0" through "19" qualify and "20" does not; a negative
            // value or one above 255 fails conversion and gives false.
            return ValueInRange<Byte>(info, 0, 19);
        }

        public bool IsUKHOPaper(string code) { return IsUKHOPaper(ByCode(code)); }
        public bool IsUKHOPaper(CodeInfo info)
        {
            if (info == null) { return false; }
            return ValueInRange<Byte>(info, 20, 29);
        }

        public bool IsKorea(string code) { return IsKorea(ByCode(code)); }
        public bool IsKorea(CodeInfo info)
        {
            if (info == null) { return false; }
            return ValueInRange<Byte>(info, 30, 39);
        }

        public bool IsJapan(string code) { return IsJapan(ByCode(code)); }
        /// <summary>
        /// With no null check here, a null info makes ValueInRange throw inside its try and return
        /// false, the same result as the checked overloads.
        /// </summary>
        public bool IsJapan(CodeInfo info) { return ValueInRange<Byte>(info, 40, 49); }

        public bool IsAustralia(string code) { return IsAustralia(ByCode(code)); }
        public bool IsAustralia(CodeInfo info)
        {
            if (info == null) { return false; }
            return ValueInRange<Byte>(info, 50, 59);
        }

        public bool IsUS(string code) { return IsUS(ByCode(code)); }
        public bool IsUS(CodeInfo info)
        {
            if (info == null) { return false; }
            return ValueInRange<Byte>(info, 60, 69);
        }

        #endregion


        #region > Misc <

        /// <summary>
        /// With no explicit type argument, T is inferred as int, so the value is parsed as Int32
        /// and must equal 71 exactly.
        /// </summary>
        public bool IsDomestic(CodeInfo info) { return ValueInRange(info, 71, 71); }
        public bool IsDomestic(string code) { return IsDomestic(ByCode(code)); }

        public bool IsForeign(CodeInfo info) { return ValueInRange(info, 72, 72); }
        public bool IsForeign(string code) { return IsForeign(ByCode(code)); }

        public bool IsUKHOMisc(CodeInfo info) { return ValueInRange(info, 73, 73); }
        public bool IsUKHOMisc(string code) { return IsUKHOMisc(ByCode(code)); }

        public bool IsKoreaMisc(CodeInfo info) { return ValueInRange(info, 74, 74); }
        public bool IsKoreaMisc(string code) { return IsKoreaMisc(ByCode(code)); }

        public bool IsJCGMisc(CodeInfo info) { return ValueInRange(info, 75, 75); }
        public bool IsJCGMisc(string code) { return IsJCGMisc(ByCode(code)); }

        public bool IsAusMisc(CodeInfo info) { return ValueInRange(info, 76, 76); }
        public bool IsAusMisc(string code) { return IsAusMisc(ByCode(code)); }

        public bool IsFAAMisc(CodeInfo info) { return ValueInRange(info, 77, 77); }
        public bool IsFAAMisc(string code) { return IsFAAMisc(ByCode(code)); }

        /// <summary>
        /// Spans 70 to 79 inclusive, so values such as 70, 78 or 79 count as external even though
        /// no single-value check above matches them.
        /// </summary>
        public bool IsExternal(string code)
        {
            CodeInfo info = ByCode(code);
            return info != null ? ValueInRange(info, 70, 79) : false;
        }

        #endregion


        #region > IMO <

        /// <summary>
        /// Switches on the exact string, with no trimming or case folding. Codes 104 to 108 all
        /// give "ADP", 121 to 126 give "BA", and anything else gives an empty string.
        /// </summary>
        public string GetSysProductType(string typecd)
        {
            switch (typecd)
            {
                case "101": return "AVCS";
                case "102": return "ARCS";
                case "103": return "ENP";
                case "104":
                case "105":
                case "106":
                case "107":
                case "108": return "ADP";
                case "121":
                case "122":
                case "123":
                case "124":
                case "125":
                case "126": return "BA";
                case "201": return "K";
                case "301": return "J";
                case "401": return "AUS";
                case "501": return "US";
                default: return String.Empty;
            }
        }

        /// <summary>
        /// Takes the same keys as GetSysProductType, but 104 to 108 each get their own ADP prefix
        /// here.
        /// </summary>
        public string GetSysPrefix(string code)
        {
            switch (code)
            {
                case "101": return "AVCS";
                case "102": return "ARCS";
                case "103": return "ENP";
                case "104": return "ADP-ATT";
                case "105": return "ADP-ADLL";
                case "106": return "ADP-ADRS2";
                case "107": return "ADP-ADRS1345";
                case "108": return "ADP-ADRS6";
                case "121":
                case "122":
                case "123":
                case "124":
                case "125":
                case "126": return "BA";
                case "201": return "K";
                case "301": return "J";
                case "401": return "AUS";
                case "501": return "US";
                default: return String.Empty;
            }
        }

        #endregion
    }

    /// <summary>
    /// [DataCatalog] 시스템에서 관리하는 메시지(공지 및 패치) 종류를 판별하는 코드 값을 제공한다.
    /// </summary>
    public sealed class MessageTypes : AbstractCodeTypes
    {
        internal MessageTypes(string category, ICollection<CodeInfo> collection) : base(category, collection) { }

        #region > Catalog <

        /// <summary>
        /// Requires the row to belong to this set's category before parsing its Value as Int16. For
        /// example, Value "150" lies in the catalog range 101 to 199.
        /// </summary>
        public bool InCatalog(CodeInfo o) { return IsCategory(o) && ValueInRange<Int16>(o, 101, 199); }
        public bool InCatalog(string code) { return String.IsNullOrEmpty(code) ? false : InCatalog(ByCode(code)); }

        #endregion

        #region > Inventory <

        public bool InInventory(CodeInfo o) { return IsCategory(o) && ValueInRange<Int16>(o, 200, 299); }
        public bool InInventory(string code) { return String.IsNullOrEmpty(code) ? false : InInventory(ByCode(code)); }

        #endregion

        #region > Notice <

        public bool InNotice(CodeInfo o) { return IsCategory(o) && ValueInRange<Int16>(o, 300, 399); }
        public bool InNotice(string code) { return String.IsNullOrEmpty(code) ? false : InNotice(ByCode(code)); }

        #endregion

        #region > Patch <

        /// <summary>
        /// Parsing as Int16 means a Value beyond 32767 fails conversion and gives false rather than
        /// matching.
        /// </summary>
        public bool InPatch(CodeInfo o) { return IsCategory(o) && ValueInRange<Int16>(o, 400, 499); }
        public bool InPatch(string code) { return String.IsNullOrEmpty(code) ? false : InPatch(ByCode(code)); }

        #endregion

        #region > Custom <

        /// <summary>
        /// 500 through 999 follows the patch range, so a patch code does not count as custom.
        /// </summary>
        public bool InCustom(CodeInfo o) { return IsCategory(o) && ValueInRange<Int16>(o, 500, 999); }
        public bool InCustom(string code) { return String.IsNullOrEmpty(code) ? false : InCustom(ByCode(code)); }

        #endregion

        /// <summary>
        /// Accepts only rows from category C101, then maps their numeric Value to one of this set's
        /// own codes, testing ranges in order and taking the first that matches. For example, Value
        /// "33" falls in 31 to 39 and returns Korea (code 102). Value "30", "40" or a non-numeric
        /// value matches no range and returns Custom.
        /// </summary>
        public CodeInfo ByCatalogType(CodeInfo o)
        {
            if (o == null || !o.CategoryCode.Equals("C101", StringComparison.InvariantCultureIgnoreCase))
            {
                return null;
            }
            try
            {
                if (ValueInRange<Int16>(o, 1, 29)) return UKHO;
                if (ValueInRange<Int16>(o, 31, 39)) return Korea;
                if (ValueInRange<Int16>(o, 41, 49)) return Japan;
                if (ValueInRange<Int16>(o, 51, 59)) return Australia;
                if (ValueInRange<Int16>(o, 61, 69)) return US;
                if (ValueInRange<Int16>(o, 71, 71)) return Domestic;
                if (ValueInRange<Int16>(o, 72, 72)) return Foreign;
                if (ValueInRange<Int16>(o, 73, 73)) return UKHOMisc;
                if (ValueInRange<Int16>(o, 74, 74)) return KoreaMisc;
                if (ValueInRange<Int16>(o, 75, 75)) return JCGMisc;
                if (ValueInRange<Int16>(o, 76, 76)) return AUSMisc;
                if (ValueInRange<Int16>(o, 77, 77)) return FAAMisc;
                return Custom;
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Each property looks up its code on every read and returns null when that code was not
        /// loaded for this set, which ByCatalogType then passes on.
        /// </summary>
        public CodeInfo UKHO { get { return ByCode("101"); } }
        public CodeInfo Korea { get { return ByCode("102"); } }
        public CodeInfo Japan { get { return ByCode("103"); } }
        public CodeInfo Australia { get { return ByCode("104"); } }
        public CodeInfo US { get { return ByCode("105"); } }
        public CodeInfo Domestic { get { return ByCode("110"); } }
        public CodeInfo Foreign { get { return ByCode("120"); } }
        public CodeInfo UKHOMisc { get { return ByCode("130"); } }
        public CodeInfo KoreaMisc { get { return ByCode("140"); } }
        public CodeInfo JCGMisc { get { return ByCode("150"); } }
        public CodeInfo AUSMisc { get { return ByCode("160"); } }
        public CodeInfo FAAMisc { get { return ByCode("170"); } }

        /// <summary>
        /// 인벤토리 메시지 유형 코드 정보를 반환한다.
        /// </summary>
        public CodeInfo Inventory { get { return ByCode("201"); } }

        /// <summary>
        /// 공지 메시지 유형 코드 정보를 반환한다.
        /// </summary>
        public CodeInfo SysNotice { get { return ByCode("301"); } }
        /// <summary>
        /// 공지 메시지 유형 코드 정보를 반환한다.
        /// </summary>
        public CodeInfo CustNotice { get { return ByCode("304"); } }
        /// <summary>
        /// 공지 메시지 유형 코드 정보를 반환한다.
        /// </summary>
        public CodeInfo ShipNotice { get { return ByCode("305"); } }
        /// <summary>
        /// 공지 메시지 유형 코드 정보를 반환한다.
        /// </summary>
        public CodeInfo NoticeId { get { return ByCode("302"); } }
        /// <summary>
        /// 공지 메시지 유형 코드 정보를 반환한다.
        /// </summary>
        public CodeInfo NoticeFileId { get { return ByCode("303"); } }

        /// <summary>
        /// 패치 메시지 유형
        /// </summary>
        public CodeInfo SysPatch { get { return ByCode("401"); } }
        /// <summary>
        /// 패치 메시지 유형
        /// </summary>
        public CodeInfo CustPatch { get { return ByCode("402"); } }
        /// <summary>
        /// 패치 메시지 유형
        /// </summary>
        public CodeInfo ShipPatch { get { return ByCode("403"); } }

        /// <summary>
        /// Custom 메시지 유형
        /// </summary>
        public CodeInfo Custom { get { return ByCode("501"); } }
    }


    /// <summary>
    /// Process type codes reached by fixed three-digit code through ByCode on each access.
    /// </summary>
    public sealed class ProcTypeCodes : AbstractCodeTypes
    {
        internal ProcTypeCodes(string category, ICollection<CodeInfo> collection) : base(category, collection) { }

        public CodeInfo None { get { return ByCode("000"); } }
        public CodeInfo Prepared { get { return ByCode("100"); } }
        public CodeInfo Completed { get { return ByCode("200"); } }
        public CodeInfo Failed { get { return ByCode("300"); } }
    }
}
