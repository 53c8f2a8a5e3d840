/*
 * Writes an InventoryBundle as a flat binary record stream into the stream obtained from the
 * INetworkTransferSource given at construction. Build validates the source first and returns null
 * if it is invalid. Otherwise it writes one record per item and rewinds the stream when it can
 * seek. The record layout must match what InventoryResolver.GetItem reads, field for field.
 */
namespace Catalog.Inventory
{
    using Galtalix.Core;
    using Feather.Core;
    using Feather.Core.Net;
    using Feather.Messaging;
    using System;
    using System.IO;
    using System.Text;

    public sealed class InventoryBuilder : IBuilder<InventoryBundle, Stream>
    {
        #region Static Variables

        /// <summary>
        /// Marker byte written after each record; InventoryResolver checks for the same value to
        /// confirm that it read the record in step.
        /// </summary>
        private static readonly byte TERMINATOR = 1;

        #endregion

        #region Private Variables

        private readonly INetworkTransferSource __src;
        private readonly ILogger __logger;

        #endregion

        //
        //
        #region Constructors

        public InventoryBuilder(INetworkTransferSource source, ILogger logger = null)
        {
            __src = source;
            __logger = logger;
        }

        #endregion

        //
        //
        #region Builder... Functions

        public Stream Build(InventoryBundle input)
        {
            // Validation comes before any write, so nothing is written into the stream of an
            // invalid source.
            var r = __src.Validate();

            if (!r.Valid)
            {
                if (null != __logger)
                {
                    __logger.Trace(__src.ToString());
                }
                return null;
            }

            var dst = __src.GetStream();
            // The writer is not disposed here, which leaves the returned stream open for the
            // caller.
            var wr = new BinaryWriter(dst, Encoding.UTF8);

            foreach (Inventory i in input.Items)
            {
                // Record layout: eight length-prefixed UTF-8 strings (item code, scale, name,
                // category code, value 1 to 3, edition), a 4-byte version, one state byte, the use
                // string, then the terminator. Null strings become empty, so "A1" is written as a
                // length byte 2 and two bytes, and a null as a single 0 byte.
                wr.Write(i.ItemCode ?? String.Empty);
                wr.Write(i.Scale ?? String.Empty);
                wr.Write((string)(i.Name ?? (CData)String.Empty));
                wr.Write(i.CategoryCode ?? String.Empty);
                wr.Write(i.Value1 ?? String.Empty);
                wr.Write(i.Value2 ?? String.Empty);
                wr.Write(i.Value3 ?? String.Empty);
                wr.Write(i.Edition ?? String.Empty);
                wr.Write(i.Version);
                // Convert.ToByte throws OverflowException for a state whose numeric value is
                // outside 0 to 255.
                wr.Write(Convert.ToByte(i.State));
                wr.Write(i.Use);
                wr.Write(TERMINATOR);
            }

            // Rewinding lets the caller read from the first record; a non-seekable stream is
            // returned at its current position.
            if (dst.CanSeek)
            {
                dst.Seek(0, SeekOrigin.Begin);
            }

            return dst;
        }

        #endregion

        //
        //
        #region Dispose

        public void Dispose()
        {
        }

        #endregion
    }
}
