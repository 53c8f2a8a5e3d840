/*
 * Carries summary figures about a map catalogue next to the MapMetadata they describe: cell and
 * sale-unit counts, type and category bytes, and a free-form tag. The US resolver builds one
 * around freshly created metadata and hands it to its header sink.
 */
using Catalog.Core;
using System;

namespace Catalog.Map.Model
{
    [Serializable]
    public sealed class MapMetadataHeader
    {
        private byte __category;
        private byte __type;
        private int __cellCnt;
        private int __uoaCnt;
        private string __tag;
        private MapMetadata __metadata;

        public MapMetadataHeader()
        {
        }

        /// <summary>
        /// Keeps the given metadata by reference, so later changes made through the owning map
        /// object show through Data. Both counts start at zero, while the type, category and tag
        /// keep their defaults.
        /// </summary>
        public MapMetadataHeader(MapMetadata input)
        {
            __cellCnt = 0;
            __uoaCnt = 0;
            __metadata = input;
        }

        public int CellCount
        {
            get { return __cellCnt; }
            set { __cellCnt = value; }
        }

        public int UnitOfSaleCount
        {
            get { return __uoaCnt; }
            set { __uoaCnt = value; }
        }

        public byte TypeVal
        {
            get { return __type; }
            set { __type = value; }
        }

        public byte CategoryVal
        {
            get { return __category; }
            set { __category = value; }
        }

        public string Tag
        {
            get { return __tag; }
            set { __tag = value; }
        }

        public MapMetadata Data
        {
            get { return __metadata; }
            set { __metadata = value; }
        }
    }
}
