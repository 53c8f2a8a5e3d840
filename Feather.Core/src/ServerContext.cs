/*
 * Holds the shared state of one server run: typed shared variables, two sets of named
 * initializers, the connection strings from app config, a logger proxy, a status manager and a
 * cancellation manager. The constructor queues the setup loader, setup initializer and logger
 * initializer as pre-initializers and stores the proxy as a variable. Start runs every
 * pre-initializer, starts the log handle if the loaded ServerSetUp lists loggers, gives the task
 * ids to the status manager, and then runs the regular initializers. Tasks report through
 * SetTaskState; once the status manager reports StopAll, the server token is cancelled, logging
 * stops and the wait handle is set, which releases a caller blocked in StopAll.
 * ServerContextQueryTarget turns failed queries into a logged empty result, and TaskContext
 * resolves one task's setup references against the context variables.
 */
using Feather.Core;
using Feather.Core.SetUp;
using Galtalix.Core;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Linq;
using System.Threading;

namespace Feather.Core
{
    /// <summary>
    /// Feather Server의 실행에 필요한 정보를 캡슐화한 클래스
    /// </summary>
    public sealed class ServerContext : IDisposable, ILogger
    {
        private readonly object __locking = new object();
        private readonly LoggerHandle __handle;
        /// <summary>
        /// Starts unsignalled, so StopAll blocks on it until SetTaskState sets it after the last
        /// task stops.
        /// </summary>
        private AutoResetEvent __are = new AutoResetEvent(false);
        private ServerStatusManager<ServerContext> __statusMgr;
        /// <summary>
        /// The parent source's token is exposed as ServerCancellationToken, and per-task sources
        /// are taken from this manager by task name.
        /// </summary>
        private CancellationTokenManager __ctokenMgr = CancellationTokenManager.New(new CancellationTokenSource());
        private string __name;
        /// <summary>
        /// Connection strings from the application configuration, looked up by name in
        /// NewSqlConnection and SqlInfo.
        /// </summary>
        private ConnectionStringSettingsCollection __coll = ConfigurationManager.ConnectionStrings;
        /// <summary>
        /// The same queue is given to both the logger proxy and the logger handle in the
        /// constructor.
        /// </summary>
        private ConcurrentQueue<Tuple<string, object>> __srclog = new ConcurrentQueue<Tuple<string, object>>();
        /// <summary>
        /// Every ILogger member of this class forwards to this proxy, and Register hands the same
        /// proxy to publishers.
        /// </summary>
        internal ILogger __proxy;
        private LoggerSource __source = new LoggerSource();
        /// <summary>
        /// 공용 변수를 저장한다.
        /// </summary>
        private IDictionary<Type, IDictionary<string, Object>> __variables = new Dictionary<Type, IDictionary<string, object>>();
        /// <summary>
        /// 먼저 초기화 되어야 다른 초기화자들이 동작할 수 있다.
        /// </summary>
        private IDictionary<string, IServerInitializer> __preinitializer = new Dictionary<string, IServerInitializer>();
        /// <summary>
        /// 서버 초기화자
        /// </summary>
        private IDictionary<string, IServerInitializer> __initalizers = new Dictionary<string, IServerInitializer>();


        /// <summary>
        /// 콘텍스트를 초기화한다.
        /// </summary>
        /// <param name="name">콘텍스트명</param>
        /// <exception cref="NullReferenceException"></exception>
        public ServerContext(string name)
        {
            // The name is fixed before anything else is built, so the log lines written in
            // SetTaskState use the normalized form.
            __name = GetNormalizedName(name);
            __proxy = LoggerProxy.New("__objproxy__", __srclog, __source.Attributes);
            __handle = new LoggerHandle(__source, __srclog);
            __statusMgr = ServerStatusManager<ServerContext>.New(this, null);
            //initialize 먼저 한다. 설정을 로드하기 때문
            InitContext<ServerSetUpLoader>("__setup_loader__", new string[0]);
            InitContext<ServerSetUpInitializer>("__setup_initalizer__", new string[0]);
            InitContext<ServerLoggerInitializer>("__setup_logger__", new string[0]);
            // Stored under its runtime type, so GetVariable with ILogger or the proxy's concrete
            // type can find it.
            SetVariable("__logger__", __proxy);
        }
        private string GetNormalizedName(string name)
        {
            // Null or "" gives an upper-case GUID string. Any other input is only trimmed, so "
            // api " becomes "api" and a whitespace-only name becomes "".
            if (String.IsNullOrEmpty(name)) return Guid.NewGuid().ToString().ToUpper();
            return name.Trim();
        }

