using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Feather.Core.Data;

namespace Catalog.Notice
{
    /// <summary>
    /// 알림 번들을 정의합니다.
    /// </summary>
    [Serializable]
    [XmlRoot( Key.Type.NoticeBundle, Namespace = Key.Namespace.Default )]
    public sealed class NoticeBundle : NotifierObject
    {
       /// <summary>
       /// <inheritdoc />
       /// </summary>
       public NoticeBundle()
          : base()
       {
       }

       /// <summary>
       /// <inheritdoc />
       /// </summary>
       /// <param name="coll"> 알림 컬렉션을 지정합니다. 
       /// <paramref name="coll" /> 는 Null을 허용합니다. </param>
       public NoticeBundle( NoticeCollection coll )
          : base()
       {
          Storage
             .SetWhenNull( Key.Property.NoticeCollection, coll );
       }

       /// <summary>
       /// <inheritdoc />
       /// </summary>
       /// <param name="o"> 복사할 알림 패키지입니다. 
       /// <paramref name="o" /> 는 Null 허용합니다.</param>
       internal NoticeBundle( NoticeBundle o )
          : base( o )
       {
       }       

       /// <summary>
       /// 알림을 추가합니다.
       /// </summary>
       /// <param name="notice"> 알림을 지정합니다. 
       /// <paramref name="notice" /> 는 Null을 허용합니다. </param>
       /// <returns> 현재 알림 컬렉션 개체를 반환합니다. </returns>
       public NoticeBundle AddNotice( Notice notice )
       {
          // Unlike AddFile, this does not drop an existing notice with the same Idx, so duplicate
          // keys can be added here.
          if ( notice == null ) return this;

          Notices.Add( notice );
          return this;
       }

       /// <summary>
       /// 알림을 제거합니다.
       /// </summary>
       /// <param name="idx"> 알림 키입니다. </param>
       /// <returns>
       /// 성공하면 Ture; 그렇지 않으면 <c>false</c>.
       /// </returns>
       /// <remarks>
       /// 찾지 못하면 <c>false</c> 를 반환합니다.
       /// </remarks>
       public Boolean RemoveNotice( Int32 idx )
       {
          // This returns false when no notice has the key. With duplicate keys only the entry of
          // the highest version is removed.
          return RemoveNotice( FindNotice( idx ) );
       }

       /// <summary>
       /// 지정한 알림을 제거합니다.
       /// </summary>
       /// <param name="notice"> 알림을 지정합니다. 
       /// <paramref name="notice" /> 는 Null을 허용합니다. </param>
       /// <returns>
       /// 성공하면 Ture; 그렇지 않으면 <c>false</c>.
       /// </returns>
       public Boolean RemoveNotice( Notice notice )
       {
          if ( notice == null ) return false;

          return Notices.Remove( notice );
       }

       /// <summary>
       /// 지정한 키의 알림을 찾아 반환합니다.
       /// </summary>
       /// <param name="idx"> 알림 키입니다. </param>
       /// <returns>
       /// 해당하는 알림을 반환합니다.
       /// 찹지 못하면, <c>null</c> 을 반환합니다. 
       /// </returns>
       public Notice FindNotice( Int32 idx )
       {
          // A bundle may hold one notice under several versions (one per relation row); the
          // highest version is returned, as it is the one the ship applies last.
          return Notices
             .Where( n => n.Idx == idx )
             .OrderByDescending( n => n.Version )
             .FirstOrDefault();
       }

       /// <summary>
       /// 알림 스키마 버전을 구하거나 설정합니다.
       /// </summary>
       [XmlIgnore]
       public Int32 Version
       {
          get
          {
             // Reading this creates the metadata on demand, so an empty bundle reports version 1.
             return Metadata.Version;
          }

          set
          {
             Metadata.Version = value;
          }
       }

       /// <summary>
       /// 알림 메타데이터를 구합니다.
       /// </summary>
       [XmlElement( Key.Type.Metadata, Order = 1 )]
       public Metadata Metadata
       {
          get
          {
             // On first read, an empty Metadata is stored, so Version never fails on a null.
             return Storage
                .SetWhenNull( Key.Property.Metadata, new Metadata() )
                .Get<Metadata>( Key.Property.Metadata );
          }
          set { SetValue<NoticeBundle>( Key.Property.Metadata, value, o => o.Metadata ); }
       }

       /// <summary>
       /// 알림 컬렉션을 구합니다.
       /// </summary>
       /// <value>
       /// 알림 컬렉션 <see cref="NoticeCollection" />입니다.
       /// </value>
       [XmlArray( Key.Property.NoticeCollection, Order = 2 )]
       [XmlArrayItem( Key.Property.Notice )]
       public NoticeCollection Notices
       {
          get
          {
             // On first read, an empty collection is stored, so AddNotice works on a bundle built
             // with the parameterless constructor.
             return Storage
                .SetWhenNull( Key.Property.NoticeCollection, new NoticeCollection() )
                .Get<NoticeCollection>( Key.Property.NoticeCollection );
          }
          set { SetValue<NoticeBundle>( Key.Property.NoticeCollection, value, o => o.Notices ); }
       }

       /// <summary>
       /// 알림 유무를 구합니다.
       /// </summary>
       [XmlIgnore]
       public Boolean HasNotices
       {
          get { return Notices != null && 0 < Notices.Count; }
       }
    }
}
