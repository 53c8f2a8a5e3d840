/*
 * Builds and holds a server's XML-serializable configuration: hosts, authenticators, polling
 * periods, initializers, queues, tasks, loggers and free-form data. Each list lives in the
 * inherited Storage under its own key and is created empty on first read. The Add methods first
 * remove any entry with the same id through the matching Remove method. Remove by id then uses the
 * Find methods, which compare ids case-insensitively, so an id keeps at most one entry in a list.
 * The ShouldSerialize methods let XmlSerializer leave out empty lists.
 */
using Galtalix.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Feather.Core.Data;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Feather.Messaging;
using Galtalix.Data;

namespace Feather.Core.SetUp
{
	[Serializable]
	[XmlRoot(Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
	public sealed class ServerSetUp	: CoreObject
	{
		#region [====== Construction ======]
		public ServerSetUp()	{}

		public ServerSetUp(string name)
		{
			this.Name = name;
		}

		internal ServerSetUp(CoreObject o)
			: base(o)
		{}
		#endregion

		#region [====== AddX Methods ======]
		/// <summary>
		/// A null setup is ignored. Otherwise any host whose id matches, ignoring case, is removed
		/// first, so the new setup replaces it. For example, adding "WEB" after "web" leaves only
		/// the "WEB" host. The method returns this so calls can be chained.
		/// </summary>
		public ServerSetUp AddHost(HostSetUp setup)
		{
			if (null == setup)
				return this;

			RemoveHost(setup.Id);
			Hosts.Add(setup);

			return this;
		}

		public ServerSetUp AddAuthenticator(Authenticator authenticator)
		{
			if (null == authenticator)
				return this;

			RemoveAuthenticator(authenticator.Id);
			Autenticators.Add(authenticator);
			return this;
		}

		/// <summary>
		/// An empty or null id adds nothing. The remaining arguments go to Authenticator.New, and
		/// the overload that takes an Authenticator adds the result.
		/// </summary>
		public ServerSetUp AddAuthenticator(string id, string userid, string password)
		{
			if (string.IsNullOrEmpty(id))
				return this;

			RemoveAuthenticator(id);
			AddAuthenticator(Authenticator.New(id, userid, password));
			return this;
		}

		public ServerSetUp AddPollingPeriod(PollingPeriod polling)
		{
			if (null == polling)
				return this;
			RemovePolling(polling.Id);
			PollingPeriods.Add(polling);
			return this;
		}

		public ServerSetUp AddInitializer(Invoker invoker)
		{
			if (null == invoker)
				return this;

			RemoveInitializer(invoker.Id);
			Initializers.Add(invoker);
			return this;
		}

		/// <summary>
		/// Unlike the other Add methods, this one keeps an existing logger with the same id and
		/// returns it unchanged, even when its type differs from T. A new LoggerType is created
		/// only when FindLogger finds no match. It returns the logger rather than this.
		/// </summary>
		public LoggerType AddLogger<T>(string id)
			where T : ILogger
		{
			var logger = this.LoggerSource.FindLogger(id);
			if (null == logger)
			{
				logger = new LoggerType(id, typeof(T));
				this.LoggerSource.AddLogger(logger);
			}

			return logger;
		}

		/// <summary>
		/// No id check is made here. A queue found by FindQueue is removed, and a new QueueSetUp is
		/// then built from the arguments, so an earlier queue's other settings are not carried
		/// over.
		/// </summary>
		public ServerSetUp AddQueue(string id, string path = null, QueueType type = QueueType.Memory)
		{
			var que = FindQueue(id);
			if (null != que)
				Queues.Remove(que);

			Queues.Add(new QueueSetUp(id, type) { QueuePath = path });
			return this;
		}

		/// <summary>
		/// Builds an Invoker for type T that calls its Init method with one string argument named
		/// arg1. That argument holds the literal "@{svc_context}" text. An empty id adds nothing
		/// and returns this.
		/// </summary>
		public ServerSetUp AddInitializer<T>(string id, string desc = null)
			where T : IServerInitializer
		{
			if (string.IsNullOrEmpty(id))
				return this;

			RemoveInitializer(id);
			var init = new Invoker(id, typeof(T));
			init.AddParameter<string>("arg1", "@{svc_context}");
			init.Method = "Init";
			init.Description = desc;
		
			return AddInitializer(init);
		}

		public ServerSetUp AddTask(TaskSetUp task)
		{
			if (null == task)
				return this;

			RemoveTask(task.Id);
			Tasks.Add(task);
			return this;
		}

		/// <summary>
		/// Returns the new TaskSetUp, or null when the id is empty, so the caller can set more
		/// fields on it. The returned object is the same instance that goes into Tasks.
		/// </summary>
		public TaskSetUp AddTask<T>(string id, string desc = null)
			where T : AbstractTask
		{
			if (string.IsNullOrEmpty(id))
				return null;

			TaskSetUp task = null;
			task = new TaskSetUp(typeof(T));
			task.Id = id;
			task.Description = desc;
			RemoveTask(id);
			AddTask(task);
			return task;
		}

		/// <summary>
		/// A null value becomes an empty string in the SetUpData constructor, so the entry is still
		/// added.
		/// </summary>
		public ServerSetUp AddData(string id, string value)
		{
			if (string.IsNullOrEmpty(id))
				return this;

			RemoveData(id);

			Data.Add(new SetUpData(id, value));
			return this;
		}

		#endregion

		#region [====== RemoveX Methods ======]

		/// <summary>
		/// Returns false when FindHost gives null, for example for an empty id or an id not in the
		/// list.
		/// </summary>
		public bool RemoveHost(string id)
		{
			return RemoveHost(FindHost(id));
		}

		public bool RemoveHost(HostSetUp setup)
		{
			if (null == setup)
				return false;

			return Hosts.Remove(setup);
		}

		public bool RemoveInitializer(string id)
		{
			return RemoveInitializer(FindInvoker(id));
		}

		public bool RemoveInitializer(Invoker invoker)
		{
			if (null == invoker)
				return false;

			return Initializers.Remove(invoker);
		}

		public bool RemoveAuthenticator(string id)
		{
			return RemoveAuthenticator(FindAuthenticator(id));
		}

		public bool RemoveAuthenticator(Authenticator authenticator)
		{
			if (null == authenticator)
				return false;

			return Autenticators.Remove(authenticator);
		}

		/// <summary>
		/// Does the same as the other id-based Remove methods, with the null check written inline
		/// instead of passed to the other overload.
		/// </summary>
		public bool RemovePolling(string id)
		{
			var p = FindPolling(id);
			return null == p ? false : PollingPeriods.Remove(p);
		}

		public bool RemovePolling(PollingPeriod polling)
		{
			if (null == polling)
				return false;

			return PollingPeriods.Remove(polling);
		}

		public bool RemoveTask(string id)
		{
			return RemoveTask(FindTask(id));
		}

		public bool RemoveTask(TaskSetUp task)
		{
			if (null == task)
				return false;

			return Tasks.Remove(task);
		}

		public bool RemoveData(string id)
		{
			return RemoveData(FindData(id));
		}

		public bool RemoveData(SetUpData data)
		{
			if (null == data)
				return false;

			return Data.Remove(data);
		}

		public bool RemoveQueue(string id)
		{
			return RemoveQueue(FindQueue(id));
		}

		public bool RemoveQueue(QueueSetUp queue)
		{
			if (null == queue)
				return false;

			return Queues.Remove(queue);
		}

		/// <summary>
		/// The logger source does the lookup and the removal.
		/// </summary>
		public bool RemoveLogger(string id)
		{
			return this.LoggerSource.RemoveLogger(id);
		}

		public bool RemoveLogger(LoggerType logger)
		{
			if (null == logger)
				return false;

			return this.LoggerSource.RemoveLogger(logger);
		}

		#endregion

		#region [====== FindX Methods ======]

		/// <summary>
		/// Returns the first host whose Id equals id, ignoring case with the invariant culture. A
		/// null or empty id returns null without scanning the list.
		/// </summary>
		public HostSetUp FindHost(string id)
		{
			if (string.IsNullOrEmpty(id))
				return null;

			return Hosts.FirstOrDefault(host => host.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase));
		}

		public Authenticator FindAuthenticator(string id)
		{
			if (string.IsNullOrEmpty(id))
				return null;

			return Autenticators.FirstOrDefault(a => a.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase));
		}

		public PollingPeriod FindPolling(string id)
		{
			if (string.IsNullOrEmpty(id))
				return null;

			return PollingPeriods.FirstOrDefault(p => p.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase));
		}

