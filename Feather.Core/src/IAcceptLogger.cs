/*
 * Lets an object be handed an ILogger to write its log through.
 */
namespace Feather.Core
{
    public interface IAcceptLogger
    {
        void Accept(ILogger proxy);
    }
}
