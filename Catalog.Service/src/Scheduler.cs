using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Net.Mail;
using Galtalix.Core;
using Galtalix.Data.Builder;
using Catalog.Core;
using Catalog.Service.Domain;

namespace Catalog.Service
{
    /// <summary>
    /// Periodic, Scheduled, JIT 스케줄링을 생성하는 개체 클래스입니다.
    /// </summary>
    public sealed class Scheduler : IDisposable
    {
        /// <summary>
        /// Counter carried with the scheduler and exposed through ReqIdx. Nothing in this class
        /// reads it while computing versions.
        /// </summary>
        int __reqIdx;
        SchedulerArg __arg;

        /// <summary>
        /// Targets are only collected here. Complete() works from the keys of __requests, so a
        /// target that never had Schedule() called for it yields no versions.
        /// </summary>
        IList<SchedulerTarget> __targets = new List<SchedulerTarget>();
        IList<SchedulerVersion> __versions = new List<SchedulerVersion>();

        IList<IVersionData> __catalogVer = new List<IVersionData>();
        /// <summary>
        /// Keyed by "IMO@CustCode" (see UniqueId). Sent lists and request lists for one ship must
        /// use the same key format or they never meet in Normalize.
        /// </summary>
        IDictionary<string,List<IVersionData>> __sentVer = new Dictionary<string, List<IVersionData>>();
        IDictionary<string,List<IVersionData>> __requests = new Dictionary<string, List<IVersionData>>();

        private Scheduler(int reqIdx, SchedulerArg arg)
        {
            this.__reqIdx = reqIdx;
            this.__arg = arg;
        }

        /// <summary>
        /// Scheduler 개체를 생성합니다.
        /// </summary>
        /// <param name="reqIdx"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Scheduler New(int reqIdx, SchedulerArg arg)
        {
            return new Scheduler(reqIdx, arg);
        }

        /// <summary>
        /// 스케줄러의 대상을 설정합니다.
        /// </summary>
        /// <param name="targets"></param>
        /// <returns></returns>
        public Scheduler Target(SchedulerTarget target)
        {
            this.__targets.Add(target);
            return this;
        }

        /// <summary>
        /// 필수데이터들의 카탈로그 리스트를 입력합니다.
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public Scheduler Catalog(IEnumerable<IVersionData> input)
        {
            foreach(var e in input) {
                this.__catalogVer.Add(e);
            }

            return this;
        }

        /// <summary>
        /// 선박으로 보내진 필수데이터 목록을 입력합니다.
        /// </summary>
        /// <param name="imo"></param>
        /// <param name="sent"></param>
        /// <returns></returns>
        public Scheduler Sent(SchedulerTarget target, IEnumerable<IVersionData> input)
        {
            // QuerySentVer creates the list on first use, so a null input still registers an empty
            // sent list for the target.
            IList<IVersionData> sent = this.QuerySentVer(this.UniqueId(target));
            foreach (IVersionData e in (input ?? new IVersionData[] { })) {
                sent.Add(e);
            }

            return this;
        }

        /// <summary>
        /// 스케줄 후보를 입력합니다.
        /// </summary>
        /// <remarks>
        /// Serialized 후보 목록으로 입력해야 합니다.
        /// </remarks>
        /// <param name="target"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        public Scheduler Schedule(SchedulerTarget target, IVersionData input)
        {
            // QuerySchedule always returns a list, so the null check never skips the add.
            IList<IVersionData> requests = this.QuerySchedule(this.UniqueId(target));
            if (requests != null) {
                requests.Add(input);
            }

            return this;
        }

        /// <summary>
        /// 스케줄 후보(들)을 입력합니다.
        /// </summary>
        /// <remarks>
        /// Serialized 후보 목록으로 입력해야 합니다.
        /// </remarks>
        /// <param name="target"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        public Scheduler Schedule(SchedulerTarget target, IEnumerable<IVersionData> input)
        {
            // Returning early here means an empty batch does not create a request entry. The
            // single-item overload always creates one, even for a target with nothing to request.
            if (input == null || input.Count() == 0) {
                return this;
            }
            IList<IVersionData> requests = this.QuerySchedule(this.UniqueId(target));
            if(requests != null) {
                foreach(IVersionData e in input) {
                    requests.Add(e);
                }
            }

            return this;
        }

