/*
 * Byte-sized server lifecycle states, from None through Stopped.
 */
namespace Feather.Core
{
    /// <summary>
    /// 서버의 상태값입니다.
    /// </summary>
    public enum ServerStatus : byte
    {
        None = 0,
        Starting = 1,
        Started = 2,
        Stopping = 8,
        Stopped = 15,
    }
}
