/*
 * Carries the answer to a version request: the version number, the requestor it answers, a
 * reference value and a success flag. Values live in CoreObject Storage and serialize as ordered
 * XML elements. The getters supply fallbacks, so a fresh instance reads Ref as -1 and Success as
 * true. Failure builds the negative case with a version of -1.
 */
using Feather.Core.Data;
using System;
using System.Xml.Serialization;

namespace Catalog.Service
{
    [Serializable, XmlType]
    public sealed class VersionResult : CoreObject
    {
        #region 생성자

        public VersionResult() { }

        internal VersionResult(int version, VersionRequestor requestor, bool success = true)
        {
            Storage.SetWhenNull(Key.Property.Version, version)
                   .SetWhenNull(Key.Property.Requestor, requestor)
                   .SetWhenNull(Key.Property.Success, success);
        }

        internal VersionResult(VersionResult o) : base(o)
        {
        }

        
        #endregion ME생성자


        #region 프로퍼티

        [XmlElement(Key.Property.Version, Order = 1)]
        public int Version
        {
            // The getter stores 0 first when no version is present and then reads it. Reading
            // Version on an empty result therefore writes 0 into Storage.
            get { return Storage.SetWhenNull(Key.Property.Version, 0).Get<int>(Key.Property.Version); }
            set { Storage.Set(Key.Property.Version, value); }
        }

        [XmlElement(Key.Property.Requestor, Order = 2)]
        public VersionRequestor Requestor
        {
            get { return Storage.Get<VersionRequestor>(Key.Property.Requestor); }
            // Unlike the other setters, this one goes through Storage.SetWhenNull rather than
            // Storage.Set.
            set { Storage.SetWhenNull(Key.Property.Requestor, value); }
        }

        [XmlElement(Key.Property.Ref, Order = 3)]
        public int Ref
        {
            get { return Storage.Get(Key.Property.Ref, -1); }
            // Values below -1 are clamped, so setting -5 stores -1, the same value the getter
            // returns when Ref is unset.
            set { Storage.Set(Key.Property.Ref, Math.Max(-1, value)); }
        }

        [XmlElement(Key.Property.Success, Order = 4)]
        public bool Success
        {
            // With no stored value this reads true, so a result counts as successful unless
            // Success is set to false.
            get { return Storage.Get(Key.Property.Success, true); }
            set { Storage.Set(Key.Property.Success, value); }
        }

        #endregion PMF

        #region 메소드

        /// <summary>
        /// The object initializer runs the parameterless constructor and then each setter. The
        /// result is Version -1, Ref -1 and Success false, with the requestor attached.
        /// </summary>
        public static VersionResult Failure(VersionRequestor requestor) { return new VersionResult { Version = -1, Requestor = requestor, Ref = -1, Success = false }; }

        #endregion 메소드
    }
}