        /// <summary>
        /// 입력된 자료를 토대로 송신할 자료를 산정합니다.
        /// </summary>
        /// <returns></returns>
        public Scheduler Complete(bool forced = false)
        {
            try
            {
                // 계산을 위한 Indexing Catalog 산정
                this.__versions.Clear();
                // ToDictionary throws on duplicate codes. Distinct only removes duplicates by
                // reference equality of IVersionData, so two catalogue entries with the same Code
                // abort the whole computation into the outer catch, leaving __versions empty.
                IDictionary<string, IVersionData> indexing_catalog = this.__catalogVer.Distinct().ToDictionary(i => i.Code, i => i);
                foreach(string key in this.__requests.Keys)
                {
                    // Splits the "IMO@CustCode" key, so Item1 is the IMO and Item2 the customer
                    // code. That is why the constructor call passes Item2 first.
                    Tuple<string, string> id = this.UniqueId(key);
                    // Forced mode skips the comparison with sent versions. Every normalized item
                    // is emitted, marked for sent-version update, and CanSchedule keeps the
                    // catalogue-vs-request flag.
                    if(forced) {
                        IEnumerable<Tuple<IVersionData, bool>> actions = this.NormalizeRequest(this.__catalogVer, this.QuerySchedule(key));
                        foreach (Tuple<IVersionData, bool> data in actions.ToArray()) {
                            var schVersion = new SchedulerVersion(id.Item2, id.Item1, GetSchedulerVersion(data, indexing_catalog, QuerySchedule(key)))
                                                        .CanSchedule(data.Item2).ModifySentVersion(true).Compute();
                            this.__versions.Add(schVersion);
                        }
                    } else {
                        IEnumerable<Tuple<IVersionData, bool>> actions = this.NormalizeRequest(this.__catalogVer, this.QuerySchedule(key));
                        // Only pairs where the catalogue is at least the requested version are
                        // kept before sent versions are compared.
                        var actionsOfScheduling = actions.Where(i => i.Item2).Select(i => i.Item1);
                        var normalized_requests = Normalize(actionsOfScheduling.ToArray(), this.QuerySentVer(key));

                        try
                        {
                            foreach (var request in normalized_requests.ToArray()) {
                                var schVersion = new SchedulerVersion(id.Item2, id.Item1, GetSchedulerVersion(request, indexing_catalog, QuerySchedule(key)))
                                                        .CanSchedule(true).ModifySentVersion(request.Item2);

                                this.__versions.Add(schVersion);
                            }
                        }
                        catch(Exception) {
                            // 강제 스케줄 (무조건 발송)이 아닌 경우, Nomalize 과정이 문제가 발생해도 예외를 던지지 않음.
                        }
                        finally {
                            actions = null;
                            normalized_requests = null;
                        }
                    }
                }
            }
            catch (Exception) {
            }

            // Reduce runs even after an exception. Duplicates with the same customer, IMO, code
            // and version collapse to the first one.
            this.__versions = this.Reduce(this.__versions);
            return this;
        }

        Core.IVersionData GetSchedulerVersion(Tuple<IVersionData, bool> data, IDictionary<string, IVersionData> indexing, IList<IVersionData> scheduled)
        {
            // In ranged mode the request becomes a from..to range. "to" is capped by the catalogue
            // version and by the ToVerion of a ranged request with the same code, when one exists.
            // Example: from 3, request to 9, catalogue 7 gives 3..7.
            if(this.__arg.Ranged) {
                var ranged = scheduled.FirstOrDefault(i => i.Code.Equals(data.Item1.Code)) as Core.IRangeVersionData;
                if(ranged != null) {
                    int from = data.Item1.Version;
                    int to = Math.Min(ranged.ToVerion, indexing.TryGetValue(data.Item1.Code, out IVersionData catalog) ? catalog.Version : int.MaxValue);
                    return new RangedDataRequest(data.Item1.Code, from, to);
                } else {
                    int from = data.Item1.Version;
                    // -1 marks "no catalogue entry for this code", the same sentinel
                    // GetRangedVersion uses for an open end.
                    int to = indexing.TryGetValue(data.Item1.Code, out IVersionData catalog) ? catalog.Version : -1 ;
                    return new RangedDataRequest(data.Item1.Code, from, to);
                }
            } else {
                return data.Item1;
            }
        }

