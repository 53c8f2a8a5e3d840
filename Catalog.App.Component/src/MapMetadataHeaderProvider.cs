/*
 * Chooses and implements fillers that complete a map metadata header in place and return the same
 * instance. GetBuilder returns the stream builder filler on every call; GetResolver returns the
 * stream resolver for Vendor.Internal and the vendor resolver for any other vendor. The builder
 * direction turns category and type codes into names plus the byte values stored in the header.
 * The stream resolver reverses this from those bytes, while the vendor resolver starts from tags.
 * A lookup that finds nothing leaves the matching fields as they were.
 */
using Catalog.Code;
using Catalog.Map;
using Catalog.Map.Model;
using Catalog.Map.Resolver;
using Feather.Messaging;
using System;

namespace Catalog.App.Component
{
    #region >>> MapMetadataHeaderProvider <<<
    public sealed class MapMetadataHeaderProvider : IMapMetadataHeaderProvider
    {
        #region >>> ctor <<<
        private readonly CatalogCodes __codes;

        private MapMetadataHeaderProvider(CatalogCodes codes)
        {
            __codes = codes;
        }

        public static MapMetadataHeaderProvider New(CatalogCodes codes)
        {
            return new MapMetadataHeaderProvider(codes);
        }
        #endregion

        public IMapMetadataHeader GetBuilder(Vendor vendor)
        {
            return new StreamMapBuilderMetadataInfo(__codes);
        }

        public IMapMetadataHeader GetResolver(Vendor vendor, ResolverInput input)
        {
            if (vendor == Vendor.Internal)
            {
                return new StreamMapResolverMetadataInfo(__codes);
            }
            return new VendorMapResolverMetadataInfo(__codes);
        }
    }

    internal sealed class StreamMapBuilderMetadataInfo : IMapMetadataHeader
    {
        #region >>> ctor <<<
        private readonly CatalogCodes __codes;

        public StreamMapBuilderMetadataInfo(CatalogCodes codes)
        {
            __codes = codes;
        }
        #endregion

        #region << IMapMetadataHeader >>
        public MapMetadataHeader SetHeader(MapMetadataHeader info)
        {
            var _data = info.Data;
            // Code to entry: sets the category name and the numeric value carried in the header.
            var _c = __codes.MapTypes.ByCode(_data.CategoryCode);
            if (_c != null)
            {
                info.Data.Category = _c.Name;
                // Convert.ToByte throws when the entry value cannot fit in 0..255, and that
                // exception leaves SetHeader.
                info.CategoryVal = Convert.ToByte(_c.Value);
            }
            var _t = __codes.CatalogMediaTypes.ByCode(_data.TypeCode);
            if (_t != null)
            {
                info.Data.Type = _t.Name;
                // The media type value is read as a single character and stored as its low byte,
                // e.g. 'A' becomes 65.
                info.TypeVal = (byte)Convert.ToChar(_t.Value);
            }
            return info;
        }
        #endregion
    }

    internal sealed class StreamMapResolverMetadataInfo : IMapMetadataHeader
    {
        #region >>> ctor <<<
        private readonly CatalogCodes __codes;

        public StreamMapResolverMetadataInfo(CatalogCodes codes)
        {
            __codes = codes;
        }
        #endregion

        #region << IMapMetadataHeader >>
        public MapMetadataHeader SetHeader(MapMetadataHeader info)
        {
            var _data = info.Data;
            // Reverses the builder: the stored byte is looked up as a value to recover name and
            // code.
            var _c = __codes.MapTypes.ByValue<byte>(info.CategoryVal);
            if (_c != null)
            {
                _data.Category = _c.Name;
                _data.CategoryCode = _c.Code;
            }
            // Byte back to char, matching the builder's char-to-byte step, e.g. 65 looks up 'A'.
            var _t = __codes.CatalogMediaTypes.ByValue<char>((char)info.TypeVal);
            if (_t != null)
            {
                _data.Type = _t.Name;
                _data.TypeCode = _t.Code;
            }
            return info;
        }
        #endregion
    }

    internal sealed class VendorMapResolverMetadataInfo : IMapMetadataHeader
    {
        #region >>> ctor <<<
        private readonly CatalogCodes __codes;
        private readonly IIssuer __issuer = new ReferenceTagIssuer();

        public VendorMapResolverMetadataInfo(CatalogCodes codes)
        {
            __codes = codes;
        }
        #endregion

        #region << IMapMetadataHeader >>
        public MapMetadataHeader SetHeader(MapMetadataHeader info)
        {
            // Here Type holds a vendor tag on entry, which is replaced by the catalog name, code
            // and value.
            var _type = __codes.CatalogMediaTypes.ByTag(info.Data.Type);
            if (_type != null)
            {
                info.Data.Type = _type.Name;
                info.Data.TypeCode = _type.Code;
                info.TypeVal = (byte)Convert.ToChar(_type.Value);
            }
            // This must run after the type step, because the composite tag reads TypeVal, which
            // that step has just set.
            var _cate = __codes.MapTypes.ByTag(__issuer.Issue(info));
            if (_cate != null)
            {
                info.Data.Category = _cate.Name;
                info.Data.CategoryCode = _cate.Code;
                info.CategoryVal = Convert.ToByte(_cate.Value);
            }
            return info;
        }
        #endregion

        #region >>> ReferenceTagIssuer <<<
        private class ReferenceTagIssuer : IIssuer
        {
            public string Issue(object obj)
            {
                var _info = obj as MapMetadataHeader;
                // Builds "Category:TypeChar[:Tag]", e.g. Category "Chart", TypeVal 65 and Tag "X"
                // give "Chart:A:X", and with an empty Tag give "Chart:A"; anything that is not a
                // header gives an empty string.
                return _info == null
                    ? string.Empty
                    : string.Format("{0}:{1}", _info.Data.Category, (char)_info.TypeVal)
                        + (string.IsNullOrEmpty(_info.Tag) ? string.Empty : ":" + _info.Tag);
            }
        }
        #endregion
    }
    #endregion
}
