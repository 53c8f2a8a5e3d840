/*
 * Factory that returns the inventory, notice and map transaction services, plus a map selector
 * built from a metadata header provider.
 */
using Catalog.Code;
using Catalog.Map;

namespace Catalog.Service
{
    public interface ICatalogTxServiceFactory
    {
        IInventoryTxService Inventory();
        INoticeTxService Notice();
        IMapTxService Map(CatalogCodes codes);
        IMapSelector MapCache(IMapMetadataHeaderProvider provider);
    }
}