        /// <summary>
        /// 스케줄러에 설정된 요청 시간이 지났는지에 대한 여부를 반환
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public bool InTime(DateTime n)
        {
            // JIT is always due. Scheduled and Periodic are due when no time is set, or once
            // RequestTime is at or before n. A positive remaining gap keeps Max above 0.0. Any
            // other type is never due.
            if (SchedulerType.JIT == this.__arg.Type) {
                return true;
            } else if(SchedulerType.Scheduled == this.__arg.Type) {
                if (false == this.__arg.RequestTime.HasValue) {
                    return true;
                }
                return 0.0 == Math.Max(0.0, this.__arg.RequestTime.Value.Subtract(n).TotalSeconds);
            } else if(SchedulerType.Periodic == this.__arg.Type) {
                if (false == this.__arg.RequestTime.HasValue) {
                    return true;
                }
                return 0.0 == Math.Max(0.0, this.__arg.RequestTime.Value.Subtract(n).TotalSeconds);
            }

            return false;
        }

        /// <summary>
        /// 해당 선박의 스케줄된 버전 목록을 열거합니다.
        /// </summary>
        public IEnumerable<SchedulerVersion> Versions(SchedulerTarget target)
        {
            // Matches on "IMO@CustCode", ignoring case.
            return this.__versions.Where(v => this.UniqueId(v).Equals(this.UniqueId(target), StringComparison.InvariantCultureIgnoreCase)).ToArray();
        }

        /// <summary>
        /// 클래스 소멸시에 내부 리스트에 생성된 데이타가 있을 경우 모두 해제합니다.
        /// </summary>
        public void Dispose()
        {
            // Clears every private instance field that holds an IList, found by reflection. The
            // dictionaries are not ILists and are left untouched.
            foreach(var f in this.GetType().GetFields(
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)) {
                System.Collections.IList v = f.GetValue(this) as System.Collections.IList;
                if (v != null) {
                    v.Clear();
                    v = null;
                }
            }
        }

        int GetVersion(IEnumerable<IVersionData> v)
        {
            IEnumerable<IVersionData> data = v.DefaultIfEmpty();
            // An empty group counts as version 1. Otherwise the first element's version is used,
            // not the highest.
            return (v.Count() == 0) ? 1 : (data.ElementAt(0) == null) ? 1 : data.ElementAt(0).Version;
        }

        IList<IVersionData> QuerySentVer(string id)
        {
            if (!this.__sentVer.ContainsKey(id)) {
                this.__sentVer[id] = new List<IVersionData>();
            }

            return this.__sentVer[id];
        }

        IList<IVersionData> QuerySchedule(string id)
        {
            if(!this.__requests.ContainsKey(id)) {
                this.__requests[id] = new List<IVersionData>();
            }

            return this.__requests[id];
        }

        IList<Tuple<IVersionData,bool>> NormalizeRequest(IList<IVersionData> catalog, IList<IVersionData> requests)
        {
            // With CatalogAllVersions off, only codes that were requested survive (inner join). A
            // request above the catalogue version is dropped.
            if(false == this.__arg.CatalogAllVersions) {
                var result = requests.Join(catalog, o => o.Code, i => i.Code, (o, i) => new {
                                    Code = o.Code, 
                                    Version = Math.Min(o.Version, i.Version), 
                                    Filtered = i.Version < o.Version, 
                                    Scheduled = i.Version >= o.Version
                                }).Where(i => false == i.Filtered).ToArray();
                return result.Select(i => new Tuple<IVersionData, bool>(new Order.DataRequest(i.Code, i.Version), i.Scheduled)).ToList();
            } else {
                // With CatalogAllVersions on, every catalogue code is produced. A code with no
                // request is compared against the default version 1, so catalogue 5 vs. no request
                // gives 1 and Scheduled = true.
                Func<IEnumerable<IVersionData>, int> GetCatalogVer = (v) => this.GetVersion(v);
                var result = catalog.GroupJoin(requests, outer => outer.Code, inner => inner.Code, (outer, inner) => new {
                                    Code = outer.Code,
                                    Version = Math.Min(outer.Version, GetCatalogVer(inner)),
                                    Filtered = outer.Version < GetCatalogVer(inner),
                                    Scheduled = outer.Version >= GetCatalogVer(inner)
                                }).Where(i => false == i.Filtered).ToArray();
                return result.Select(i => new Tuple<IVersionData, bool>(new Order.DataRequest(i.Code, i.Version), i.Scheduled)).ToList();
            }
        }

