/*
 * Writes inventories as a binary stream into the stream of the INetworkTransferSource given at
 * construction. The bundle overload forwards its Items to the sequence overload. That overload
 * validates the source and returns null if it is invalid; otherwise it writes one record per
 * inventory and rewinds the stream when it can seek. A logger can be supplied only through
 * IAcceptLogger. New.InventoryResolver.GetInventory reads the same layout, so a change on one side
 * needs the same change on the other.
 */
namespace Catalog.Inventory.New
{
    using Feather.Core;
    using Feather.Core.Net;
    using Feather.Messaging;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// 재고정보를 이진 스트림으로 변환 처리합니다.
    /// </summary>
    public sealed class InventoryBuilder
        : IBuilder<IEnumerable<Inventory>, Stream>
        , IBuilder<InventoryBundle, Stream>
        , IAcceptLogger
    {
        #region 상수 변수...

        /// <summary>
        /// End-of-record byte, checked by New.InventoryResolver against its own CHAR_TERM.
        /// </summary>
        private static readonly byte CHAR_TERM = 1;

        #endregion

        #region 지역변수...

        private readonly INetworkTransferSource __src;
        /// <summary>
        /// Not readonly, because IAcceptLogger.Accept assigns it after construction; null means no
        /// logging.
        /// </summary>
        private          ILogger                __logger;

        #endregion

        //
        //
        #region 생성자...

        public InventoryBuilder(INetworkTransferSource source)
        {
            __src = source;
        }

        #endregion

        //
        //
        #region IBuilder<InventoryBundle, Stream> 멤버 구현

        public Stream Build(InventoryBundle input)
        {
            // A bundle built with its parameterless constructor has null Items, which is replaced
            // by an empty array, so no records are written.
            return Build(input.Items ?? new Inventory[0]);
        }

        #endregion

        //
        //
        #region IBuilder<IEnumerable<Inventory>, Stream> 멤버 구현

        public Stream Build(IEnumerable<Inventory> input)
        {
            var r = __src.Validate();

            if (!r.Valid)
            {
                if (null != __logger)
                {
                    __logger.Trace(r.ToString());
                }
                return null;
            }

            var dst = __src.GetStream() as Stream;
            // The writer is left undisposed so that the returned stream stays open.
            var wr  = new BinaryWriter(dst, Encoding.UTF8);

            foreach (var i in input)
            {
                // Record layout: a 4-byte version, then five length-prefixed UTF-8 strings (cust
                // code, cust name, ship code, ship name, IMO), then a 4-byte item count. Each item
                // follows as four strings (code, name, edition, auto_gb) and one state byte, and
                // the terminator comes last. Example: two items give the header, count 2, two item
                // blocks and one terminator byte.
                wr.Write(i.Version);
                // BinaryWriter throws on null strings, so a null CustCode is written as an empty
                // string.
                wr.Write(i.CustCode ?? string.Empty);
                wr.Write(i.CustName);
                wr.Write(i.ShipCode);
                wr.Write(i.ShipName);
                wr.Write(i.IMO);
                // The count is written before the items so that the resolver knows how many item
                // blocks to read before the terminator.
                wr.Write(i.Items.Count());
                foreach (var d in i.Items)
                {
                    wr.Write(d.ItemCode);
                    wr.Write(d.ItemName);
                    wr.Write(d.Edition);
                    wr.Write(d.AutoGB);
                    // Convert.ToByte throws OverflowException for a state value outside 0 to 255.
                    wr.Write(Convert.ToByte(d.State));
                }
                wr.Write(CHAR_TERM);
            }

            // Rewinding lets the caller read from the first record.
            if (dst.CanSeek)
            {
                dst.Seek(0, SeekOrigin.Begin);
            }

            return dst;
        }

        #endregion

        //
        //
        #region IDisposable 멤버 구현

        public void Dispose()
        {
        }

        #endregion

        //
        //
        #region IAcceptLogger 멤버 구현

        void IAcceptLogger.Accept(ILogger logger)
        {
            // Explicit implementation: the logger can be set only through an IAcceptLogger
            // reference.
            __logger = logger;
        }

        #endregion
    }
}
