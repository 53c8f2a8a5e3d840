using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Feather.Core.Data;

namespace Catalog.Notice
{
    /// <summary>
    /// 알림 데이터를 정의합니다.
    /// </summary>
    [Serializable]
    [XmlType( Key.Type.Notice, Namespace = Key.Namespace.Default )]
    public sealed class Notice : NotifierObject
    {
       /// <summary>
       /// <inheritdoc />
       /// </summary>
       public Notice()
          : base()
       {
       }

       /// <summary>
       /// <inheritdoc />
       /// </summary>
       /// <param name="idx"> 키를 지정합니다. </param>
       /// <param name="content"> 알림 내용을 지정합니다. 
       /// <paramref name="content" /> 는 Null을 허용합니다. </param>
       /// <param name="coll"> 알림 파일 컬렉션을 지정합니다. 
       /// <paramref name="coll" /> 는 Null을 허용합니다. </param>
       public Notice( Int32 idx, NoticeContent content, NoticeFileCollection coll = null )
          : base()
       {
          // The constructor arguments go into storage the same way the matching property setters
          // would, and a null content or collection is stored as given.
          Storage
             .SetWhenNull( Key.Property.Idx, idx )
             .SetWhenNull( Key.Property.Content, content )
             .SetWhenNull( Key.Property.NoticeFileCollection, coll );
       }

       /// <summary>
       /// <inheritdoc />
       /// </summary>
       /// <param name="o"> 복사할 알림 데이터입니다. 
       /// <paramref name="o" /> 는 Null 허용합니다.</param>
       internal Notice( Notice o )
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
          return String.Format( "Idx={0} | Ver={1} | Content=[{2}]", Idx, Version, Content );
       }

       /// <summary>
       /// 알림 파일을 추가합니다.
       /// </summary>
       /// <param name="file"> 첨부 파일을 지정합니다. 
       /// <paramref name="file" /> 는 Null을 허용합니다. </param>
       /// <returns> 현재 알림 개체를 반환합니다. </returns>
       public Notice AddFile( NoticeFile file )
       {
          // A null file is ignored so that calls can be chained without checks.
          if ( file == null ) return this;

          // Removing any file with the same Idx first makes this a replace, so the list holds at
          // most one file per key. The new file goes at the end rather than taking the old file's
          // position.
          RemoveFile( file.Idx );
          Files.Add( file );
          return this;
       }

       /// <summary>
       /// 지정한 키의 알림 파일을 제거합니다.
       /// </summary>
       /// <param name="idx"> 알림 파일의 키입니다. </param>
       /// <returns>
       /// 성공하면 Ture; 그렇지 않으면 <c>false</c>.
       /// </returns>
       /// <remarks>
       /// 찾지 못하면 <c>false</c> 를 반환합니다.
       /// </remarks>
       public Boolean RemoveFile( Int32 idx )
       {
          // This returns false when no file has this key, because FindFile yields null.
          return RemoveFile( FindFile( idx ) );
       }

       /// <summary>
       /// 지정한 알림 파일을 제거합니다.
       /// </summary>
       /// <param name="file">제거할 알림 파일입니다. 
       /// <paramref name="file" /> 는 Null을 허용합니다. </param>
       /// <returns>
       /// 성공하면 Ture; 그렇지 않으면 <c>false</c>.
       /// </returns>
       public Boolean RemoveFile( NoticeFile file )
       {
          // Remove compares by Equals, so the file passed in must be the stored instance unless
          // equality is overridden.
          if ( file == null ) return false;

          return Files.Remove( file );
       }

       /// <summary>
       /// 지정한 키의 알림 파일을 찾아 반환합니다.
       /// </summary>
       /// <param name="idx"> 알림 파일의 키입니다. </param>
       /// <returns>
       /// 해당하는 알림 파일을 반환합니다.
       /// 찹지 못하면, <c>null</c> 을 반환합니다. 
       /// </returns>
       public NoticeFile FindFile( Int32 idx )
       {
          // SingleOrDefault throws InvalidOperationException if two files share the key. Keeping
          // keys unique through AddFile avoids this, but adding straight to Files bypasses that
          // rule.
          return Files
             .SingleOrDefault( f => f.Idx == idx );
       }

       /// <summary>
       /// 알림 키를 구합니다.
       /// </summary>
       [XmlAttribute( Key.Property.Idx )]
       public Int32 Idx
       {
          get
          {
             // A missing key is first stored as 0, so reading Idx on a new notice always returns
             // 0.
             return Storage
                .SetWhenNull( Key.Property.Idx, default(Int32) )
                .Get<Int32>( Key.Property.Idx );
          }
          set { SetValue<Notice>( Key.Property.Idx, value, o => o.Idx ); }
       }

       /// <summary>
       /// 알림 스키마 버전을 구합니다.
       /// </summary>
       [XmlAttribute( Key.Property.Version )]
       public Int32 Version
       {
          get { return Storage.Get( Key.Property.Version, default(Int32) ); }
          // Negative versions are clamped to zero; for example, setting -3 stores 0.
          set { SetValue<Notice>( Key.Property.Version, Math.Max( 0, value ), o => o.Version ); }
       }

       /// <summary>
       /// 알림 내용을 구합니다.
       /// </summary>
       /// <value>
       /// 알림 내용 <see cref="Catalog.Notice.NoticeContent" />입니다.
       /// </value>
       [XmlElement( Key.Property.Content, Order = 1 )]
       public NoticeContent Content
       {
          // This is null when no content was given. HasContent relies on that.
          get { return Storage.Get<NoticeContent>( Key.Property.Content ); }
          set { SetValue<Notice>( Key.Property.Content, value, o => o.Content ); }
       }

       /// <summary>
       /// 알림 파일 컬렉션을 구합니다.
       /// </summary>
       /// <value>
       /// 알림 파일 컬렉션 <see cref="NoticeFileCollection" />입니다.
       /// </value>
       [XmlArray( Key.Property.NoticeFileCollection, Order = 2 )]
       [XmlArrayItem( Key.Property.NoticeFile )]
       public NoticeFileCollection Files
       {
          get
          {
             // The getter creates and stores an empty collection on first read, so callers can
             // call Add without a null check.
             return Storage
                .SetWhenNull( Key.Property.NoticeFileCollection, new NoticeFileCollection() )
                .Get<NoticeFileCollection>( Key.Property.NoticeFileCollection );
          }
          set { SetValue<Notice>( Key.Property.NoticeFileCollection, value, o => o.Files ); }
       }

       /// <summary>
       /// 알림 내용 유무를 구합니다.
       /// </summary>
       [XmlIgnore]
       public Boolean HasContent
       {
          get { return Content != null; }
       }

       /// <summary>
       /// 알림 파일 유무를 구합니다.
       /// </summary>
       [XmlIgnore]
       public Boolean HasFiles
       {
          get { return Files != null && 0 < Files.Count; }
       }
    }
}