        IList<Tuple<IVersionData, bool>> Normalize(IList<IVersionData> requests, IList<IVersionData> sents)
        {
            Func<IEnumerable<IVersionData>, int> GetSentVer = (v) => this.GetVersion(v);
            // The next version to send is one past the last sent version, capped at the target
            // version. Example: sent 3, target 7 gives 4. When nothing was sent, the default 1
            // gives 2. Modified is true whenever the target differs from the sent version.
            var result = requests.GroupJoin(sents, outer => outer.Code, inner => inner.Code, (outer, inner) => new {
                                Code = outer.Code,
                                Version = Math.Min(GetSentVer(inner) + 1, outer.Version),
                                Modified = (outer.Version != GetSentVer(inner))
                            });
            return result.Select(i => new Tuple<IVersionData,bool>(new Order.DataRequest(i.Code, i.Version),i.Modified)).ToList();
        }

        IList<SchedulerVersion> Reduce(IList<SchedulerVersion> input)
        {
            return input.Distinct(new SchedulerVersionEquality()).ToList();
        }

        Tuple<string,string> UniqueId(string id)
        {
            // Expects exactly one "@". A key without one throws at ElementAt(1).
            string[] v = id.Split(new string[] { "@" }, StringSplitOptions.None);
            return new Tuple<string,string>(v.ElementAt(0), v.ElementAt(1));
        }

        string UniqueId(SchedulerVersion version)
        {
            return string.Format("{0}@{1}", version.IMO, version.CustCode);
        }

        string UniqueId(SchedulerTarget target)
        {
            return string.Format("{0}@{1}", target.IMO, target.CustCode);
        }

        /// <summary>
        /// 스케줄러에 의해 카탈로그 데이타가 부여된 증분 인덱스 값을 가져옵니다.
        /// </summary>
        /// <remarks>
        /// requested data index 와는 다른 방식으로 동작함에 주의
        /// </remarks>
        public int ReqIdx
        {
            get
            {
                return this.__reqIdx;
            }
            set
            {
                this.__reqIdx = value;
            }
        }

        /// <summary>
        /// 스캐줄러에 설정된 옵션값을 가져옵니다.
        /// </summary>
        public SchedulerArg Arg
        {
            get
            {
                return this.__arg;
            }
        }

        /// <summary>
        /// 스케줄러의 대상(선박) 목록을 읽습니다.
        /// </summary>
        public IEnumerable<SchedulerTarget> Targets
        {
            get
            {
                return this.__targets;
            }
        }

        /// <summary>
        /// 등록된 모든 스케줄 전송 목록들을 소진합니다.
        /// </summary>
        /// <remarks>
        /// Complete() 메소드를 호출하여 스케줄 전송 여부를 산정하고 반드시 반드시 반드시!! 이 메소드를 호출하여 그 결과값을 이용해 메일이나 파일로 송신하여야 합니다.
        /// </remarks>
        public IEnumerable<SchedulerVersion> AllVersions
        {
            get
            {
                return this.__versions;
            }
        }
    }

    /// <summary>
    /// 스케줄러에 대한 옵션을 표현합니다.
    /// </summary>
    public sealed class SchedulerArg : ICloneable
    {
        // Readonly
        private readonly SchedulerType __stype;
        private readonly NetworkType __ntype;
        private Nullable<DateTime> __schTime = null;
        private bool __catalogAllVersions = true;
        private bool __ranged = false;

        private SchedulerArg(SchedulerType stype = SchedulerType.None, 
            NetworkType ntype = NetworkType.None, Nullable<DateTime> reqTime = null)
        {
            this.__stype = stype;
            this.__ntype = ntype;
            this.__schTime = reqTime;
        }

        /// <summary>
        /// 개체를 초기화 합니다.
        /// </summary>
        /// <param name="stype"></param>
        /// <param name="ntype"></param>
        /// <param name="reqTime"></param>
        /// <returns></returns>
        public static SchedulerArg New(SchedulerType stype = SchedulerType.None, 
            NetworkType ntype = NetworkType.None, Nullable<DateTime> schTime = null)
        {
            return new SchedulerArg(stype, ntype, schTime);
        }

