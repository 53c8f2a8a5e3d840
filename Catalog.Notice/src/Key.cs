/*
 * Holds the string constants that the notice model uses as XML type, element and attribute names
 * and, for Property, also as keys into each object's Storage. Each Property value serves both
 * uses, so renaming one changes the serialized XML and the stored key together.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace Catalog.Notice
{
    /// <summary>
    /// Key 상수를 정의합니다.
    /// </summary>
    sealed class Key
    {
       /// <summary>
       /// Type 상수를 정의합니다.
       /// </summary>
       public sealed class Type
       {
          public const String Metadata = "meta";
          public const String NoticeBundle = "bundle";
          public const String Notice = "notice";
          public const String NoticeCollection = "notices";
          public const String Content = "content";
          public const String NoticeFile = "file";
          public const String NoticeFileCollection = "files";
       }

       /// <summary>
       /// Property 상수를 정의합니다.
       /// </summary>
       public sealed class Property
       {
          /// <summary>
          /// Notice and NoticeFile store and serialize their key under this name, and FindFile and
          /// FindNotice match items on the value read back from it.
          /// </summary>
          public const String Idx = "idx";
          public const String Body = "body";
          public const String Content = "content";
          public const String CustCode = "cust-code";
          public const String FileName = "file";
          public const String FileSize = "size";
          public const String Metadata = "meta";
          public const String MimeType = "mime-type";
          public const String Name = "display-name";
          public const String Notice = "notice";
          public const String NoticeCollection = "notices";
          public const String NoticeFile = "notice-file";
          public const String NoticeFileCollection = "notice-files";
          public const String OwnCode = "own-code";
          public const String TypeCode = "type-code";
          public const String RegId = "reg-id";
          public const String RegIP = "ip";
          public const String RegDate = "reg-date";
          public const String RefId = "ref-id";
          public const String Subject = "subject";
          public const String State = "state";
          /// <summary>
          /// Metadata reads this key with a default of 1 and Notice with a default of 0. Notice's
          /// setter clamps negative values, so -3 is stored as 0.
          /// </summary>
          public const String Version = "version";
       }

       /// <summary>
       /// Namespace 를 상수를 정의합니다.
       /// </summary>
       public static class Namespace
       {
          /// <summary>
          /// Each serializable notice type declares this namespace, so changing it moves all
          /// serialized notice XML into a different namespace.
          /// </summary>
          public const String Default = @"http://catalog.example/2017/05/notice";
          public const String LWF = @"http://www.galtalix.com/lwf/1.0.0.0";
       }
    }
}
