using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Galtalix.Core;
using Feather.Core.Data;

namespace Catalog.Notice
{
    /// <summary>
    /// 알림 내용 데이터를 정의합니다.
    /// </summary>
    [Serializable]
    [XmlType( Key.Type.Content, Namespace = Key.Namespace.Default )]
    public sealed class NoticeContent : NotifierObject, IDataState
    {
       /// <summary>
       /// <inheritdoc />
       /// </summary>
       public NoticeContent()
          : base()
       {
       }

       /// <summary>
       /// <inheritdoc />
       /// </summary>
       /// <param name="o"> 복사할 알림 내용입니다. 
       /// <paramref name="o" /> 는 Null 허용합니다.</param>
       public NoticeContent( NoticeContent o )
          : base( o )
       {
       }

       /// <summary>
       /// <inheritdoc />
       /// </summary>
       /// <returns>
       /// 현재 <see cref="T:System.String" /> 개체를 나타내는 
       /// <see cref="T:System.String" /> 개체입니다.
       /// </returns>
       public override string ToString()
       {
          return String.Format( "Type={0} | Cust={1} | {2}", TypeCode, CustCode, Subject );
       }

       /// <summary>
       /// 사업장 종류 코드를 구합니다.
       /// </summary>
       [XmlAttribute( Key.Property.OwnCode )]
       public String TypeCode
       {
          // This property is stored and serialized under the own-code key, not the type-code key,
          // so the XML attribute is "own-code".
          get { return Storage.Get<String>( Key.Property.OwnCode ); }
          set { SetValue<NoticeContent>( Key.Property.OwnCode, value, o => o.TypeCode ); }
       }

       /// <summary>
       /// 회웅사 코드를 구합니다.
       /// </summary>
       [XmlAttribute( Key.Property.CustCode )]
       public String CustCode
       {
          get { return Storage.Get<String>( Key.Property.CustCode ); }
          set { SetValue<NoticeContent>( Key.Property.CustCode, value, o => o.CustCode ); }
       }

       /// <summary>
       /// 알림 제목을 구하거나 설정합니다.
       /// </summary>
       [XmlElement( Key.Property.Subject, Order = 1 )]
       public CData Subject
       {
          // Subject, body and registrant ID are CData, so free text goes into the XML as character
          // data.
          get { return Storage.Get<CData>( Key.Property.Subject ); }
          set { SetValue<NoticeContent>( Key.Property.Subject, value, o => o.Subject ); }
       }

       /// <summary>
       /// 알림 한글 내용을 구하거나 설정합니다.
       /// </summary>
       [XmlElement( Key.Property.Body, Order = 2 )]
       public CData Body
       {
          get { return Storage.Get<CData>( Key.Property.Body ); }
          set { SetValue<NoticeContent>( Key.Property.Body, value, o => o.Body ); }
       }

       /// <summary>
       /// 등록자 체번을 구합니다.
       /// </summary>
       [XmlElement( Key.Property.RegId, Order = 3 )]
       public CData RegId
       {
          get { return Storage.Get<CData>( Key.Property.RegId ); }
          set { SetValue<NoticeContent>( Key.Property.RegId, value, o => o.RegId ); }
       }

       /// <summary>
       /// 등록자 인터넷 IP 주소를 구합니다.
       /// </summary>
       [XmlElement( Key.Property.RegIP, Order = 4 )]
       public String RegIP
       {
          get { return Storage.Get<String>( Key.Property.RegIP ); }
          set { SetValue<NoticeContent>( Key.Property.RegIP, value, o => o.RegIP ); }
       }

       /// <summary>
       /// 등록 일시를 구합니다.
       /// </summary>
       [XmlElement( Key.Property.RegDate, Order = 5 )]
       public DateTime? RegDate
       {
          // A null date means the registration time is unknown, and the element is left out of the
          // XML.
          get { return Storage.Get<DateTime?>( Key.Property.RegDate ); }
          set { SetValue<NoticeContent>( Key.Property.RegDate, value, o => o.RegDate ); }
       }

       /// <summary>
       /// 데이터 상태를 구합니다.
       /// </summary>
       /// <value>
       /// 데이터 상태 <see cref="DataState" />입니다. 기본값은 
       /// <see cref="DataState.Unchanged" />입니다.
       /// </value>
       [XmlElement( Key.Property.State, Order = 6 )]
       public DataState State
       {
          get
          {
             // A missing state is stored as the enum's default value on first read.
             return Storage
                .SetWhenNull( Key.Property.State, default( DataState ) )
                .Get<DataState>( Key.Property.State );
          }
          set { SetValue<NoticeContent>( Key.Property.State, value, o => o.State ); }
       }
    }
}
