using Feather.Core.SetUp;
using System;
using System.Collections.Generic;

namespace Feather.Core
{
    /// <summary>
    /// 서버 환경을 정의합니다.
    /// </summary>
    public sealed class Server : IDisposable
    {
        readonly ServerContext __cxt;

        /// <summary>
        /// Task names are unique; a second Add with the same name throws.
        /// </summary>
        IDictionary<String, AbstractTask> __tasks = new Dictionary<String, AbstractTask>();

        /// <summary>
        /// 서버 환경을 정의합니다.
        /// </summary>
        /// <param name="context">서버 컨텍스트</param>
        Server(ServerContext context)
        {
            __cxt = context;
        }

        /// <summary>
        /// 서버에 대한 레퍼런스를 가져옵니다.
        /// </summary>
        /// <param name="context">서버 컨텍스트</param>
        /// <returns>서버에 대한 레퍼런스</returns>
        public static Server New(ServerContext context)
        {
            return new Server(context);
        }

        /// <summary>
        /// 지정된 태스크를 추가합니다.
        /// </summary>
        /// <typeparam name="T">Type</typeparam>
        /// <param name="name">태스크 이름</param>
        /// <returns>This</returns>
        public Server Add<T>(String name) where T : AbstractTask, new()
        {
            return this.Add(name, typeof(T));
        }

        /// <summary>
        /// 지정된 태스크를 추가합니다.
        /// </summary>
        /// <param name="name">태스크 이름</param>
        /// <param name="type">태스크 타입</param>
        /// <returns>This</returns>
        public Server Add(String name, Type type)
        {
            // Types that do not derive from AbstractTask are ignored without error; the task needs
            // a constructor taking (name, context).
            if (type.IsSubclassOf(typeof(AbstractTask)))
            {
                AbstractTask task = Activator.CreateInstance(type, name, __cxt) as AbstractTask;
                if (null != task)
                {
                    if (__tasks.ContainsKey(name))
                    {
                        throw new Exception(String.Format("{0} 동일 이름을 가진 태스크(Task)가 이미 등록되어 있습니다.", name));
                    }

                    // Stored under task.Name, while the duplicate check uses the name argument;
                    // the two match only if the task keeps the name it was given.
                    __tasks.Add(task.Name, task);
                }
            }
            return this;
        }

        /// <summary>
        /// 지정된 이름으로 Task(s)를 가져옵니다.
        /// </summary>
        /// <param name="name">Task 이름</param>
        /// <returns>Task</returns>
        public AbstractTask GetTask(String name)
        {
            if (!__tasks.ContainsKey(name)) return null;
            return __tasks[name];
        }

        /// <summary>
        /// 서버를 구동합니다.
        /// Task 설정 정보를 모두 실행 합니다.
        /// </summary>
        public void Start()
        {
            // 중지 명령으로 인한 토큰 CANCELE 처리
            if (__cxt.ServerCancellationToken.IsCancellationRequested)
            {
                // A token cancelled by an earlier Stop is replaced so restarted tasks do not see a
                // stale cancellation.
                __cxt.RenewToken();
            }

            __cxt.StatusManager.DoStart();

            __cxt.Start();

            // Configured tasks are created only the first time; tasks already added by name,
            // including manual ones, are reused on later starts.
            foreach (var task in __cxt.GetVariable<ServerSetUp>().Tasks)
            {
                if (this.GetTask(task.Id) == null && null != task.GetObjectType())
                {
                    this.Add(task.Id, task.GetObjectType());
                }
            }

            foreach (var task in __tasks.Values)
            {
                try
                {
                    // One failing task is logged and does not keep the rest from starting.
                    task.Start();
                }
                catch (Exception ex)
                {
                    __cxt.Exception(ex.ToString());
                }
            }
        }

        /// <summary>
        /// 서버를 구동합니다.
        /// 이름으로 지정된 작업을 실행합니다.
        /// </summary>
        /// <param name="name"></param>
        public void Start(String name)
        {
            // 중지 명령으로 인한 토큰 CANCELE 처리
            if (__cxt.ServerCancellationToken.IsCancellationRequested)
            {
                __cxt.RenewToken();
            }

            AbstractTask task = this.GetTask(name);
            if (null != task)
            {
                try
                {
                    task.Start();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 서버를 정지합니다..
        /// </summary>
        public void Stop(String name)
        {
            AbstractTask task = this.GetTask(name);
            if (null != task)
            {
                try
                {
                    task.Stop();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 서버를 정지합니다.
        /// </summary>
        public void Stop()
        {
            try
            {
                // Stop is skipped when every tracked service already reports stopped, which is
                // also the case when nothing is tracked.
                if (!__cxt.StatusManager.StopAll)
                {
                    __cxt.StatusManager.DoStop();
                    __cxt.StopAll();
                }
            }
            catch
            {
                // ntohing...
            }
        }

        /// <summary>
        /// 자원을 회수합니다.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
