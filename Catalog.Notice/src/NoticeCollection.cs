using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Feather.Core.Data;

namespace Catalog.Notice
{
    /// <summary>
    /// 직렬화가 가능한 알림 컬렉션 클래스입니다.
    /// </summary>
    [Serializable]
    [XmlType( Key.Type.NoticeCollection, Namespace = Key.Namespace.Default )]
    public sealed class NoticeCollection : Collection<Notice>, ICloneable
    {
       /// <summary>
       /// <inheritdoc />
       /// </summary>
       public NoticeCollection()
          : base()
       {
       }

       /// <summary>
       /// <inheritdoc />
       /// </summary>
       /// <param name="list"> 복사할 데이터를 지정합니다. </param>
       public NoticeCollection( List<Notice> list )
          : base( list )
       {
       }
       
       /// <summary>
       /// <inheritdoc />
       /// </summary>
       /// <returns>
       /// 현재 복사본의 데이터입니다.
       /// </returns>
       /// <remarks>
       /// <para>
       /// 복사본은 각 항목 개체별로 별도의 복사본을 추가합니다.
       /// </para>
       /// <para>
       /// 복사할 개체가 Null 허용 또는 관계 무결성 검사 제약 조건(<c>CCC</c>)이 있는 경우
       /// 복사본인 개체를 추가할 수 없을 수도 있습니다.
       /// </para>
       /// </remarks>
       public Object Clone()
       {
          // Each notice is cloned into a new list, so the copy shares no items with this
          // collection. If Clone returns something other than a Notice, the "as" cast leaves a
          // null entry.
          return new NoticeCollection(
             Items
             .Select( i => i.Clone() as Notice )
             .ToList() );
       }
    }
}
