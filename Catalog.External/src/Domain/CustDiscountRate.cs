/*
 * Holds one partner's discount settings (a code, a name, a use flag and a list of per-product-type
 * rates) in the NotifierObject storage, with XML attributes fixing the element order. Add,
 * AddRange, Remove and Find work together so that, when every entry goes through Add, the rate
 * list holds at most one entry per non-empty type, matched without regard to case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Feather.Core.Data;

namespace Catalog.External.Domain
{
    /// <summary>
    /// 提携先ディスカウント率情報を格納するクラスです。
    /// </summary>
    [Serializable, XmlType(Namespace = "http://catalog.torvelin.co.kr/2017/06/domain/erp")]
    public sealed class CustDiscountRate : NotifierObject
    {
        public CustDiscountRate()
        { 
        }

        /// <summary>
        /// Seeds storage with the code and name, using an empty string as the fallback value, and
        /// with an empty rate list.
        /// </summary>
        public CustDiscountRate(string code, string name)
        {
            this.Storage
                .SetWhenNull("code", code, string.Empty)
                .SetWhenNull("name", name, string.Empty)
                .SetWhenNull("items", new List<UnitDiscountRate>())
                ;
        }

        /// <summary>
        /// Assembly-internal copy constructor; all copying is left to the base class.
        /// </summary>
        internal CustDiscountRate(CustDiscountRate o) : base(o)
        { 
        }

        /// <summary>
        /// 製品タイプディスカウント率リストのコレクションに、
        /// 要素を追加する。
        /// </summary>
        /// <param name="item">製品タイプディスカウント率</param>
        /// <returns>提携先ディスカウント率情報</returns>
        public CustDiscountRate Add(UnitDiscountRate item)
        {
            // A null item is ignored and the instance is still returned, so chained calls keep
            // working.
            if (item == null) return this;
            // Any existing entry of the same type is dropped first, so the new item replaces it
            // and moves to the end. For example, with [AVCS, ADP], adding a rate of type "adp"
            // gives [AVCS, adp]. An item whose Type is null or empty never matches and is simply
            // appended.
            var r = Find(item.Type);
            if(r != null)
            {
                Remove(r);
            }
            this.Items.Add(item);
            return this;
        }

        /// <summary>
        /// 製品タイプディスカウント率リストのコレクションに、要素を複数追加する。
        /// </summary>
        /// <param name="collection">製品タイプディスカウント率リスト</param>
        /// <returns>提携先ディスカウント率情報</returns>
        public CustDiscountRate AddRange(ICollection<UnitDiscountRate> collection)
        {
            // Each element goes through Add, so if the collection repeats a type, the last one
            // wins.
            if (collection == null) return this;

            foreach (var l in collection)
            {
                this.Add(l);
            }
            return this;
        }

        /// <summary>
        /// 製品タイプディスカウント率リストのコレクションから、
        /// 要素を取り除く。
        /// </summary>
        /// <param name="item">製品タイプディスカウント率</param>
        /// <returns>製品タイプディスカウント率リストのコレクションから、要素を取り除いたら、true、取り除けなかったら、false</returns>
        public bool Remove(UnitDiscountRate item)
        {
            if (item == null) return false;

            return this.Items.Remove(item);
        }

        /// <summary>
        /// 提携先ディスカウント率情報から、製品タイプ名を条件
        /// に製品タイプディスカウント率リストのコレクションから、要素を取り除く。
        /// </summary>
        /// <param name="type">製品タイプ名</param>
        /// <returns>製品タイプディスカウント率リストのコレクションから、要素を取り除いたら、true、取り除けなかったら、false</returns>
        public bool Remove(String type)
        {
            // The type is resolved to an entry first because the underlying collection removes by
            // item, not by key.
            var o = this.Find(type);
            if (o == null) return false;

            return this.Remove(o);
        }

        /// <summary>
        /// 提携先ディスカウント率情報から、製品タイプ名を条件
        /// に製品タイプディスカウント率リストのコレクションから、
        /// 要素を検索して返却する。
        /// </summary>
        /// <param name="type">製品タイプ名</param>
        /// <returns>製品タイプディスカウント率</returns>
        public UnitDiscountRate Find(string type)
        {
            // A null or empty type returns null rather than matching entries that have an empty
            // type.
            if (string.IsNullOrEmpty(type)) return null;
            // Returns the first entry equal under invariant culture ignoring case; entries whose
            // Type is null never match.
            return this.Items.FirstOrDefault(item => type.Equals(item.Type, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// 提携先（顧客）コードを取得または設定する。
        /// </summary>
        [XmlElement("code", Order = 1)]
        public string Code { get { return this.Storage.Get<string>("code", string.Empty); } set { this.SetValue<CustDiscountRate>("code", value, o => o.Code); } }

        /// <summary>
        /// 提携先（顧客）名を取得または設定する。
        /// </summary>
        [XmlElement("name", Order = 2)]
        public string Name { get { return this.Storage.Get<string>("name", string.Empty); } set { this.SetValue<CustDiscountRate>("name", value, o => o.Name); } }

        /// <summary>
        /// 製品タイプディスカウント率リストのコレクションを返却する。
        /// </summary>
        [XmlArray("items", Order = 3), XmlArrayItem(ElementName = "item")]
        public ICollection<UnitDiscountRate> Items { get { return this.Storage.SetWhenNull("items", new List<UnitDiscountRate>()).Get<ICollection<UnitDiscountRate>>("items"); } set { this.SetValue<CustDiscountRate>("items", value, o => o.Items); } }

        /// <summary>
        /// この情報にディスカウント率を使用するかどうかを表す値を取得または
        /// 設定する。
        /// </summary>
        [XmlElement("use", Order = 4)]
        public bool UseDiscount { get { return this.Storage.Get<bool>("use", false); } set { this.SetValue<CustDiscountRate>("use", value, o => o.UseDiscount); } }
    }
}
