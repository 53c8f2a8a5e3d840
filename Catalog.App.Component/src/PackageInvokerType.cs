namespace Catalog.App.Component
{
    /// <summary>
    /// Invoker SIN of a package sequence. The values are the ones Catalog.Client PackageManager switches on:
    /// 1 maps, 2 inventory (notice sequences carry 3).
    /// </summary>
    public enum PackageInvokerType
    {
        SourceMapSqlQuery = 1,
        InventoryServicePost = 2,
    }
}
