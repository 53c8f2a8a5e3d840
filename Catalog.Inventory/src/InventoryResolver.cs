/*
 * Reads the record stream written by InventoryBuilder back into an InventoryBundle. Resolve wraps
 * the source stream in a UTF-8 BinaryReader and calls GetItem repeatedly, adding each record to
 * the bundle until GetItem returns null. GetItem reads the fields in the builder's order and
 * checks the terminator byte. Any exception, including reading past the end of the stream, becomes
 * null and ends the loop.
 */
namespace Catalog.Inventory
{
    using Galtalix.Core;
    using Feather.Core;
    using Feather.Core.Data;
    using Feather.Core.Net;
    using Feather.Messaging;
    using System;
    using System.IO;
    using System.Text;

    public sealed class InventoryResolver : IResolver<INetworkTransferSource, InventoryBundle>
    {
        #region Static Variables

        /// <summary>
        /// Must equal the builder's TERMINATOR.
        /// </summary>
        private static readonly byte TERMINATOR = 1;

        #endregion

        #region Private Variables

        private readonly ILogger __logger;
        private readonly byte[] __buffer = new byte[1024];
        #endregion

        //
        //
        #region Constructors

        public InventoryResolver(ILogger logger = null)
        {
            __logger = logger;
        }

        #endregion

        //
        //
        #region Private Functions

        private Inventory GetItem(BinaryReader reader)
        {
            try
            {
                Inventory item = null;

                item = new Inventory();
                item.ItemCode = reader.ReadString();
                item.Scale = reader.ReadString();
                item.Name = (CData)reader.ReadString();
                item.CategoryCode = reader.ReadString();
                item.Value1 = reader.ReadString();
                item.Value2 = reader.ReadString();
                item.Value3 = reader.ReadString();
                item.Edition = reader.ReadString();
                // The version is read as a 4-byte integer and the state from one byte, matching
                // the builder's Write(int) and Convert.ToByte.
                item.Version = reader.ReadInt32();
                // Enum.ToObject accepts any byte, so a byte with no named DataState still yields a
                // value.
                item.State = (DataState)Enum.ToObject(typeof(DataState), reader.ReadByte());
                item.Use = reader.ReadString();

                // A wrong marker means the reader is out of step with the record layout; the throw
                // routes this to the catch, which ends reading.
                if (TERMINATOR != reader.ReadByte())
                    throw new Exception();

                return item;
            }
            catch (Exception ex)
            {
                if (null != __logger)
                {
                    // Only the stack trace is passed to the logger, and only when one was given.
                    __logger.Exception(ex.StackTrace);
                }
                return null;
            }
        }

        #endregion

        //
        //
        #region Resolver... Functions

        /// <summary>
        /// Resolve source to target.
        /// </summary>
        public InventoryBundle Resolve(INetworkTransferSource src)
        {
            var r = src.Validate();

            if (r.Valid)
            {
                if (null != __logger)
                {
                    __logger.Exception(r.ToString());
                }
            }

            var bundle = new InventoryBundle();

            Inventory item = null;

            // Disposing the reader at the end of the using block also closes the source's stream.
            using (var br = new BinaryReader(src.GetStream(), Encoding.UTF8))
            {
                while (null != (item = GetItem(br)))
                {
                    // Add replaces an earlier record with the same item code, scale and version,
                    // so among duplicates in the stream the last one read is kept.
                    bundle.Add(item);
                }
            }

            // A record that fails midway is dropped along with everything after it; records read
            // before it stay in the bundle.
            return bundle;
        }

        #endregion

        //
        //
        #region Dispose Functions

        public void Dispose()
        {
        }

        #endregion
    }
}
