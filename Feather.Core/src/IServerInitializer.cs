namespace Feather.Core
{
    /// <summary>
    /// Runs once as the server starts up.
    /// </summary>
    public interface IServerInitializer
    {
        /// <summary>
        /// 서버가 초기화하면서 한번 호출하는 메소드입니다.
        /// </summary>
        /// <param name="context">서버 컨텍스트입니다.</param>
        void Init(ServerContext context);
    }
}