        private IServerInitializer CreateInitializer(Type type, params object[] args)
        {
            // A string[] from InitContext arrives here as the same array through array covariance;
            // when it is empty, the parameterless constructor is used.
            if (args == null || args.Length == 0)
            {
                // The "as" cast gives null when the created type does not implement
                // IServerInitializer, and a missing constructor makes Activator throw.
                return Activator.CreateInstance(type) as IServerInitializer;
            }
            else
            {
                return Activator.CreateInstance(type, args) as IServerInitializer;
            }
        }

        internal void RenewToken()
        {
            __ctokenMgr.Renew();
        }

        internal CancellationTokenSource RegisterCancellation(AbstractTask task)
        {
            // The source is keyed by the task's Name, so two tasks with the same name share a
            // source.
            return __ctokenMgr.GetSource(task.Name, true);
        }

        /// <summary>
        /// Called as each task changes state. When this update leaves the status manager reporting
        /// StopAll, the shutdown steps below run once for that call.
        /// </summary>
        internal ServerContext SetTaskState(string name, bool run)
        {
            __statusMgr.SetStatus(name, run);
            if (__statusMgr.StopAll)
            {
                //모두 종료되면...
                __ctokenMgr.Cancel();
                // Logged before the handle is stopped.
                __proxy.Info(String.Format("[{0}] Stop Server Complete.", __name));
                __handle.Stop(() => { });
                // Releases the WaitOne in StopAll.
                __are.Set();
            }
            return this;
        }

