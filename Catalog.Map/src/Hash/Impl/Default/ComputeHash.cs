/*
 * Computes integer content hashes for map objects. Each subclass yields the string fields to
 * cover. The base class trims each field and joins them, folds the characters into a weighted sum,
 * and stores the result as a new MapHash on the object. Three sealed calculators cover sale units,
 * cells and metadata.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Catalog.Map.Model;

namespace Catalog.Map.Hash.Impl.Default
{
    /// <summary>
    /// 해쉬계산
    /// <typeparam name="T">계산대상객체</typeparam>
    /// </summary>
    public abstract class ComputeHash<T>
        : IComputeHash<T>
        where T : IMapHash
    {
        /// <summary>
        /// int32 범위
        /// </summary>
        const ulong int32Range = Int32.MaxValue;

        /// <summary>
        /// <see cref="ComputeHash{T}"/>
        /// </summary>
        protected ComputeHash()
        {
        }

        /// <summary>
        /// 계산
        /// </summary>
        public void Compute(T input)
        {
            // A new MapHash instance replaces the object's Hash. When LowTolerance is overridden
            // to true, only every other character of the joined text is weighed.
            input.Hash = new Model.MapHash(CalculateHash(ToString(Values(input)), LowTolerance));
        }
        /// <summary>
        /// 계산 값
        /// </summary>
        protected abstract IEnumerable<string> Values(T val);
        /// <summary>
        /// 문자열 변환
        /// </summary>
        private string ToString(IEnumerable<string> val)
        {
            StringBuilder sb = new StringBuilder();

            // Values are appended with no separator, so ("ab", "c") and ("a", "bc") give the same
            // text and the same hash.
            foreach (var v in val)
                sb.Append(Normalize(v));

            return sb.ToString();
        }
        /// <summary>
        /// 값 보정
        /// </summary>
        private string Normalize(string val) { return (val ?? string.Empty).Trim(); }

        /// <summary>
        /// 계산수행
        /// </summary>
        private int CalculateHash(string read, bool lowTolerance)
        {
            // Each character is multiplied by a weight that starts at 3 and grows by a factor of
            // 37 per step; ulong overflow wraps silently. For example, "AB" gives 65*3 + 66*111 =
            // 7521.
            ulong hashedValue = 0;
            var len = read.Length;
            var iter = 0;
            var weight = 3UL;

            while (iter < len)
            {
                hashedValue += ((ulong)read[iter]) * weight;
                weight *= 37UL;

                // In low tolerance mode, characters at odd positions are skipped, so edits there
                // leave the hash unchanged.
                if (lowTolerance) iter += 2;
                else iter++;
            }

            // Taking the sum modulo Int32.MaxValue keeps the result within 0..2147483646, so the
            // int cast is never negative. Empty text hashes to 0.
            return (int)(hashedValue % int32Range);
        }

        /// <summary>
        /// <c>true</c> 이면 낮은 민감도, 모든 문자열을 처리하지 않음.
        /// </summary>
        protected virtual bool LowTolerance { get { return false; } }
    }

    /// <summary>
    /// <see cref="UnitOfSale"/> 계산기
    /// </summary>
    sealed class ComputeUnitOfSaleHash
        : ComputeHash<UnitOfSale>
    {
        /// <summary>
        /// <see cref="ComputeUnitOfSaleHash"/>
        /// </summary>
        public ComputeUnitOfSaleHash(): base() { }

        protected override IEnumerable<string> Values(UnitOfSale val)
        {
            // A null Id still hashes as empty, because Normalize maps null to an empty string.
            yield return val.Id;
            yield return val.CatalogueNumber ?? string.Empty;
            yield return val.Title ?? string.Empty;
            yield return val.Usage ?? string.Empty;
            yield return val.UnitType ?? string.Empty;
        }
    }

    /// <summary>
    /// <see cref="MapCell"/> 계산기
    /// </summary>
    sealed class ComputeCellHash
        : ComputeHash<MapCell>
    {
        /// <summary>
        /// <see cref="ComputeCellHash"/>
        /// </summary>
        internal ComputeCellHash(): base() { }

        protected override IEnumerable<string> Values(MapCell val)
        {
            // These fields are passed without a fallback; Normalize turns nulls into empty
            // strings, so a null field and an empty field hash alike.
            yield return val.Title;
            yield return val.Edition;
            yield return val.UnitId;
            yield return val.Usage;
        }
    }

    /// <summary>
    /// <see cref="MapMetadata"/> 계산기
    /// </summary>
    sealed class ComputeMetadataHash
        : ComputeHash<MapMetadata>
    {
        /// <summary>
        /// <see cref="ComputeMetadataHash"/>
        /// </summary>
        internal ComputeMetadataHash(): base() { }

        protected override IEnumerable<string> Values(MapMetadata val)
        {
            yield return val.SchemaVersion;
            yield return val.DateStamp;
            yield return val.Edition;
        }
    }

}
