/*
 * String constants for the XML type names, XML namespaces and storage keys that the service's
 * serializable objects share. The same constant serves as both the storage key and the XML
 * attribute or element name, so changing a value changes the serialized form as well as where
 * values are stored.
 */
using System;

namespace Catalog.Service
{
    internal class Key
    {
        #region 형식

        public sealed class Type
        {
            public const String VersionRequestor = "version-requestor";
            public const String VersionResult = "version-result";
            /// <summary>
            /// VersionRequestor uses this constant as both its storage key and its XML element name
            /// for the holder.
            /// </summary>
            public const String Holder = "holder";
        }

        #endregion 형식

        #region 이름공간

        public static class Namespace
        {
            public const String Default = "http://catalog.torvelin.example/2017/05/catalogue/service";
            public const string LWF = "http://www.galtalix.com/lwf/1.0.0.0";
        }

        #endregion 이름공간

        #region 속성

        /// <summary>
        /// These keys are used by VersionRequestor and VersionResult, both for Storage lookups and
        /// for XML names.
        /// </summary>
        public sealed class Property
        {
            public const String CustCode = "cust-code";
            public const String Holder = "holder";
            public const String HolderId = "holder-id";
            public const String IP = "ip";
            public const String RegDate = "reg-date";
            public const String Requestor = "requestor";
            public const String Ref = "ref";
            public const String Success = "success";
            public const String TypeCode = "type-code";
            public const String UserTypeCode = "user-type-code";
            public const String Version = "version";
        }

        #endregion 속성
    }
}
