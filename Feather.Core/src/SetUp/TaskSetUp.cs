using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using Galtalix.Core;
using Feather.Core.Data;
namespace Feather.Core.SetUp
{
    /// <summary>
    /// 작업(Task) 에 대한 설정 정의자
    /// </summary>
    [Serializable]
    [XmlType("task", Namespace = "http://lwf.example/1.0.0.0")]
    public sealed class TaskSetUp : TypeDefinition
    {
        /// <summary>
        /// 초기화 및 작업에 대한 설정 정보자 정의하는 <see cref="TaskSetUp"/> 클래스의 인스턴스를 생성합니다.
        /// </summary>
        public TaskSetUp()
        {
            // Every collection is created up front so the typed getters below never see a missing
            // key; the connections collection is left to be created lazily by its getter.
            Storage
                .SetWhenNull("hosts", new SetUpRefCollection())
                .SetWhenNull("pollings", new SetUpRefCollection())
                .SetWhenNull("authenticators", new SetUpRefCollection())
                .SetWhenNull("data", new SetUpDataCollection())
                .SetWhenNull("queues", new QueueSetUpRefGroupCollection());
        }

        /// <summary>
        /// <paramref name="type"/>에 대한 작업(Task) 에 대한 설정 정의자
        /// </summary>
        /// <param name="type">정의자가 참조할 작업(Task) 타입</param>
        public TaskSetUp(Type type)
            : base(type)
        {
        }

        /// <summary>
        /// Copy constructor that clones the value storage. CoreObject.Clone finds it by reflection
        /// as the first non-public instance constructor, so it must stay the only non-public one.
        /// </summary>
        internal TaskSetUp(CoreObject o)
            : base(o)
        {
        }

        /// <summary>
        /// 호스트에 대한 설정 식별자 설정에 대한 별칭을 추가합니니다.
        /// </summary>
        /// <param name="id">설정 식별자</param>
        /// <returns>현재 정의자</returns>
        public TaskSetUp AddHost(string id)
        {
            // A null or empty id is ignored and the definer is returned unchanged, so chained
            // calls keep going.
            if (string.IsNullOrEmpty(id)) return this;

            // Removing first keeps ids unique under a case-insensitive match: adding "A" after "a"
            // replaces it and does not duplicate it.
            RemoveHost(id);
            Hosts.Add(new HostSetUpRef(id));

            return this;
        }

        /// <summary>
        /// 호스트에 대한 설정 식별자 설정을 추가합니니다.
        /// </summary>
        /// <param name="setup">추가할 설정</param>
        /// <returns>현재 정의자</returns>
        public TaskSetUp AddHost(HostSetUpRef setup)
        {
            if (null == setup) return this;

            // A new reference with the same id replaces the old one, so the last one added wins.
            RemoveHost(setup.Id);
            Hosts.Add(setup);

            return this;
        }

        /// <summary>
        /// 호스트에 대한 설정 식별자 설정을 추가합니니다.
        /// </summary>
        /// <param name="setup">추가할 설정</param>
        /// <returns>현재 정의자</returns>
        public TaskSetUp AddHost(HostSetUp setup)
        {
            if (null == setup) return this;

            // Only the id is kept; a fresh HostSetUpRef is built and the passed setup object is
            // not stored.
            return AddHost(setup.Id);
        }

        /// <summary>
        /// 연결에 대한 설정 식별자 설정에 대한 별칭을 추가합니니다.
        /// </summary>
        /// <param name="id">설정 식별자</param>
        /// <returns>현재 정의자</returns>
        public TaskSetUp AddConnection(string id)
        {
            return string.IsNullOrEmpty(id) ? this : AddConnection(new ConnectionSetUpRef(id));
        }

        /// <summary>
        /// 연결에 대한 설정 식별자 설정에 대한 별칭을 추가합니니다.
        /// </summary>
        /// <param name="setup">추가할 식별자</param>
        /// <returns>현재 정의자</returns>
        public TaskSetUp AddConnection(ConnectionSetUpRef setup)
        {
            if (setup == null) return this;
            // The match is on the instance, not the id, so a different ConnectionSetUpRef with an
            // equal id is added alongside the existing one.
            RemoveConnection(setup);

            Connections.Add(setup);
            return this;
        }

