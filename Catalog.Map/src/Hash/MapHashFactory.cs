/*
 * Supplies one calculator per map object type: cells, metadata, positions and sale units. Each
 * calculator is created once with the factory, and the same instance is returned on every call.
 */
using Catalog.Map.Hash.Impl.Default;
using Catalog.Map.Model;

namespace Catalog.Map.Hash
{
    /// <summary>
    /// Hash 변환기
    /// </summary>
    public sealed class MapHashFactory
        : IMapObjectHashFactory
    {
        /// <summary>
        /// The calculators keep no per-call fields, so sharing one instance across calls carries no
        /// state between objects.
        /// </summary>
        private readonly IComputeHash<MapCell> __c1 = new ComputeCellHash();
        private readonly IComputeHash<MapMetadata> __c2 = new ComputeMetadataHash();
        private readonly IComputeHash<Position> __c3 = new ComputePositionHash();
        private readonly IComputeHash<UnitOfSale> __c4 = new ComputeUnitOfSaleHash();

        public IComputeHash<MapCell> GetMapCell() { return __c1; }
        public IComputeHash<MapMetadata> GetMapMetadata() { return __c2; }
        public IComputeHash<Position> GetPosition() { return __c3; }
        public IComputeHash<UnitOfSale> GetUnitOfSale() { return __c4; }
    }
}
