/*
 * Holds small serializable value types for catalog data: NoticeTarget pairs a category code with a
 * value, NeedFactor carries a factor string, a description and a source, and NeedFactorCollection
 * groups NeedFactor items. Each type implements ICloneable, and the collection's Clone calls each
 * element's Clone, so a cloned collection holds new NeedFactor objects rather than shared ones.
 * NeedFactor stores its description as a plain string and converts to and from CData only in the
 * Description property.
 */
using Galtalix.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace Catalog.Service.Domain
{
    [Serializable]
    public sealed class NoticeTarget : ICloneable
    {
        string __catcd;
        string __value;

        /// <summary>
        /// 직렬화를 위한 기본 생성자
        /// </summary>
        public NoticeTarget()
        {

        }

        /// <summary>
        /// NoticeTarget 개체를 생성합니다.
        /// </summary>
        /// <param name="catcd">카테고리 코드</param>
        /// <param name="value">대상이 될 값</param>
        public NoticeTarget(string catcd, string value)
        {
            this.__catcd = catcd;
            this.__value = value;
        }

        public override string ToString()
        {
            return string.Format("{0} | {1}", this.__catcd, this.__value);
        }

        public object Clone()
        {
            // The shallow copy shares the two string references, which is harmless because .NET
            // strings are immutable; setting a property on the copy only repoints the copy's own
            // field.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// 카테고리 코드 값을 가져오거나 설정합니다.
        /// </summary>
        public string CategoryCode {
            get {
                return this.__catcd;
            }
            set {
                this.__catcd = value;
            }
        }

        /// <summary>
        /// 요청 값을 가져오거나 설정합니다.
        /// </summary>
        public string Value {
            get {
                return this.__value;
            }
            set {
                this.__value = value;
            }
        }
    }

    /// <summary>
    /// 각종 필수데이터의 필수데이터 산정을 위한 인자값을 구현하는 개체 클래스 입니다.
    /// </summary>
    [Serializable]
    public sealed class NeedFactor : ICloneable
    {
        string __factor;
        string __desc;
        NeedFactorSource __src = NeedFactorSource.None;

        /// <summary>
        /// 직렬화를 위한 기본 생성자
        /// </summary>
        public NeedFactor()
        {

        }

        /// <summary>
        /// NeedFactor 개체를 생성합니다.
        /// </summary>
        /// <param name="factor"></param>
        /// <param name="desc"></param>
        /// <param name="src"></param>
        public NeedFactor(string factor, string desc, NeedFactorSource src = NeedFactorSource.None)
        {
            this.__factor = factor;
            this.__desc = desc;
            this.__src = src;
        }

        /// <summary>
        /// The Order values fix the element sequence XmlSerializer writes and expects: Factor, then
        /// Description, then Source.
        /// </summary>
        [XmlElement(Order = 1)]
        public string Factor
        {
            get
            {
                return this.__factor;
            }
            set
            {
                this.__factor = value;
            }
        }

        [XmlElement(Order = 2)]
        public CData Description
        {
            get
            {
                return (CData)this.__desc;
            }
            set
            {
                // A null CData is first replaced by one converted from an empty string, so the
                // cast back to string never receives null.
                this.__desc = (string)(value ?? (CData)string.Empty);
            }
        }

        [XmlElement(Order = 3)]
        public NeedFactorSource Source
        {
            get
            {
                return this.__src;
            }
            set
            {
                this.__src = value;
            }
        }

        public object Clone()
        {
            NeedFactor v = this.MemberwiseClone() as NeedFactor;
            v.__factor = this.__factor;
            v.__desc = this.__desc;
            v.__src = this.__src;

            return v;
        }
    }

    [Serializable]
    [XmlType(Namespace = "http://catalog.example/2017/05/catalogue/service")]
    public sealed class NeedFactorCollection : Collection<NeedFactor>, ICloneable
    {
        public NeedFactorCollection()
        {

        }

        /// <summary>
        /// Collection&lt;T&gt; wraps the given list without copying it, so later changes to that
        /// list show through this collection.
        /// </summary>
        public NeedFactorCollection(IList<NeedFactor> list)
            : base(list)
        {

        }

        public object Clone()
        {
            // Each element must be non-null, because its own Clone is called; the clones go into a
            // new list, so the result shares neither the list nor any NeedFactor with the
            // original.
            return new NeedFactorCollection(this.Items.Select(i => i.Clone() as NeedFactor).ToList());
        }
    }
}
