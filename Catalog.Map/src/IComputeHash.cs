/*
 * Declares the contracts for hashing map objects and for resolving metadata headers;
 * MetadataPartBuilder calls SetHeader and writes fields from the returned header's Data.
 */
using Catalog.Map.Model;

namespace Catalog.Map
{
    public interface IComputeHash<THash>
        where THash : IMapHash
    {
        /// <summary>
        /// Returns nothing, so any result has to be left on the input, whose Hash the constraint
        /// makes settable.
        /// </summary>
        void Compute(THash input);
    }

    public interface IMapHash
    {
        MapHash Hash { get; set; }
    }

    public interface IMapMetadataHeader
    {
        MapMetadataHeader SetHeader(MapMetadataHeader metadata);
    }

    public interface IMapMetadataHeaderProvider
    {
        IMapMetadataHeader GetResolver(Vendor vendor, Resolver.ResolverInput input);

        IMapMetadataHeader GetBuilder(Vendor vendor);
    }

    public interface IMapObjectHashCalculator
    {
        MapObject Compute(MapObject input);
    }

    public interface IMapObjectHashFactory
    {
        IComputeHash<MapCell> GetMapCell();
        IComputeHash<MapMetadata> GetMapMetadata();
        IComputeHash<Position> GetPosition();
        IComputeHash<UnitOfSale> GetUnitOfSale();
    }
}
