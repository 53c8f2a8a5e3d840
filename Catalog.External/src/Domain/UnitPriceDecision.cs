namespace Catalog.External.Domain
{
    /// <summary>
    /// 단가코드테이블 기간가 판별 조건
    /// </summary>
    public enum UnitPriceDecision : byte
    {
        /// <summary>
        /// How a unit-price period price is matched against a date: exact, greater, less, or chosen
        /// automatically.
        /// </summary>
        Exact,
        Greater,
        Less,
        Auto
    }
}
