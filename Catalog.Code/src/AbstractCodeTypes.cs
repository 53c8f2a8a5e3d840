/*
 * Holds one category's code rows, keyed by upper-cased code, and answers lookups by code, tag or
 * value. It also offers membership and numeric-range checks on a CodeInfo. Derived code sets pass
 * their category and rows to the constructor, then build named properties and predicates on
 * ByCode, IsCode, IsCategory and ValueInRange. Code lookups hit the dictionary directly, while tag
 * and value lookups scan every row and return the first match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Catalog.Code
{
    /// <summary>
    /// [DataCatalog] 시스템에서 관리하는 코드의 기본적인 검증 기능을 제공한다.
    /// </summary>
    public abstract class AbstractCodeTypes : ICodeTypes
    {
        protected internal enum Types : byte
        {
            Code = 0, Tag, Value
        }

        /// <summary>
        /// 초기화 루틴을 수행한다
        /// </summary>
        /// <param name="category">코드를 분류하는 대상 범주값(Code Category)</param>
        /// <param name="collection">인덱스를 구축할 코드 정보 컬렉션</param>
        protected AbstractCodeTypes(string category, ICollection<CodeInfo> collection)
        {
            __category = category.Trim();
            // Keys are upper-cased so ByCode can match without regard to case; two rows whose
            // codes differ only by case make ToDictionary throw ArgumentException.
            __indexes = collection.ToDictionary(c => c.Code.ToUpperInvariant(), c => c);
        }

        protected internal bool IsCategory(CodeInfo info)
        {
            return info != null && __category.Equals(info.CategoryCode, StringComparison.InvariantCultureIgnoreCase);
        }


        /// <summary>
        /// True only when info is in this category and the row found for value (by code, tag or
        /// value) has the same code as info. For example, IsCode(x, "101") with x.Code "101" in
        /// this category is true, while a value that finds no row gives false.
        /// </summary>
        protected internal bool IsCode(CodeInfo info, String value, Types type = Types.Code)
        {
            if (info == null || !Category.Equals(info.CategoryCode, StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            CodeInfo target;
            switch (type)
            {
                case Types.Tag: target = ByTag(value); break;
                case Types.Value: target = ByValue(value); break;
                default: target = ByCode(value); break;
            }

            if (target == null)
            {
                return false;
            }

            return target.Code.Equals(info.Code, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Converts info.Value to T and checks from &lt;= value &lt;= to, both ends inclusive. A
        /// null info, a non-numeric value or one outside T's range ("300" for Byte) throws inside
        /// the try and yields false.
        /// </summary>
        protected internal bool ValueInRange<T>(CodeInfo info, T from, T to) where T : IComparable
        {
            try
            {
                T value = (T)Convert.ChangeType(info.Value, typeof(T));
                return 0 >= from.CompareTo(value) && 0 <= to.CompareTo(value);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public CodeInfo ByTag(string tag)
        {
            if (String.IsNullOrEmpty(tag))
            {
                return null;
            }

            tag = tag.Trim().ToUpperInvariant();
            // Only the argument is trimmed; stored tags are upper-cased but not trimmed before
            // comparing.
            return __indexes.Values.Where(v => v.Tag != null && v.Tag.ToUpperInvariant().Equals(tag)).FirstOrDefault();
        }

        public CodeInfo ByCode(string code)
        {
            if (String.IsNullOrEmpty(code))
            {
                return null;
            }

            code = code.Trim().ToUpperInvariant();
            return __indexes.ContainsKey(code) ? __indexes[code] : null;
        }
        public CodeInfo ByValue<T>(T value)
        {
            if (value == null)
            {
                return null;
            }

            String v = value.ToString().ToUpperInvariant();
            return __indexes.Values.Where(vv => vv.Value != null && vv.Value.ToUpperInvariant().Equals(v)).FirstOrDefault();
        }


        readonly string __category;
        readonly IDictionary<string, CodeInfo> __indexes = new Dictionary<string, CodeInfo>();

        public string Category { get { return __category; } }
        public ICollection<CodeInfo> Infos { get { return __indexes.Values; } }
        protected internal IDictionary<String, CodeInfo> Indexes { get { return __indexes; } }
    }
}