        /// <summary>
        /// 폴링에 대한 설정 식별자 설정에 대한 별칭을 추가합니니다.
        /// </summary>
        /// <param name="id">설정 식별자</param>
        /// <returns>현재 정의자</returns>
        public TaskSetUp AddPolling(string id)
        {
            if (string.IsNullOrEmpty(id)) return this;

            RemovePolling(id);
            Pollings.Add(new PollingPeriodSetUpRef(id));

            return this;
        }

        /// <summary>
        /// 폴링에 대한 설정 식별자 설정을 추가합니니다.
        /// </summary>
        /// <param name="setup">추가할 설정</param>
        /// <returns>현재 정의자</returns>
        public TaskSetUp AddPolling(PollingPeriod setup)
        {
            // As with hosts, only the id of the polling period is kept.
            if (null == setup) return this;

            return AddPolling(setup.Id);
        }

        /// <summary>
        /// 인증기에 대한 설정 식별자 설정에 대한 별칭을 추가합니니다.
        /// </summary>
        /// <param name="id">설정 식별자</param>
        /// <returns>현재 정의자</returns>
        public TaskSetUp AddAuthenticator(string id)
        {
            if (string.IsNullOrEmpty(id)) return this;

            RemoveAuthenticator(id);
            Authenticators.Add(new AuthenticatorSetUpRef(id));
            return this;
        }

        /// <summary>
        /// 인증기에 대한 설정 식별자 설정을 추가합니니다.
        /// </summary>
        /// <param name="setup">추가할 설정</param>
        /// <returns>현재 정의자</returns>
        public TaskSetUp AddAuthenticator(Authenticator setup)
        {
            if (null == setup) return this;

            return AddAuthenticator(setup.Id);
        }

        /// <summary>
        /// 미리 정의해 둔 데이터를 추가합니다.
        /// </summary>
        /// <param name="id">식별자</param>
        /// <param name="val">값</param>
        /// <returns>현재 정의자</returns>
        public TaskSetUp AddData(string id, string val)
        {
            if (string.IsNullOrEmpty(id)) return this;

            RemoveData(id);
            Data.Add(new SetUpData(id, val));

            return this;
        }

        /// <summary>
        /// <paramref name="id"/>에 대한 큐 & 큐 그룹의 설정에 대한 별칭을 추가하고, 추가된 별칭에 대한 큐 그룹의 별칭 인스턴스를 반환합니다.
        /// </summary>
        /// <param name="id">식별자</param>
        /// <returns>별칭에 대한 큐 그룹의 별칭 인스턴스</returns>
        public QueueSetUpRefGroup AddQueueGroup(string id)
        {
            // An existing group with this id (case-insensitive, trimmed) is dropped, so the
            // returned group starts out empty.
            RemoveQueueGroup(id);
            return AddQueueGroup(new QueueSetUpRefGroup(id));
        }

        /// <summary>
        /// <paramref name="group"/>에 대한 큐 & 큐 그룹의 설정에 대한 별칭을 추가하고, 추가된 별칭에 대한 큐 그룹의 별칭 인스턴스를 반환합니다.
        /// </summary>
        /// <param name="group">별칭으로 등록될 큐 그룹 인스턴스</param>
        /// <returns>별칭에 대한 큐 그룹의 별칭 인스턴스</returns>
        public QueueSetUpRefGroup AddQueueGroup(QueueSetUpRefGroup group)
        {
            // Unlike the other Add methods, a null group is not guarded here; a null reaches
            // QueueGroups.Add unchanged.
            RemoveQueueGroup(group);
            QueueGroups.Add(group);
            return group;
        }

        /// <summary>
        /// <paramref name="id"/>에 해당하는 호스트 설정 식별자를 찾아 삭제합니다.
        /// </summary>
        /// <param name="id">식별자</param>
        /// <returns>삭제 성공하면, <c>true</c></returns>
        public bool RemoveHost(string id)
        {
            if (string.IsNullOrEmpty(id)) return false;

            // When no host matches, FindHost returns null and the overload returns false.
            return RemoveHost(FindHost(id));
        }

