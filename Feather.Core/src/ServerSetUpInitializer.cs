using Feather.Core.SetUp;

namespace Feather.Core
{
    /// <summary>
    /// 서버의 카탈로그를 작성합니다.
    /// </summary>
    internal sealed class ServerSetUpInitializer : IServerInitializer
    {
        /// <summary>
        /// 서버의 카탈로그 초기화 처리
        /// </summary>
        public ServerSetUpInitializer()
        {
        }

        /// <summary>
        /// 초기화를 수행합니다.
        /// </summary>
        /// <param name="context">서버 컨텍스트 정보</param>
        public void Init(ServerContext context)
        {
            // All entries share one variable namespace keyed by Id, so an Id reused across hosts,
            // queues, data or tasks overwrites the earlier entry, with later groups winning.
            var setup = context.GetVariable<ServerSetUp>();
            if (null == setup) return;

            foreach (var host in setup.Hosts)
            {
                // 각 데이터 제공자의 정보
                context.SetVariable(host.Id, host);
            }

            foreach (var pp in setup.PollingPeriods)
            {
                // 각 폴링 주기 정보
                context.SetVariable(pp.Id, pp);
            }

            foreach (var a in setup.Autenticators)
            {
                // 각 인증 정보
                context.SetVariable(a.Id, a);
            }

            foreach (var queue in setup.Queues)
            {
                context.SetVariable(queue.Id, queue);
            }

            foreach (var data in setup.Data)
            {
                context.SetVariable(data.Id, data.Value);
            }

            // Initializers run after hosts, polling periods, authenticators, queues and data are
            // registered, so they can look those up by Id; tasks are registered after them.
            foreach (var invoker in setup.Initializers)
            {
                if (null == invoker.GetObjectType()) continue;
                // 해당 호출 LOOKUP ENGINE의 초기화 작업 수행
                context.Init(invoker.Id, invoker.GetObjectType(), invoker.GetConstructorValues());
            }

            foreach (var task in setup.Tasks)
            {
                context.SetVariable(task.Id, task);
            }
        }
    }
}
