using System.Linq;

namespace Catalog.Map.Hash
{
    using Model;

    /// <summary>
    /// Hash 계산 도구
    /// </summary>
    public sealed class MapObjectHashCalculator
        : IMapObjectHashCalculator
    {
        private readonly IMapObjectHashFactory __factory;

        private MapObjectHashCalculator(IMapObjectHashFactory factory = null)
        {
            // Falls back to the default factory when none is given, so Compute always has
            // calculators.
            __factory = factory ?? new MapHashFactory();
        }

        /// <summary>
        /// <see cref="MapObjectHashCalculator"/>
        /// </summary>
        public static MapObjectHashCalculator New(IMapObjectHashFactory factory = null)
        {
            return new MapObjectHashCalculator(factory);
        }

        /// <summary>
        /// hash 계산 후 결과 반영
        /// </summary>
        public MapObject Compute(MapObject input)
        {
            // All four calculators are fetched once per call and reused for every item in the map.
            var metaCalc = __factory.GetMapMetadata(); // 메타데이터 hash 계산기
            var cellCalc = __factory.GetMapCell(); // 셀 hash 계산기
            var gemoCalc = __factory.GetPosition(); // 셀 2D 위치정보 hash 계산기
            var unitOfSale = __factory.GetUnitOfSale(); // 판매구역 hash 계산기

            metaCalc.Compute(input.Metadata);
            
            foreach (var cell in input.Cells)
            {
                cellCalc.Compute(cell);

                // Positions are copied to an array before hashing, so the loop walks a fixed
                // snapshot of every polygon's positions in this cell.
                foreach (var pos in cell.Data.Polygons.SelectMany(p => p.Positions).ToArray())
                    gemoCalc.Compute(pos);
            }

            foreach (var unit in input.UnitOfSales)
                unitOfSale.Compute(unit);

            // Hashes are written onto the input in place, and the same instance is returned for
            // chaining.
            return input;
        }
    }
}