        /// <summary>
        /// <paramref name="setup"/>에 해당하는 호스트 설정을 삭제합니다.
        /// </summary>
        /// <param name="setup">호스트 설정</param>
        /// <returns>삭제 성공하면, <c>true</c></returns>
        public bool RemoveHost(SetUpRef setup)
        {
            if (null == setup) return false;

            return Hosts.Remove(setup);
        }

        /// <summary>
        /// <paramref name="id"/>에 해당하는 폴링 설정 식별자를 찾아 삭제합니다.
        /// </summary>
        /// <param name="id">식별자</param>
        /// <returns>삭제 성공하면, <c>true</c></returns>
        public bool RemovePolling(string id)
        {
            if (string.IsNullOrEmpty(id)) return false;

            // Collection.Remove on a null that is not in the list returns false, so an unknown id
            // yields false.
            return Pollings.Remove(FindPolling(id));
        }

        /// <summary>
        /// <paramref name="setup"/>에 해당하는 폴링 설정을 삭제합니다.
        /// </summary>
        /// <param name="setup">폴링 설정</param>
        /// <returns>삭제 성공하면, <c>true</c></returns>
        public bool RemovePolling(SetUpRef setup)
        {
            if (null == setup) return false;

            return Pollings.Remove(setup);
        }

        /// <summary>
        /// <paramref name="id"/>에 해당하는 인증기 설정 식별자를 찾아 삭제합니다.
        /// </summary>
        /// <param name="id">식별자</param>
        /// <returns>삭제 성공하면, <c>true</c></returns>
        public bool RemoveAuthenticator(string id)
        {
            if (string.IsNullOrEmpty(id)) return false;

            return RemoveAuthenticator(FindAutenticator(id));
        }

        /// <summary>
        /// <paramref name="setup"/>에 해당하는 인증기 설정을 삭제합니다.
        /// </summary>
        /// <param name="setup">인증기 설정</param>
        /// <returns>삭제 성공하면, <c>true</c></returns>
        public bool RemoveAuthenticator(SetUpRef setup)
        {
            if (null == setup) return false;

            return Authenticators.Remove(setup);
        }

        /// <summary>
        /// <paramref name="id"/>에 해당하는 연결 설정 식별자를 찾아 삭제합니다.
        /// </summary>
        /// <param name="id">식별자</param>
        /// <returns>삭제 성공하면, <c>true</c></returns>
        public bool RemoveConnection(string id)
        {
            return string.IsNullOrEmpty(id) ? false : RemoveConnection(FindConnection(id));
        }

        /// <summary>
        /// <paramref name="setup"/>에 해당하는 연결 설정을 삭제합니다.
        /// </summary>
        /// <param name="setup">연결 설정</param>
        /// <returns>삭제 성공하면, <c>true</c></returns>
        public bool RemoveConnection(SetUpRef setup)
        {
            // Any SetUpRef that is not a ConnectionSetUpRef is refused with false, even if an
            // equal item exists.
            if (null == setup || !(setup is ConnectionSetUpRef)) return false;
            return Connections.Remove(setup);
        }

        /// <summary>
        /// <paramref name="id"/>에 해당하는 데이터 정의를 찾아 삭제합니다.
        /// </summary>
        /// <param name="id">식별자</param>
        /// <returns>삭제 성공하면, <c>true</c></returns>
        public bool RemoveData(string id)
        {
            return string.IsNullOrEmpty(id) ? false : RemoveData(FindData(id));
        }

        /// <summary>
        /// <paramref name="data"/>에 해당하는 데이터 정의를 삭제합니다.
        /// </summary>
        /// <param name="data">데이터 정의</param>
        /// <returns>삭제 성공하면, <c>true</c></returns>
        public bool RemoveData(SetUpData data)
        {
            return null == data ? false : Data.Remove(data);
        }

