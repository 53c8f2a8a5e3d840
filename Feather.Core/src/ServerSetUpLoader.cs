using System;

namespace Feather.Core
{
    using Feather.Core.SetUp;

    /// <summary>
    /// 설정데이터를 메모리에 올립니다.
    /// 설정된 환경변수로부터 개별 설정 정보를 읽어 오도록 한다.
    /// </summary>
    internal sealed class ServerSetUpLoader : IServerInitializer
    {
        /// <summary>
        /// 설정 로더
        /// </summary>
        public ServerSetUpLoader()
        {
        }

        /// <summary>
        /// 초기화를 수행합니다.
        /// </summary>
        /// <param name="context">서버 컨텍스트 정보</param>
        public void Init(ServerContext context)
        {
            // "__config__" may hold either a settings file path or a ready ServerSetUp object;
            // anything else stores null as "__setup__".
            object config = context.GetVariable<object>("__config__");
            try
            {
                if (config is string)
                {
                    context.SetVariable("__setup__", ServerSetUpManager.New(config as String).Load());
                    return;
                }
                context.SetVariable("__setup__", config as ServerSetUp);
            }
            catch (Exception e)
            {
                // A load failure is logged, and "__setup__" is left unset, so later initializers
                // that need the settings return early.
                context.Exception(e.ToString());
            }
        }
    }
}
