namespace Catalog.Service.Domain
{
    /// <summary>
    /// Specifies the needs from an order sent by user 
    /// </summary>
    public enum NeedFactorSource : byte
    {
        /// <summary>
        /// None is 0, the default for an unset source.
        /// </summary>
        None,
        /// <summary>
        /// Input by user
        /// </summary>
        User,
        /// <summary>
        /// Undefined condition as user's input
        /// </summary>
        System
    }
}