        /// <summary>
        /// <paramref name="id"/>에 해당하는 큐 및 큐 그룹 정의를 찾아 삭제합니다.
        /// </summary>
        /// <param name="id">식별자</param>
        /// <returns>삭제 성공하면, <c>true</c></returns>
        public bool RemoveQueueGroup(string id)
        {
            // An empty id makes FindQueueGroup return null, which the overload turns into false.
            return RemoveQueueGroup(FindQueueGroup(id));
        }

        /// <summary>
        /// <paramref name="group"/>에 해당하는 큐 및 큐 그룹 정의를 삭제합니다.
        /// </summary>
        /// <param name="group">큐 그룹</param>
        /// <returns>삭제 성공하면, <c>true</c></returns>
        public bool RemoveQueueGroup(QueueSetUpRefGroup group)
        {
            return null == group ? false : QueueGroups.Remove(group);
        }

        /// <summary>
        /// <paramref name="id"/>에 해당하는 큐 및 큐 그룹 별칭을 찾습니다.
        /// </summary>
        /// <param name="id">식별자</param>
        /// <returns>찾은 큐 및 큐 그룹 별칭</returns>
        public QueueSetUpRefGroup FindQueueGroup(string id)
        {
            // Only the search id is trimmed, and the comparison uses the current culture, unlike
            // the invariant-culture lookups below; " Q1 " matches a group "q1".
            return string.IsNullOrEmpty(id) ? null : QueueGroups.FirstOrDefault(g => id.Trim().Equals(g.Id, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// <paramref name="id"/>에 해당하는 기본 데이터 별칭을 찾습니다.
        /// </summary>
        /// <param name="id">식별자</param>
        /// <returns>찾은 데이터 별칭</returns>
        public SetUpData FindData(string id)
        {
            // The item's Id is dereferenced, so a data entry with a null Id throws during the
            // search.
            return string.IsNullOrEmpty(id) ? null : Data.FirstOrDefault(d => d.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// <paramref name="id"/>에 해당하는 인증기 설정 별칭을 찾습니다.
        /// </summary>
        /// <param name="id">식별자</param>
        /// <returns>찾은 인증기 설정 별칭</returns>
        public SetUpRef FindAutenticator(string id)
        {
            return string.IsNullOrEmpty(id) ? null : Authenticators.FirstOrDefault(a => a.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// <paramref name="id"/>에 해당하는 폴링 설정 별칭을 찾습니다.
        /// </summary>
        /// <param name="id">식별자</param>
        /// <returns>찾은 폴링 설정 별칭</returns>
        public SetUpRef FindPolling(string id)
        {
            return string.IsNullOrEmpty(id) ? null : Pollings.FirstOrDefault(p => p.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase));

        }

        /// <summary>
        /// <paramref name="id"/>에 해당하는 호스트 설정 별칭을 찾습니다.
        /// </summary>
        /// <param name="id">식별자</param>
        /// <returns>찾은 호스트 설정 별칭</returns>
        public SetUpRef FindHost(string id)
        {
            return string.IsNullOrEmpty(id) ? null : Hosts.FirstOrDefault(h => h.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// <paramref name="id"/>에 해당하는 연결 설정 별칭을 찾습니다.
        /// </summary>
        /// <param name="id">식별자</param>
        /// <returns>찾은 연결 설정 별칭</returns>
        public SetUpRef FindConnection(string id)
        {
            return string.IsNullOrEmpty(id) ? null : Connections.FirstOrDefault(c => c.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Only hosts, authenticators and pollings get their own copies. Connections, data and
        /// queue groups stay as they are in the storage clone made by the base class.
        /// </summary>
        public override object Clone()
        {
            var task    = base.Clone() as TaskSetUp;
            task.Hosts  = Hosts.Clone() as SetUpRefCollection;
            task.Authenticators = Authenticators.Clone() as SetUpRefCollection;
            task.Pollings       = Pollings.Clone() as SetUpRefCollection;
            return task;
        }


        /// <summary>
        /// XmlSerializer calls the ShouldSerializeX methods by naming convention. Returning false
        /// omits the element, so empty collections and descriptions are not written.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerStepThrough]
        public bool ShouldSerializeDescription() { return !string.IsNullOrEmpty((string)Description); }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerStepThrough]
        public bool ShouldSerializeHosts() { return 0 < Hosts.Count; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerStepThrough]
        public bool ShouldSerializeConnections() { return 0 < Connections.Count; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerStepThrough]
        public bool ShouldSerializePollings() { return 0 < Pollings.Count; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerStepThrough]
        public bool ShouldSerializeAuthenticators() { return 0 < Authenticators.Count; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerStepThrough]
        public bool ShouldSerializeData() { return 0 < Data.Count; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerStepThrough]
        public bool ShouldSerializeQueueGroups() { return 0 < QueueGroups.Count; }

        /// <summary>
        /// 설명을 참조 또는 설정합니다.
        /// </summary>
        [XmlElement("description", Order = 80)]
        public CData Description
        {
            // The getter stores an empty CData on first read, so reading never returns null.
            get { return Storage.SetWhenNull("description", new CData(string.Empty)).Get<CData>("description"); }
            set { Storage.Set("description", value); }
        }

        /// <summary>
        /// 호스트 설정 별칭들을 참조 또는 설정합니다.
        /// </summary>
        [XmlArray("hosts", Order = 90)]
        [XmlArrayItem("host", Type = typeof(HostSetUpRef))]
        public SetUpRefCollection Hosts
        {
            get { return Storage.SetWhenNull("hosts", new SetUpRefCollection()).Get<SetUpRefCollection>("hosts"); }
            set { Storage.Set("hosts", value); }
        }

		/// <summary>
        /// 연결 설정 별칭들을 참조 또는 설정합니다.
        /// </summary>
        [XmlArray("connections", Order = 91)]
        [XmlArrayItem("connection", Type = typeof(ConnectionSetUpRef))]
        public SetUpRefCollection Connections
        {
            // Connections is the one collection the constructor does not create; this getter
            // creates it on first access.
            get { return Storage.SetWhenNull("connections", new SetUpRefCollection()).Get<SetUpRefCollection>("connections"); }
            set { Storage.Set("connections", value); }
        }

        /// <summary>
        /// 폴링 설정 별칭들을 참조 또는 설정합니다.
        /// </summary>
        [XmlArray("pollings", Order = 92)]
        [XmlArrayItem("polling", Type = typeof(PollingPeriodSetUpRef))]
        public SetUpRefCollection Pollings
        {
            get { return Storage.SetWhenNull("pollings", new SetUpRefCollection()).Get<SetUpRefCollection>("pollings"); }
            set { Storage.Set("pollings", value); }
        }

        /// <summary>
        /// 인증기 설정 별칭들을 참조 또는 설정합니다.
        /// </summary>
        [XmlArray("authenticators", Order = 93)]
        [XmlArrayItem("authenticator", Type = typeof(AuthenticatorSetUpRef))]
        public SetUpRefCollection Authenticators
        {
            get { return Storage.SetWhenNull("authenticators", new SetUpRefCollection()).Get<SetUpRefCollection>("authenticators"); }
            set { Storage.Set("authenticators", value); }
        }

        /// <summary>
        /// 기본 데이터에 대한 정의를 참조 또는 설정합니다.
        /// </summary>
        [XmlArray("data", Order = 94)]
        [XmlArrayItem("item", Type = typeof(SetUpData))]
        public SetUpDataCollection Data
        {
            get { return Storage.SetWhenNull("data", new SetUpDataCollection()).Get<SetUpDataCollection>("data"); }
            set { Storage.Set("data", value); }
        }

        /// <summary>
        /// 큐 & 큐 그룹에 대한 설정 별칭 정의를 참조 또는 설정합니다.
        /// </summary>
        [XmlArray("queue_groups", Order = 95)]
        [XmlArrayItem("queue_group", Type = typeof(QueueSetUpRefGroup))]
        public QueueSetUpRefGroupCollection QueueGroups
        {
            // The property is QueueGroups but the storage key is "queues". The constructor uses
            // the same key, and the two must stay in step.
            get { return Storage.SetWhenNull("queues", new QueueSetUpRefGroupCollection()).Get<QueueSetUpRefGroupCollection>("queues"); }
            set { Storage.Set("queues", value); }
        }
    }
}