        public SchedulerArg SetRequestTime(DateTime time)
        {
            this.__schTime = time;
            return this;
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// 스케줄러 종류를 읽습니다.
        /// </summary>
        public SchedulerType Type
        {
            get
            {
                return this.__stype;
            }
        }

        /// <summary>
        /// 스케줄러 네트워크 종류를 읽습니다.
        /// </summary>
        public NetworkType Network
        {
            get
            {
                return this.__ntype;
            }
        }

        /// <summary>
        /// 스케줄러로 보낼 DateTime 값을 읽습니다.
        /// </summary>
        public Nullable<DateTime> RequestTime
        {
            get
            {
                return this.__schTime;
            }
        }

        /// <summary>
        /// 선박에서 요청하지 않은 데이타에 대해 최신 버전 카탈로그 목록을 송신할 수 있는지에 대한 여부를 가져오거나 설정합니다.
        /// </summary>
        /// <remarks>
        /// 기본 값은 true 입니다.
        /// false로 설정하는 경우, 스캐쥴 대상 목록에 있지 않으면 송신되지 않습니다.
        /// </remarks>
        public bool CatalogAllVersions
        {
            get {
                return this.__catalogAllVersions;
            }
            set {
                this.__catalogAllVersions = value;
            }
        }

        /// <summary>
        /// 요청한 버전부터 현재버전 - 1 까지 선박으로 송신할지의 여부를 가져오거나 설정합니다.
        /// </summary>
        public bool Ranged
        {
            get {
                return this.__ranged;
            }
            set {
                this.__ranged = value;
            }
        }

        /// <summary>
        /// JIT 옵션을 만듭니다.
        /// </summary>
        /// <param name="ntype"></param>
        /// <returns></returns>
        public static SchedulerArg AsJIT(NetworkType ntype = NetworkType.None)
        {
            return New(SchedulerType.JIT, ntype);
        }

        /// <summary>
        /// Periodic 옵션을 만듭니다.
        /// </summary>
        /// <param name="ntype"></param>
        /// <returns></returns>
        public static SchedulerArg AsPeriodic(NetworkType ntype = NetworkType.None)
        {
            return New(SchedulerType.Periodic, ntype);
        }

        /// <summary>
        /// Scheduled 옵션을 만듭니다.
        /// </summary>
        /// <param name="ntype"></param>
        /// <param name="schTime"></param>
        /// <returns></returns>
        public static SchedulerArg AsScheduled(NetworkType ntype = NetworkType.None, Nullable<DateTime> schTime = null)
        {
            return New(SchedulerType.Scheduled, ntype, schTime);
        }
    }

    /// <summary>
    /// 스케줄러 목표를 나타냅니다.
    /// </summary>
    /// <remarks>
    /// Custcd만으로는 식별이 불가능 할 수 있기 때문에 IMO 번호로 식별합니다.
    /// </remarks>
    [Serializable]
    public sealed class SchedulerTarget : ICloneable
    {
        readonly string __custcd;
        readonly string __imo;
        readonly string __email;

        /// <summary>
        /// Scheduler 개체를 임시로 식별할 수 있도록 하는 고유값을 입력해 두는 곳
        /// </summary>
        object __refId = default;

        /// <summary>
        /// Scheduler Target 개체를 만듭니다.
        /// </summary>
        /// <param name="custcd">고객 코드</param>
        /// <param name="imo">IMO 번호</param>
        public SchedulerTarget(string custcd, string imo, string email, object refId = null)
        {
            
            this.__custcd = custcd;
            this.__imo = imo;
            this.__email = email;
            this.__refId = refId;
        }

        /// <summary>
        /// Scheduler 개체를 생성합니다.
        /// </summary>
        /// <param name="custcd"></param>
        /// <param name="imo"></param>
        /// <returns></returns>
        public static SchedulerTarget New(string custcd, string imo, string email, object refId = null)
        {
            return new SchedulerTarget(custcd, imo, email, refId);
        }

