using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Feather.Core
{
    /// <summary>
    /// 서버의 상태를 관리합니다.
    /// </summary>
    public sealed class ServerStatusManager<T> : IDisposable where T : class
    {
        /// <summary>
        /// 서버 상태 콜백 NULL 객체
        /// </summary>
        internal sealed class NullStatusCallback : IServerStatusCallback<T>
        {
            /// <summary>
            /// 서비스가 시작되었을 때 호출됩니다.
            /// </summary>
            /// <param name="name">서비스 이름</param>
            /// <param name="context">서버 컨텍스트</param>
            /// <returns>This</returns>
            IServerStatusCallback<T> IServerStatusCallback<T>.NotifyStart(string name, T context)
            {
                return this;
            }

            /// <summary>
            /// 모든 서비스가 시작이 되었을 때 호출됩니다.
            /// </summary>
            /// <param name="context">서버 컨텍스트</param>
            /// <returns>This</returns>
            IServerStatusCallback<T> IServerStatusCallback<T>.NotifyStartAll(T context)
            {
                return this;
            }

            /// <summary>
            /// 서비스가 중지되었을 때 호출됩니다.
            /// </summary>
            /// <param name="name">서비스 이름</param>
            /// <param name="context">서버 컨텍스트</param>
            /// <returns>This</returns>
            IServerStatusCallback<T> IServerStatusCallback<T>.NotifyStop(string name, T context)
            {
                return this;
            }

            /// <summary>
            /// 모든 서비스가 중지가 되었을 때 호출됩니다.
            /// </summary>
            /// <param name="context">서버 컨텍스트</param>
            /// <returns>This</returns>
            IServerStatusCallback<T> IServerStatusCallback<T>.NotifyStopAll(T context)
            {
                return this;
            }

            /// <summary>
            /// 서버가 시작되면 호출됩니다.
            /// </summary>
            /// <param name="action"></param>
            /// <returns></returns>
            IServerStatusCallback<T> IServerStatusCallback<T>.WhenStart(Action<T, string> action)
            {
                return this;
            }

            /// <summary>
            /// 모든 서버가 시작되면 호출됩니다.
            /// </summary>
            /// <param name="action"></param>
            /// <returns></returns>
            IServerStatusCallback<T> IServerStatusCallback<T>.WhenStartAll(Action<T> action)
            {
                return this;
            }

            /// <summary>
            /// 서버가 중지되면 호출됩니다.
            /// </summary>
            /// <param name="action"></param>
            /// <returns></returns>
            IServerStatusCallback<T> IServerStatusCallback<T>.WhenStop(Action<T, string> action)
            {
                return this;
            }

            /// <summary>
            /// 모든 서버가 중지되면 호출됩니다.
            /// </summary>
            /// <param name="action"></param>
            /// <returns></returns>
            IServerStatusCallback<T> IServerStatusCallback<T>.WhenStopAll(Action<T> action)
            {
                return this;
            }
        }

        readonly T __context;
        readonly object __locking = new object();

        /// <summary>
        /// A no-op callback by default, so notifications never need a null check.
        /// </summary>
        IServerStatusCallback<T> __callback = new NullStatusCallback();
        ConcurrentDictionary<string, bool> __lookup = new ConcurrentDictionary<string, bool>();
        ServerStatus __status = ServerStatus.None;

        /// <summary>
        /// 서버 상태 관리 매체를 인스턴스화 합니다.
        /// </summary>
        /// <param name="context">서버 컨텍스트 정보</param>
        /// <param name="collection">상태를 관리할 항목</param>
        ServerStatusManager(T context, ICollection<String> collection = null)
        {
            __context = context;
            this.Collection(collection);
        }

        /// <summary>
        /// 서버 상태 관리 매체의 새로운 인스턴스를 생성합니다.
        /// </summary>
        /// <param name="context">서버 컨텍스트</param>
        /// <param name="coll">상태를 관리할 항목</param>
        /// <returns></returns>
        public static ServerStatusManager<T> New(T context, ICollection<String> coll = null)
        {
            return new ServerStatusManager<T>(context, coll);
        }

        public ServerStatusManager<T> Collection(ICollection<String> coll)
        {
            if (null != coll)
            {
                // Replacing the collection resets every service to not running.
                __lookup = new ConcurrentDictionary<string, bool>(coll.ToDictionary(id => id, id => false));
            }
            return this;
        }

        public ServerStatusManager<T> StatusCallback(IServerStatusCallback<T> callback)
        {
            // A null callback keeps the current one instead of clearing it.
            __callback = callback ?? __callback;
            return this;
        }

        /// <summary>
        /// indicate starting begining
        /// </summary>
        /// <returns></returns>
        public ServerStatusManager<T> DoStart()
        {
            __status = ServerStatus.Starting;
            return this;
        }

        /// <summary>
        /// indicate stopping begining
        /// </summary>
        public ServerStatusManager<T> DoStop()
        {
            __status = ServerStatus.Stopping;
            return this;
        }

        /// <summary>
        /// 서비스에 대한 상태를 설정합니다.
        /// </summary>
        /// <param name="name">서비스 이름</param>
        /// <param name="status">시작</param>
        public ServerStatusManager<T> SetStatus(string name, bool status)
        {
            bool last;
            // Names not in the collection are ignored, so status is tracked only for services
            // declared up front.
            if (!__lookup.TryGetValue(name, out last)) return this;

            // TryUpdate fails when another thread changed the value since it was read, and then no
            // notification is sent; setting the same value again does succeed and notifies again.
            if (__lookup.TryUpdate(name, status, last))
            {
                if (status)
                {
                    __callback.NotifyStart(name, __context);
                }
                else if (!status)
                {
                    __callback.NotifyStop(name, __context);
                }

                // With an empty collection both All checks are true, so Started and then Stopped
                // are set together and Stopped is what remains.
                if (__lookup.All(l => l.Value))
                {
                    __status = ServerStatus.Started;
                    __callback.NotifyStartAll(__context);
                }

                if (__lookup.All(l => !l.Value))
                {
                    __status = ServerStatus.Stopped;
                    __callback.NotifyStopAll(__context);
                }
            }

            return this;
        }

        /// <summary>
        /// 자원을 해제합니다.
        /// </summary>
        public void Dispose()
        {
            __lookup.Clear();
        }

        /// <summary>
        /// 모든 항목에 대한 상태를 확인합니다.
        /// </summary>
        /// <param name="run">주어진 상태 값에 대한 상태 점검</param>
        /// <returns>모든 항목이 주어진 상태 True / 아닌 경우 False</returns>
        bool GetStatusAll(bool run = true)
        {
            // Copies the values first so the check sees one snapshot rather than a dictionary
            // changing mid-scan.
            var lookup = __lookup.Values.ToArray();
            return lookup.All(l => run == l);
        }

        /// <summary>
        /// 서버의 시작을 명시적으로 알립니다.
        /// </summary>
        public bool Starting { get { return ServerStatus.Starting == __status && !GetStatusAll(true); } }

        /// <summary>
        /// 서버의 종료를 명시적으로 알립니다.
        /// </summary>
        public bool Stopping { get { return ServerStatus.Stopping == __status && !GetStatusAll(false); } }

        /// <summary>
        /// 서버의 시작을 확인합니다.
        /// </summary>
        public bool StartAll { get { return GetStatusAll(true); } }

        /// <summary>
        /// 서버의 중지를 확인합니다.
        /// </summary>
        public bool StopAll { get { return GetStatusAll(false); } }

        /// <summary>
        /// 현재 서버의 상태를 반환합니다.
        /// </summary>
        public ServerStatus Status { get { return __status; } }
    }
}
