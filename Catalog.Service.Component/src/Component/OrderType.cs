namespace Catalog.Service.Component
{
    /// <summary>
    /// Origin or purpose of an order; 0 means none.
    /// </summary>
    public enum OrderType
    {
        /// <summary>
        /// 아무도 아님
        /// </summary>
        None = 0,
        /// <summary>
        /// AOS 를 사용하는 선주로부터 들어오는 오더
        /// </summary>
        Aos = 1,
        /// <summary>
        /// AOS 를 사용하지 않는 선주로부터 Legacy
        /// </summary>
        NonAos = 2,
        /// <summary>
        /// 단순 Task 를 요청한 오더
        /// </summary>
        Request = 3,
        /// <summary>
        /// 재고 산출
        /// </summary>
        Stock = 4,
        /// <summary>
        /// 선제류비 납부
        /// </summary>
        Registration = 5
    }
}
