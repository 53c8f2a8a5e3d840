/*
 * Turns the binary stream written by New.InventoryBuilder back into a New.InventoryBundle. Resolve
 * validates the source, then reads every stream it offers through GetInventories, which yields one
 * Inventory per record until each stream is exhausted. GetInventory reads a header, the counted
 * items through GetItem, and a terminator byte; it throws InvalidDataException when the terminator
 * differs. Reading is lazy, but Resolve forces it with ToArray, so every stream is read and
 * disposed before Resolve returns, and read errors surface there.
 */
namespace Catalog.Inventory.New
{
    using Feather.Core;
    using Feather.Core.Data;
    using Feather.Core.Net;
    using Feather.Messaging;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// 원격지 이진 스트림을 원하는 재고정보로 변환 처리합니다.
    /// </summary>
    public sealed class InventoryResolver
        : IResolver<INetworkTransferSource, InventoryBundle>
        , IAcceptLogger
    {
        #region 상수 변수...

        private static readonly byte CHAR_TERM = 1;

        #endregion

        #region 지역변수...

        /// <summary>
        /// Assigned only through IAcceptLogger.Accept; null means no logging.
        /// </summary>
        private ILogger __logger;

        #endregion

        //
        //
        #region 생성자...

        public InventoryResolver() { }

        #endregion

        #region 지역 함수...

        /// <summary>
        /// Item blocks carry no terminator of their own; GetInventory checks for one only after the
        /// last item.
        /// </summary>
        private InventoryItem GetItem(BinaryReader r)
        {
            var item = new InventoryItem();
            item.ItemCode = r.ReadString();
            item.ItemName = r.ReadString();
            item.Edition  = r.ReadString();
            item.AutoGB   = r.ReadString();
            item.State    = (DataState)Enum.ToObject(typeof(DataState), r.ReadByte());
            return item;
        }

        private Inventory GetInventory(BinaryReader r)
        {
            var inv = new Inventory();
            inv.Version  = r.ReadInt32();
            inv.CustCode = r.ReadString();
            inv.CustName = r.ReadString();
            inv.ShipCode = r.ReadString();
            inv.ShipName = r.ReadString();
            inv.IMO      = r.ReadString();

            // The item count comes from the stream, so a count of 0 reads no items and goes
            // straight to the terminator.
            var cnt = r.ReadInt32();
            for (var i = 0; i < cnt; i++)
            {
                inv.Add(GetItem(r));
            }

            // A terminator in the wrong place means the bytes do not follow the builder's record
            // layout.
            if (CHAR_TERM != r.ReadByte())
            {
                throw new InvalidDataException();
            }
            return inv;
        }

        /// <summary>
        /// BinaryReader.PeekChar returns -1 on a stream that cannot seek, so without this copy the
        /// loop in GetInventories would stop before the first record. A non-seekable stream is
        /// copied whole into a MemoryStream and rewound; a seekable one is returned as is.
        /// </summary>
        private static Stream ToSeekable(Stream s)
        {
            if (s.CanSeek)
            {
                return s;
            }
            var ms = new MemoryStream();
            s.CopyTo(ms);
            ms.Position = 0;
            return ms;
        }

        private IEnumerable<Inventory> GetInventories(IEnumerable<Stream> input)
        {
            foreach (var stream in input)
            {
                // A seekable stream is rewound so that reading starts at the first record even if
                // a writer left it at the end.
                if (stream.CanSeek)
                {
                    stream.Seek(0, SeekOrigin.Begin);
                }

                // The input stream is disposed once its records have been read, and so is the copy
                // when one was made.
                using (stream)
                using (var src = ToSeekable(stream))
                using (var rd = new BinaryReader(src, System.Text.Encoding.UTF8))
                {
                    // PeekChar returns -1 at the end of the stream, which ends the loop between
                    // records; a stream that ends inside a record makes the reads throw instead.
                    while (-1 != rd.PeekChar())
                    {
                        yield return GetInventory(rd);
                    }
                }
            }
        }

        #endregion

        //
        //
        #region IResolver<INetworkTransferSource, InventoryBundle> 멤버 구현

        public InventoryBundle Resolve(INetworkTransferSource input)
        {
            if (null == input)
            {
                // A null source yields an empty bundle rather than null.
                return new InventoryBundle(new Inventory[0]);
            }

            var r = input.Validate();
            if (!r.Valid)
            {
                if (null != __logger)
                {
                    __logger.Trace(r.ToString());
                }
                // An invalid source is logged when a logger was given and yields an empty bundle.
                return new InventoryBundle(new Inventory[0]);
            }

            // ToArray reads all streams now, and an exception from a malformed record propagates
            // out of Resolve.
            return new InventoryBundle(GetInventories(input.GetStreams()).ToArray());
        }

        #endregion

        #region IDisposable 멤버 구현

        public void Dispose()
        {
        }

        #endregion

        #region IAcceptLogger 멤버 구현

        void IAcceptLogger.Accept(ILogger logger)
        {
            __logger = logger;
        }

        #endregion
    }
}
