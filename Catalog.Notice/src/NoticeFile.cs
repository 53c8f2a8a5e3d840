using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Galtalix.Core;
using Feather.Core.Data;

namespace Catalog.Notice
{
    /// <summary>
    /// 직렬화 가능한 알림 파일 클래스입니다.
    /// </summary>
    [Serializable]
    [XmlType( Namespace = Key.Namespace.Default )]
    public sealed class NoticeFile : NotifierObject, IDataState
    {
       /// <summary>
       /// <inheritdoc />
       /// </summary>
       public NoticeFile()
          : base()
       {
       }

       /// <summary>
       /// <inheritdoc />
       /// </summary>
       /// <param name="o"> 복사할 알림 파일입니다. 
       /// <paramref name="o" /> 는 Null 허용합니다.</param>
       internal NoticeFile( NoticeFile o )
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
          // This shows the key, file name and size, separated by "|".
          return String.Format( "{0} | {1} | {2}", Idx, FileName, FileSize );
       }

       /// <summary>
       /// 일련번호를 구합니다.
       /// </summary>
       [XmlAttribute( Key.Property.Idx )]
       public Int32 Idx
       {
          get
          {
             // An unset key reads as 0. Several new files all carry key 0 until they are assigned
             // one, so AddFile will replace them with each other.
             return Storage
                .SetWhenNull( Key.Property.Idx, default(Int32) )
                .Get<Int32>( Key.Property.Idx );
          }
          set { SetValue<NoticeFile>( Key.Property.Idx, value, o => o.Idx ); }
       }

       /// <summary>
       /// 저장소 키를 구합니다.
       /// </summary>
       /// <value>
       /// 저장소 키 <see cref="String" />입니다.
       /// </value>
       [XmlAttribute( Key.Property.RefId )]
       public String RefId
       {
          get { return Storage.Get<String>( Key.Property.RefId ); }
          set { SetValue<NoticeFile>( Key.Property.RefId, value, o => o.RefId ); }
       }

       /// <summary>
       /// 파일 명칭을 저장합니다.
       /// </summary>
       [XmlAttribute( Key.Property.Name )]
       public String Name
       {
          get { return Storage.Get<String>( Key.Property.Name ); }
          set { SetValue<NoticeFile>( Key.Property.Name, value, o => o.Name ); }
       }

       /// <summary>
       /// 파일 MIME 형식을 구합니다.
       /// </summary>
       [XmlAttribute( Key.Property.MimeType )]
       public String MimeType
       {
          get { return Storage.Get<String>( Key.Property.MimeType ); }
          set { SetValue<NoticeFile>( Key.Property.MimeType, value, o => o.MimeType ); }
       }

       /// <summary>
       /// 파일 크기를 구합니다.
       /// </summary>
       [XmlAttribute( Key.Property.FileSize )]
       public Int32 FileSize
       {
          // An unset size reads as 0.
          get { return Storage.Get( Key.Property.FileSize, default(Int32) ); }
          set { SetValue<NoticeFile>( Key.Property.FileSize, value, o => o.FileSize ); }
       }

       /// <summary>
       /// 데이터 상태를 구합니다.
       /// </summary>
       /// <value>
       /// 데이터 상태 <see cref="DataState" />입니다. 기본값은 
       /// <see cref="DataState.Unchanged" />입니다.
       /// </value>
       [XmlAttribute( Key.Property.State )]
       public DataState State
       {
          get
          {
             return Storage
                .SetWhenNull( Key.Property.State, default( DataState ) )
                .Get<DataState>( Key.Property.State );
          }
          set { SetValue<NoticeFile>( Key.Property.State, value, o => o.State ); }
       }

       /// <summary>
       /// 파일 명칭을 구합니다.
       /// </summary>
       [XmlAttribute( Key.Property.FileName )]
       public String FileName
       {
          get { return Storage.Get<String>( Key.Property.FileName ); }
          set { SetValue<NoticeFile>( Key.Property.FileName, value, o => o.FileName ); }
       }

       /// <summary>
       /// 등록자 체번을 구합니다.
       /// </summary>
       [XmlElement( Key.Property.RegId, Order = 1 )]
       public CData RegId
       {
          get { return Storage.Get<CData>( Key.Property.RegId ); }
          set { SetValue<NoticeFile>( Key.Property.RegId, value, o => o.RegId ); }
       }

       /// <summary>
       /// 등록자 인터넷 IP 주소를 구합니다.
       /// </summary>
       [XmlElement( Key.Property.RegIP, Order = 2 )]
       public String RegIP
       {
          get { return Storage.Get<String>( Key.Property.RegIP ); }
          set { SetValue<NoticeFile>( Key.Property.RegIP, value, o => o.RegIP ); }
       }

       /// <summary>
       /// 등록 일시를 구합니다.
       /// </summary>
       [XmlElement( Key.Property.RegDate, Order = 3 )]
       public DateTime? RegDate
       {
          get { return Storage.Get<DateTime?>( Key.Property.RegDate ); }
          set { SetValue<NoticeFile>( Key.Property.RegDate, value, o => o.RegDate ); }
       }
    }
}
