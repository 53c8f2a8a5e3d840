/*
 * Sends an INetworkTransferSource and reports the outcome as a ValidationResult.
 */
namespace Feather.Core.Net
{
    public interface INetworkTransfer
    {
        ValidationResult Transfer(INetworkTransferSource source);
    }
}
