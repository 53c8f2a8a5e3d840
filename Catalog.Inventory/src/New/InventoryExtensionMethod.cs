namespace Catalog.Inventory.New
{
    using Feather.Core.Net;

    public static class InventoryExtensionMethod
    {
        /// <summary>
        /// 입력된 재고정보를 네트웍 가능한 출력으로 전송할 수 있도록 준비합니다.
        /// </summary>
        public static INetworkTransferSource Inventory(this Extension ext, InventoryBundle input, INetworkTransferSource output)
        {
            // Nothing is built yet; the stream is produced when GetStream is called on the
            // returned source.
            return new InventoryTransferSource(input, output);
        }
    }
}