        public override string ToString()
        {
            return string.Format("{0} | {1} | {2}", this.__custcd, this.__imo, this.__email);
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// 스케줄러의 타겟 고객코드를 가져옵니다.
        /// </summary>
        public string CustCode
        {
            get
            {
                return this.__custcd;
            }
        }

        /// <summary>
        /// 스케줄러의 타겟 선박의 IMO 번호를 가져옵니다.
        /// </summary>
        public string IMO
        {
            get
            {
                return this.__imo;
            }
        }

        /// <summary>
        /// 스케줄러의 타겟 선박 관련 이메일 주소를 가져옵니다.
        /// </summary>
        public string EmailAddr
        {
            get {
                return this.__email;
            }
        }

        /// <summary>
        /// 스케줄러가 네트워크로 송신시 Catalog.Service.Scheduler.Target 메소드로 넘긴 객체를 참조할 수 있음
        /// </summary>
        public object RefId
        {
            get {
                return this.__refId;
            }
            set {
                this.__refId = value;
            }
        }
    }

    [Serializable]
    public sealed class SchedulerVersion : ICloneable
    {
        IVersionData __request;
        string __custcd;
        string __imo;
        bool __mustModifySentVersion;
        bool __canScheduleVersion;

        public SchedulerVersion(string custcd, string imo, IVersionData req)
        {
            this.__custcd = custcd;
            this.__imo = imo;
            this.__request = req;
        }

        public override string ToString()
        {
            return string.Format("{0} | {1} | {2}", this.__custcd, this.__imo, this.__request);
        }

        public SchedulerVersion ModifySentVersion(bool enable)
        {
            this.__mustModifySentVersion = enable;
            return this;
        }

        public SchedulerVersion CanSchedule(bool enable)
        {
            this.__canScheduleVersion = enable;
            return this;
        }

        public SchedulerVersion Compute()
        {
            return this;
        }

        /// <summary>
        /// 해당하는 버전의 IRangeVersionData 개체를 리턴합니다.
        /// </summary>
        /// <returns>지정한 버전 형식으로 초기화된 IRangeVersionData 개체</returns>
        public IRangeVersionData GetRangedVersion()
        {
            if(this.IsRanged) {
                return this.__request as IRangeVersionData;
            }

            // A plain request is wrapped with -1 as the open upper bound.
            return new RangedDataRequest(this.__request.Code, this.__request.Version, -1);
        }

        public object Clone()
        {
            SchedulerVersion output = null;
            output = this.MemberwiseClone() as SchedulerVersion;
            // Request is deep-copied through ICloneable. This throws if the request type does not
            // implement it.
            output.__request = ((ICloneable)this.__request).Clone() as IVersionData;
            return output;
        }

        public string CustCode
        {
            get
            {
                return this.__custcd;
            }
        }

        public string IMO
        {
            get
            {
                return this.__imo;
            }
        }

        public IVersionData Request
        {
            get
            {
                return this.__request;
            }
        }

        /// <summary>
        /// Range 값이 설정되어있는 버전 객체인지에 대한 여부를 읽습니다.
        /// </summary>
        /// <remarks>
        /// true 인 경우, IVersionData 개체로 캐스팅 하면 안 되고, IRangeVersionData 개체로 캐스팅 해서 사용하여야 합니다.
        /// </remarks>
        public bool IsRanged
        {
            get {
                return this.__request is Core.IRangeVersionData;
            }
        }

        public bool SentVersion
        {
            get
            {
                return this.__mustModifySentVersion;
            }
        }

        public bool Scheduled
        {
            get
            {
                return this.__canScheduleVersion;
            }
        }
    }

    sealed class SchedulerVersionEquality : IEqualityComparer<SchedulerVersion>
    {
        public SchedulerVersionEquality()
        {
        }

        public bool Equals(SchedulerVersion x, SchedulerVersion y)
        {
            return x.CustCode.Equals(y.CustCode, StringComparison.InvariantCultureIgnoreCase) &&
                   x.IMO.Equals(y.IMO, StringComparison.InvariantCultureIgnoreCase) &&
                   x.Request.Code.Equals(y.Request.Code) &&
                   x.Request.Version == y.Request.Version;
        }

        /// <summary>
        /// The hash leaves out customer and IMO. Equal objects still hash equally, because Equals
        /// also compares Code and Version.
        /// </summary>
        public int GetHashCode(SchedulerVersion obj)
        {
            return obj.Request.Code.GetHashCode() ^ obj.Request.Version.GetHashCode();
        }
    }
}
