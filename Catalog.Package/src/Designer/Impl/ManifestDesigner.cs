/*
 * Owns one Manifest and the ManifestDesignerContext that every child designer receives, and is
 * created only through the static New and Load factories. BeginEntry hands out
 * PackageEntryDesigner objects that write straight into that same Manifest. Save serializes the
 * Manifest as XML to a validated transfer source.
 */
using System;
using Feather.Core.Net;
using Galtalix.Common.Utils;
using System.Xml.Serialization;

namespace Catalog.Package.Designer.Impl
{
    using Designer;

    public sealed class ManifestDesigner : IManifestDesigner
    {
        Manifest __manifest;
        ManifestDesignerContext __cxt;

        /// <summary>
        /// Maps the lwf prefix to the manifest's XML namespace, and both Save and Load use this
        /// mapping.
        /// </summary>
        static readonly Action<XmlSerializerNamespaces> __xns = (xns) =>
        {
            xns.Add("lwf", "http://www.galtalix.com/lwf/1.0.0.0");
        };

        private ManifestDesigner() : this(new Manifest()) { }

        private ManifestDesigner(Manifest manifest)
        {
            __manifest = manifest;
            // Child designers reach the manifest through this context as context.Manifest.
            __cxt = ManifestDesignerContext.New(this);
        }

        public IPackageEntry BeginEntry(string id)
        {
            // A null or empty id yields null instead of a designer. Otherwise the id is trimmed
            // before the entry is looked up or added.
            if (string.IsNullOrEmpty(id)) return null;
            PackageEntry entry = new PackageEntry() { Id = id.Trim() };
            return new PackageEntryDesigner(entry, __cxt);
        }

        public bool Save(INetworkTransferSource source)
        {
            if (null == source) return false;
            // Returns false for a null or invalid source and for any exception while serializing.
            // It returns true only after the stream is written and the serializer helper is
            // disposed.
            var validate = source.Validate();
            if (validate.Valid)
            {
                try
                {
                    using (var xml = XmlSerializerUtil<Manifest>
                        .New(__xns)
                        .ToStream(__manifest, source.GetStream())) { return true; }
                }
                catch (Exception) { }
            }
            return false;
        }

        public void Dispose()
        {
            try { __cxt.Dispose(); }
            catch { }
        }

        public Manifest Manifest { get { return __manifest; } }

        /// <returns>Failed if the the return value is null.</returns>
        public static IManifestDesigner Load(INetworkTransferSource source)
        {
            // Unlike Save, a null source throws here, while an invalid source, a failed read or a
            // null manifest returns null.
            if (null == source) throw new NullReferenceException();
            var validate = source.Validate();
            if (validate.Valid)
            {
                try
                {
                    using (var stm = source.GetStream())
                    {
                        Manifest manifest = XmlSerializerUtil<Manifest>.New(__xns).FromStream(stm);
                        if (null != manifest)
                            return new ManifestDesigner(manifest);
                    }
                }
                catch (Exception) { }
            }
            return null;
        }

        public static IManifestDesigner Load(Manifest manifest)
        {
            return new ManifestDesigner(manifest);
        }

        public static IManifestDesigner New()
        {
            return new ManifestDesigner();
        }

    }
}
