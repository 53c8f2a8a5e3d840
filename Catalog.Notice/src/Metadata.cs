using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Feather.Core.Data;

namespace Catalog.Notice
{
    /// <summary>
    /// 알림 패키지에 대한 메타데이터 클래스입니다.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = Key.Namespace.Default)]
    public sealed class Metadata : NotifierObject
    {
       /// <summary>
       /// <inheritdoc />
       /// </summary>
       public Metadata()
          : base()
       {
       }

       /// <summary>
       /// <inheritdoc />
       /// </summary>
       /// <param name="meta"> 복사할 알림 메타데이터입니다. 
       /// <paramref name="meta" /> 는 Null 허용합니다.</param>
       internal Metadata( Metadata meta ) 
          : base( meta )
       {
       }

       /// <summary>
       /// 스키마 버전을 구합니다.
       /// </summary>
       /// <value>
       /// 1 이 기본값입니다.
       /// </value>
       [XmlAttribute( Key.Property.Version )]
       [DefaultValue( default(Int32) )]
       public Int32 Version
       {
          // An unset version reads as 1, not 0, so a new bundle reports schema version 1 before
          // anything is assigned.
          get { return Storage.Get( Key.Property.Version, 1 ); }
          set { Storage.Set( Key.Property.Version, value ); }
       }
    }
}