		/// <summary>
		/// Unlike FindHost, there is no empty-id guard here. A null id matches nothing, because
		/// string.Equals returns false for a null argument.
		/// </summary>
		public Invoker FindInvoker(string id)
		{
			return Initializers.FirstOrDefault(i => i.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase));
		}

		public TaskSetUp FindTask(string id)
		{
			return Tasks.FirstOrDefault(t => t.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase));
		}

		public SetUpData FindData(string id)
		{
			return Data.FirstOrDefault(d => d.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase));
		}

		public QueueSetUp FindQueue(string id)
		{
			return Queues.FirstOrDefault(q => q.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase));
		}

		public LoggerType FindLogger(string id)
		{
			return this.LoggerSource.FindLogger(id);
		}

		#endregion

		/// <summary>
		/// Adds nothing to the base clone, so any deep copying of the lists depends on
		/// CoreObject.Clone.
		/// </summary>
		public override object Clone()
		{
			return base.Clone();
		}

		#region [====== Serialization Control ======]

		/// <summary>
		/// XmlSerializer finds these methods by the name ShouldSerialize plus the property name.
		/// ShouldSerializeAutenticators must keep the same spelling as the Autenticators property,
		/// or its check stops being used. Each check reads its property, so it also stores an empty
		/// list in Storage if none was there.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), DebuggerStepThrough]
		public bool ShouldSerializeHosts()
		{
			return 0 < Hosts.Count;
		}

		[EditorBrowsable(EditorBrowsableState.Never), DebuggerStepThrough]
		public bool ShouldSerializeAutenticators()
		{
			return 0 < Autenticators.Count;
		}

		[EditorBrowsable(EditorBrowsableState.Never), DebuggerStepThrough]
		public bool ShouldSerializePollingPeriods()
		{
			return 0 < PollingPeriods.Count;
		}

		[EditorBrowsable(EditorBrowsableState.Never), DebuggerStepThrough]
		public bool ShouldSerializeInitializers()
		{
			return 0 < Initializers.Count;
		}

		[EditorBrowsable(EditorBrowsableState.Never), DebuggerStepThrough]
		public bool ShouldSerializeQueues()
		{
			return 0 < Queues.Count;
		}

		[EditorBrowsable(EditorBrowsableState.Never), DebuggerStepThrough]
		public bool ShouldSerializeTasks()
		{
			return 0 < Tasks.Count;
		}

		[EditorBrowsable(EditorBrowsableState.Never), DebuggerStepThrough]
		public bool ShouldSerializeData()
		{
			return 0 < Data.Count;
		}

		/// <summary>
		/// The logger_source element is written only when it holds at least one logger.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), DebuggerStepThrough]
		public bool ShouldSerializeLoggerSource()
		{
			return 0 < this.LoggerSource.Loggers.Count;
		}
		#endregion
		#region [====== Properties ======]

		/// <summary>
		/// The Order values set the order of the child elements in the XML, from name at 1 to data
		/// at 10.
		/// </summary>
		[XmlElement("name", Order = 1)]
		public string Name
		{
			get { return Storage.SetWhenNull("name",string.Empty).Get<string>("name"); }
			set { Storage.Set("name",value); }
		}

		[XmlElement("description", Order = 2)]
		public string Description
		{
			get { return Storage.SetWhenNull("description",string.Empty).Get<string>("description"); }
			set { Storage.Set("description",value); }
		}

		[XmlArray("hosts", Order = 3)]
		[XmlArrayItem("host")]
		public HostSetUpCollection Hosts
		{
			// A read with nothing stored puts a new empty collection in Storage and returns it, so
			// a list is created before Add is called on it. Setting null clears the key, and the
			// next read creates a fresh empty collection.
			get { return Storage.SetWhenNull("hosts",new HostSetUpCollection()).Get<HostSetUpCollection>("hosts"); }
			set { Storage.Set("hosts",value); }
		}

		[XmlArray("authenticators", Order = 4)]
		[XmlArrayItem("authenticator")]
		public AuthenticatorCollection Autenticators
		{
			get { return Storage.SetWhenNull("authenticators",new AuthenticatorCollection()).Get<AuthenticatorCollection>("authenticators"); }
			set { Storage.Set("authenticators",value); }
		}

		[XmlArray("pollings", Order = 5)]
		[XmlArrayItem("polling")]
		public PollingPeriodCollection PollingPeriods
		{
			get { return Storage.SetWhenNull("pollings",new PollingPeriodCollection()).Get<PollingPeriodCollection>("pollings"); }
			set { Storage.Set("pollings",value); }
		}

		[XmlArray("inits", Order = 6)]
		[XmlArrayItem("init")]
		public InvokerCollection Initializers
		{
			get { return Storage.SetWhenNull("inits",new InvokerCollection()).Get<InvokerCollection>("inits"); }
			set { Storage.Set("inits",value); }
		}

		[XmlArray("queues", Order = 7)]
		[XmlArrayItem("queue")]
		public QueueSetUpCollection Queues
		{
			get { return Storage.SetWhenNull("queues",new QueueSetUpCollection()).Get<QueueSetUpCollection>("queues"); }
			set { Storage.Set("queues",value); }
		}

		[XmlArray("tasks", Order = 8)]
		[XmlArrayItem("task")]
		public TaskSetUpCollection Tasks
		{
			get { return Storage.SetWhenNull("tasks",new TaskSetUpCollection()).Get<TaskSetUpCollection>("tasks"); }
			set { Storage.Set("tasks",value); }
		}

		[XmlElement("logger_source", Order = 9)]
		public LoggerSourceSetUp LoggerSource
		{
			// LoggerSource is stored lazily like the lists, so AddLogger and FindLogger work on a
			// source that nobody assigned.
			get { return Storage.SetWhenNull("logger_source",new LoggerSourceSetUp()).Get<LoggerSourceSetUp>("logger_source"); }
			set { Storage.Set("logger_source",value); }
		}

		[XmlArray("data", Order = 10)]
		[XmlArrayItem("item")]
		public SetUpDataCollection Data
		{
			get { return Storage.SetWhenNull("data",new SetUpDataCollection()).Get<SetUpDataCollection>("data"); }
			set { Storage.Set("data",value); }
		}
		#endregion
	}
}
