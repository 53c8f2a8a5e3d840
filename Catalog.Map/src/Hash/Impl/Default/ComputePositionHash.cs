/*
 * Hashes a position by XOR-ing its latitude and longitude, each scaled by one million and
 * truncated to int. The result is written into the existing Hash object's Value rather than
 * replacing that object.
 */
namespace Catalog.Map.Hash.Impl.Default
{
    using Model;

    /// <summary>
    /// 위치 해쉬
    /// </summary>
    sealed class ComputePositionHash
        : IComputeHash<Position>
    {
        /// <summary>
        /// <see cref="ComputePositionHash"/>
        /// </summary>
        internal ComputePositionHash() { }

        public void Compute(Position input)
        {
            int hashed = 0;

            hashed ^= (int)(input.Latitude * 1000000);
            hashed ^= (int)(input.Longitude * 1000000);
            input.Hash.Value = hashed;
        }
    }
}