        internal ServerContext Init(String name, Type type, params object[] args)
        {
            // The first registration under a name wins; a later Init with the same name creates
            // nothing and returns without an error.
            if (!__initalizers.ContainsKey(name))
            {
                var initilizer = CreateInitializer(type, args);
                // Only a non-null initializer is stored, so a type that does not implement
                // IServerInitializer is skipped here.
                if (initilizer != null) __initalizers.Add(name, initilizer);
                else
                {
                    if ((Object)initilizer is IDisposable)
                    {
                        try
                        {
                            ((Object)initilizer as IDisposable).Dispose();
                        }
                        catch { }
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// 작업을 실행할 때마다 상태 변경을 콜백으로 받는다.
        /// 콜백함수에서 해당 상태값으로 필요한 처리를 할 수도 있다.
        /// 작업 상태가 정지 또는 종료할 때마다 이를 수행한다.
        /// 지정된 시간 간격마다 콜백 함수 실행. 서버 동작중에만 실행된다.
        /// Start() 메서드를 실행한 다음에 호출한다.
        /// </summary>
        public ServerContext StatusCallback(IServerStatusCallback<ServerContext> callback)
        {
            // Passes the callback on to the status manager when one exists.
            if (__statusMgr != null) __statusMgr.StatusCallback(callback);
            return this;
        }

        public DbConnection NewSqlConnection(string name)
        {
            // An unknown name gives null from the collection, and the next line then throws
            // NullReferenceException.
            var conn = __coll[name];
            DbConnection coll = null;
            // The provider name must be registered with DbProviderFactories, or GetFactory throws.
            // The connection is returned unopened, and the caller owns it.
            coll = DbProviderFactories.GetFactory(conn.ProviderName).CreateConnection();
            coll.ConnectionString = conn.ConnectionString;
            return coll;
        }

        public ConnectionStringSettings SqlInfo(string name)
        {
            return __coll[name];
        }

        /// <summary>
        /// Registers a pre-initializer, which runs in Start before logging starts and before the
        /// regular initializers. Duplicate names are ignored. The T constraint means the created
        /// instance is never dropped by the cast.
        /// </summary>
        public ServerContext InitContext<T>(string name, params string[] args) where T : IServerInitializer
        {
            if (!__preinitializer.ContainsKey(name))
            {
                __preinitializer.Add(name, CreateInitializer(typeof(T), args));
            }
            return this;
        }

        /// <summary>
        /// 서버 작업 초기화 등록.
        /// 서버 기동시 해당 초기화 클래스를 호출한다.
        /// 기동 시점에 초기화를 실행하는 만큼, 초기화에 문제가 발생할 경우 서버 기동은 중지된다.
        /// </summary>
        public ServerContext Init<T>(String name, params object[] args) where T : IServerInitializer
        {
            return Init(name, typeof(T), args);
        }

        /// <summary>
        /// A path is stored as a String variable and a ServerSetUp as its own type, both under
        /// "__config__". Because they go into different type buckets, both can be present at once.
        /// </summary>
        public ServerContext SetUp(String fname)
        {
            if (String.IsNullOrEmpty(fname))
            {
                throw new Exception("설정 파일 경로를 설정해야 합니다.");
            }
            SetVariable("__config__", fname);
            return this;
        }

        public ServerContext SetUp(ServerSetUp setup)
        {
            SetVariable("__config__", setup);
            return this;
        }

        /// <summary>
        /// 공용 변수를 등록한다.
        /// 변수의 시리얼화를 위해 CData 값은 문자열로 변경한다.
        /// </summary>
        public ServerContext SetVariable(string name, object val)
        {
            // A null value is ignored, so an earlier value under the same name stays.
            if (val == null) return this;
            // A CData value is kept as its ToString text in the String bucket, so later lookups
            // find a string and not the CData.
            var type = val is CData ? typeof(String) : val.GetType();
            lock (__variables)
            {
                if (!__variables.ContainsKey(type))
                {
                    __variables[type] = new Dictionary<string, object>();
                }
                // Names are unique only within one type bucket. SetVariable("a", 1) followed by
                // SetVariable("a", "x") leaves two entries, one Int32 and one String.
                __variables[type][name] = val is CData ? val.ToString() : val;
            }
            return this;
        }

        public T GetVariable<T>(string name = null) where T : class
        {
            // Flattens every type bucket and keeps values assignable to T, so subclasses and
            // implementers match as well as T itself. This read does not take the lock that
            // SetVariable holds.
            var all = from v in __variables.SelectMany(v => v.Value)
                       where v.Value is T
                       select v;

            // With no name, the first match in dictionary enumeration order is returned. With a
            // name, keys are compared without regard to case. No match gives null.
            if (String.IsNullOrEmpty(name))
            {
                return all.Select(v => v.Value).FirstOrDefault() as T;
            }
            else
            {
                return all.Where(v => v.Key.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                    .Select(v => v.Value).FirstOrDefault() as T;
            }
        }

        public ServerContext Register(IAcceptLogger publisher)
        {
            if (publisher != null) publisher.Accept(__proxy);
            return this;
        }

        public ServerContext Unregister(IAcceptLogger publisher)
        {
            if (publisher == null) return this;
            publisher.Accept(null);
            return this;
        }
        /// <summary>
        ///서버 기동. 초기화를 먼저 수행한 다음에 기동시킨다. 
        /// </summary>
        public void Start()
        {
            // Pre-initializers run first because they load the configuration that the code below
            // reads.
            if (0 < __preinitializer.Count)
            {
                foreach (var key in __preinitializer.Keys)
                {
                    try
                    {
                        __proxy.Info(String.Format("[{0}] Start Context Initialize...", key));
                        __preinitializer[key].Init(this);
                        __proxy.Info(String.Format("[{0}] Complete Context  Initialize...", key));
                    }
                    catch (Exception e)
                    {
                        // A failing initializer is only logged, and the loop goes on with the next
                        // one and then with the rest of Start.
                        Exception(e.ToString());
                    }
                }
            }
            // Expected to come from the setup loader or SetUp(ServerSetUp). If no ServerSetUp
            // variable exists, the next line throws NullReferenceException.
            var setup = GetVariable<ServerSetUp>();
            if (0 < setup.LoggerSource.Loggers.Count)
            {
                // Each start gives the handle a new token source before it is started.
                __handle.SetSource(new CancellationTokenSource());
                __handle.Start();
            }
            //상태 관리에 작업 아이디 추가
            __statusMgr.Collection(GetVariable<ServerSetUp>().Tasks.Select(t => t.Id).ToArray());
            if (0 < __initalizers.Count)
            {
                foreach (var key in __initalizers.Keys)
                {
                    try
                    {
                        __proxy.Info(String.Format("[{0}] Start initialize...", key));
                        __initalizers[key].Init(this);
                        __proxy.Info(String.Format("[{0}] Complete initialize...", key));
                    }
                    catch (Exception e)
                    {
                        // As with the pre-initializers, a failure is logged and does not stop the
                        // remaining initializers.
                        Exception(e.ToString());
                    }
                }
            }
        }

        public void StopAll()
        {
            // Only regular initializers that implement IDisposable are disposed here.
            // Pre-initializers are left alone, and an error from one Dispose is logged without
            // stopping the loop.
            foreach (var key in __initalizers.Keys)
            {
                var initializer = __initalizers[key];
                if ((Object)initializer is IDisposable)
                {
                    try
                    {
                        __proxy.Trace(String.Format("[{0}] Clear Initializer...", key));
                        ((Object)initializer as IDisposable).Dispose();
                    }
                    catch (Exception e)
                    {
                        __proxy.Exception(e.ToString());
                    }
                }
            }
            // After the cancel, WaitOne has no timeout, so this returns only once SetTaskState
            // sees every task stopped and sets the event.
            if (__ctokenMgr.EnableCancellation)
            {
                __ctokenMgr.Cancel();
                __are.WaitOne();
            }
        }

        /// <summary>
        /// 취소 요청이 발생할 때까지 대기
        /// </summary>
        public CancellationToken ServerCancellationToken
        {
            // The parent token, cancelled by SetTaskState when the last task stops or by StopAll.
            get { return __ctokenMgr.Parent.Token; }
        }

        internal ServerStatusManager<ServerContext> StatusManager
        {
            get { return __statusMgr; }
        }

        internal CancellationTokenManager CancellationTokenManager
        {
            get { return __ctokenMgr; }
        }
        /// <summary>
        /// 로그 소스를 가져온다.
        /// </summary>
        public LoggerSource LoggerSource
        {
            get { return __source; }
        }

        public ServerStatus Status
        {
            get { return __statusMgr.Status; }
        }

        public String Name
        {
            get { return __name; }
        }

        /// <summary>
        /// This and the other ILogger members below only forward to the logger proxy.
        /// </summary>
        public void Info(string log)
        {
            __proxy.Info(log);
        }

        public void Exception(string log)
        {
            __proxy.Exception(log);
        }

        public void Error(string log)
        {
            __proxy.Error(log);
        }

        public void Trace(string log)
        {
            __proxy.Trace(log);
        }

        public void Data(object value)
        {
            __proxy.Data(value);
        }

        public void Write(object category, object log)
        {
            __proxy.Write(category, log);
        }

        public void Dispose()
        {
            // The steps run in order inside one try. An exception from any of them is swallowed
            // and skips the steps after it, so Dispose never throws.
            try
            {
                __initalizers.Clear();
                __preinitializer.Clear();
                __coll.Clear();
                __are.Dispose();
            }
            catch { }
        }
    }


    /// <summary>
    /// Task가 실행되는 실행 초기값
    /// </summary>
    public abstract class ServerContextQueryTarget<T> : IQuery<T>, IDisposable
    {
        /// <summary>
        /// May be null; Request then still returns an empty list but logs nothing.
        /// </summary>
        private ServerContext __cxt;
        private AbstractTask __task;

        //Task 조회 처리는 이 메서드에서 처리한다.
        protected abstract IList<T> ProcessRequest(Criteria criteria, ServerContext context, AbstractTask task);
        /// <summary>
        /// Called only from Dispose() with true, and any exception it throws is swallowed there.
        /// </summary>
        protected abstract void Dispose(bool disposable);

        protected ServerContextQueryTarget(ServerContext context, AbstractTask task)
        {
            __cxt = context;
            __task = task;
        }

        /// <summary>
        /// The criteria may be null and is passed on unchanged. Any exception becomes an empty
        /// list, so a caller cannot tell a failure from a query with no results.
        /// </summary>
        public IList<T> Request(Criteria criteria = null)
        {
            try
            {
                return ProcessRequest(criteria, __cxt, __task);
            }
            catch (Exception e)
            {
                if (__cxt != null)
                {
                    //e.ToLogString() 쓰면 무한대로 자료구조의 판단 체크에 들어갈수 있음
                    __cxt.Exception(e.Message);
                }
                return new List<T>();
            }
        }

        public void Dispose()
        {
            try
            {
                Dispose(true);
            }
            catch
            {
            }
        }

        public AbstractTask Task
        {
            get { return __task; }
        }
    }


    /// <summary>
    /// Task 를 구동시킬 클래스에 설정하는 Attribute
    /// </summary>
    [AttributeUsageAttribute(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class TaskAttribute : Attribute
    {
        private String __type;
        private String __desc;

        /// <summary>
        /// 별칭은 type 으로 넘어옴.
        /// </summary>
        public TaskAttribute(String type)
        {
            __type = type;
        }

        public String Type
        {
            get { return __type; }
        }

        /// <summary>
        /// Optional text set as a named argument, for example [Task("alias", Description = "...")];
        /// otherwise it is null.
        /// </summary>
        public String Description
        {
            get { return __desc; }
            set { __desc = value; }
        }
    }

    /// <summary>
    /// 서버를 기동할 때 전달할 설정 값을 포함하는 콘텍스트 랩핑 클래스
    /// 하위 클래스는 생성자를 필수적으로 private로 지정해야 한다.
    /// 각 TaskContext 클래스는 단일 작업 쓰레드에서 실행된다. 
    /// 즉 TaskContext 클래스의 인스턴스는 단수일 수도 있고, 다수일 수도 있다.
    /// ServerContext 설정 클래스의 변수들은 반드시 \SETUP\CONFIG.xml 파일을 통해서 등록되고, 로딩한다.
    /// setup.xml의 JOB 별칭을 자신의 기준으로 설정해 주어야 한다.
    /// 이 설정으로 가능한 경우는 2가지 방식이다. 자세한 설치는 setup.xml 파일의 작성법을 참조하라.
    /// 1. 전역 설정 하에 공유하는 경우는 GLOBALS에 변수를 등록하고 
    /// :{GLOBALS}[ALIAS]를 이용하여 JOB의 설정 아이디를 맞춰주어라
    /// 2. 개별 설정하는 경우에는 다음과 같이 입력하라.
    /// :{JOB추가작업명}[필수1,필수2]<key>value</key> ...
    /// </summary>
    public sealed class TaskContext : IDisposable
    {
        private readonly String __name;
        private readonly ServerContext __context;
        /// <summary>
        /// 서버 작성시에 \SETUP\CONFIG.xml 파일을 통해서 등록되고, 로딩하고 설정된다.
        /// </summary>
        private readonly TaskSetUp __setup;
        /// <summary>
        /// Set only through Cancellation, which must be called before Token is read, since Token
        /// reads this field.
        /// </summary>
        private CancellationTokenSource __src;

        /// <summary>
        /// Instances come only from New.
        /// </summary>
        private TaskContext(String name, ServerContext context)
        {
            __context = context;
            __name = name;
            // Looked up among TaskSetUp variables by task name without regard to case. No match
            // leaves it null, which makes HasTaskSetUp false and makes most getters below return
            // empty results.
            __setup = __context.GetVariable<TaskSetUp>(__name);
        }


        public bool HasTaskSetUp
        {
            get { return __setup != null; }
        }

        public TaskSetUp TaskSetUp
        {
            get { return __setup; }
        }

        internal ServerContext ServerContext
        {
            get { return __context; }
        }

        /// <summary>
        /// 작업에 취소토큰을 설정한다.
        /// </summary>
        public TaskContext Cancellation(CancellationTokenSource src)
        {
            __src = src;
            return this;
        }

        /// <summary>
        /// 이 클래스의 하위 타입인지를 여부를 파악
        /// </summary>
        public Boolean IsSubTypeOf<Target>(Type current)
        {
            // Uses no instance state. IsSubTypeOf<IDisposable>(typeof(TaskContext)) is true
            // through the interface branch; IsSubTypeOf<object>(typeof(string)) is true through
            // IsSubclassOf; equal types return true before either branch is tried.
            var t = typeof(Target);
            if (null == current) return false;
            if (t == current) return true;//동일하면 당연히 true
            if (t.IsInterface)//인터페이스인 경우에는...
            {
                return null != current.GetInterface(t.FullName);
            }
            else
            {
                return current.IsSubclassOf(t);//해당 슈퍼클래스의 하위 여부
            }
        }

        //메시지 메모리 Source 인스턴스 생성
        public TaskMessageSource<T> NewSource<T>() where T : class
        {
            return TaskMessageSource<T>.New(this);
        }

        /// <summary>
        /// 설정 변수 목록
        /// </summary>
        public SetUpDataCollection GetDataAll()
        {
            // Unlike the other getters, this has no HasTaskSetUp check, so it needs a task setup
            // to be present.
            return __setup.Data;
        }

        public IEnumerable<HostSetUp> GetHostAll()
        {
            if (!HasTaskSetUp) return new List<HostSetUp>(0);
            // Each enabled host reference is resolved by id to the server-level HostSetUp
            // variable, and an id with no variable gives a null element. The query is deferred, so
            // it reads the variables when it is enumerated.
            return from o in __setup.Hosts
                   where o.Enabled
                   select __context.GetVariable<HostSetUp>(o.Id);
        }

        /// <summary>
        /// 폴링 작업에서 폴링주기의 배열
        /// </summary>
        public IEnumerable<PollingPeriod> GetPollingAll()
        {
            if (!HasTaskSetUp) return new List<PollingPeriod>(0);
            // Same pattern as GetHostAll: enabled references resolved by id, with nulls for ids
            // that have no variable.
            return from o in __setup.Pollings
                   where o.Enabled
                   select __context.GetVariable<PollingPeriod>(o.Id);
        }
        /// <summary>
        /// 사용가능한 인증자 목록
        /// </summary>
        public IEnumerable<Authenticator> GetAuthenticatorAll()
        {
            if (!HasTaskSetUp) return new List<Authenticator>(0);
            // Same pattern again, resolving each enabled authenticator reference through the
            // context variables.
            return from o in __setup.Authenticators
                   where o.Enabled
                   select __context.GetVariable<Authenticator>(o.Id);
        }

        /// <summary>
        /// 큐 그룹을 가져온다.
        /// </summary>
        public IEnumerable<QueueSetUpRefGroup> GetQueueGroupAll()
        {
            if (!HasTaskSetUp) return new List<QueueSetUpRefGroup>(0);
            // Returns the enabled group references themselves, without resolving them.
            return from o in __setup.QueueGroups
                   where o.Enabled
                   select o;
        }


        public SetUpData GetData(String id)
        {
            // A missing id gives a new SetUpData with an empty string value, so GetDataValue
            // returns "" instead of null.
            return __setup.FindData(id) ?? new SetUpData(id, String.Empty);
        }

        public String GetDataValue(String id)
        {
            // The cast throws InvalidCastException when the stored Value is not a string.
            return (String)GetData(id).Value;
        }

        public IEnumerable<QueueSetUp> GetOutputs(String id)
        {
            if (!HasTaskSetUp) return new List<QueueSetUp>(0);
            var q = __setup.FindQueueGroup(id);
            if (null != q)
            {
                // Null output references are dropped before the lookup. ToArray runs the lookups
                // now, so later changes to the variables are not seen.
                return (from o in q.GetOutputs()
                        where null != o
                        select __context.GetVariable<QueueSetUp>(o.Id)).ToArray();
            }
            return null;
        }

        public IEnumerable<QueueSetUp> GetInputs(String id)
        {
            if (!HasTaskSetUp) return new List<QueueSetUp>(0);
            var q = __setup.FindQueueGroup(id);
            if (null != q)
            {
                // Here the nulls are dropped after the lookup, so input ids with no QueueSetUp
                // variable are left out. An unknown group gives an empty list.
                return (from o in q.GetInputs()
                        select __context.GetVariable<QueueSetUp>(o.Id))
                        .Where(o => null != o)
                        .ToArray();
            }
            return new List<QueueSetUp>(0);
        }
        /// <summary>
        /// 폴링 주기를 가져온다.
        /// </summary>
        public PollingPeriod GetPolling(String id)
        {
            // Returns a polling period only if this task references the id and the reference is
            // enabled. The value itself comes from the server-level variables.
            if (!HasTaskSetUp) return null;
            var ap = __setup.FindPolling(id);
            if (null != ap && ap.Enabled)
            {
                return __context.GetVariable<PollingPeriod>(id);
            }
            return null;
        }

        /// <summary>
        /// 사용 가능한 인증자를 가져온다.
        /// </summary>
        public Authenticator GetAuthenticator(AuthenticatorSetUpRef @ref)
        {
            // A null reference gives null; otherwise the lookup by id follows the same rules as
            // the string overload.
            if (null == @ref) return null;
            return GetAuthenticator(@ref.Id);
        }
        /// <summary>
        /// 사용 가능한 인증자를 가져온다.
        /// </summary>
        public Authenticator GetAuthenticator(String id)
        {
            // Returns null without a task setup, or when the reference is missing or disabled.
            // Otherwise it returns whatever Authenticator variable has that id.
            if (!HasTaskSetUp) return null;
            var ap = __setup.FindAutenticator(id);
            if (null != ap && ap.Enabled)
            {
                return __context.GetVariable<Authenticator>(id);
            }
            return null;
        }

        /// <summary>
        /// 사용 가능한 대상 장비 호스트 정보를 가져온다.
        /// </summary>
        public T GetHost<T>(String id = null) where T : HostSetUp
        {
            if (!HasTaskSetUp) return null;
            // Enabled task references are joined to the server-level hosts on exact,
            // case-sensitive id equality, so a reference whose id differs only in case finds no
            // host.
            var hosts = from h in __setup.Hosts
                        where h.Enabled
                        join s in __context.GetVariable<ServerSetUp>().Hosts on h.Id equals s.Id
                        select s;
            //are ids not given OR matched with ids
            return hosts.Where(i => (i is T && String.IsNullOrEmpty(id)) || i.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault() as T;
        }

        public void Dispose()
        {
        }
        /// <summary>
        /// cancel requested
        /// ex:)
        /// if(DateTime.Now.Ticks % 2==0)__tcxt.Token.ThrowIfCancellationRequested();//until api supports
        /// or
        /// if(__token.IsCancellationRequested){...}
        /// 작업 실행중에 작업 취소 신호 수신을 체크하는 블록을 종종 섞어 준다.
        /// </summary>        
        public CancellationToken Token
        {
            // Throws NullReferenceException if Cancellation was never called.
            get { return __src.Token; }
        }

        /// <summary>
        /// 새로운 작업 설정 콘텍스트 생성
        /// </summary>
        public static TaskContext New(String name, ServerContext context)
        {
            // The task setup is looked up once, here, at construction.
            return new TaskContext(name, context);
        }
    }
}
