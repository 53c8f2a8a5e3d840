using System;
using Feather.Core.Data;
using Galtalix.Core;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Feather.Core.SetUp
{
	/// <summary>
	/// Represents a host setup.
	/// </summary>
	[Serializable]
	[XmlType("host", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
	[XmlInclude(typeof(FtpHostSetUp))]
	[XmlInclude(typeof(HttpHostSetUp))]
	[XmlInclude(typeof(HttpsHostSetUp))]
	[XmlInclude(typeof(NetTcpHostSetUp))]
	[XmlInclude(typeof(SmtpHostSetUp))]
	[XmlInclude(typeof(Pop3HostSetUp))]
	public abstract class HostSetUp		: CoreObject
	{
		#region [====== Construction ======]

		/// <summary>
		/// Creates a new instance of this object.
		/// </summary>
		public HostSetUp() {}

		/// <summary>
		/// Creates a new instance of this object.
		/// </summary>
		/// <param name="id">The id of the host.</param>
		/// <param name="host">The host name.</param>
		/// <param name="port">The port number in which the host resides.</param>
		public HostSetUp(string id, string host, int port)
		{
			this.Id = id;
			this.Host = host;
			this.Port = port;
		}

		internal HostSetUp(CoreObject o)
			: base(o)
		{}
		#endregion

		/// <summary>
		/// Gets the protocol of this host uses.
		/// </summary>
		[XmlIgnore]
		public abstract string Protocol { get; }

		#region [====== Serialization Control ======]
		/// <summary>
		/// An empty description is left out of the XML.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeDescription()
		{
			return !string.IsNullOrEmpty(Description);
		}

		/// <summary>
		/// The authenticator element is written only when a reference with a non-empty id exists,
		/// so an empty reference is dropped on save.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeAuthenticator()
		{
			return HasAuthenticator;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeData()
		{
			// The null check is defensive, since the getter always supplies a collection.
			return null != Data && 0 < Data.Count;
		}
		#endregion

		/// <summary>
		/// Gets or sets the id of this host.
		/// </summary>
		[XmlAttribute("id")]
		public string Id
		{
			get { return Storage.SetWhenNull("id",string.Empty).Get<string>("id"); }
			set { Storage.Set("id", value); }
		}

		/// <summary>
		/// Gets or sets the host name.
		/// </summary>
		[XmlElement("host", Order = 1)]
		public string Host
		{
			get { return Storage.SetWhenNull("host",string.Empty).Get<string>("host"); }
			set { Storage.Set("host",value); }
		}

		/// <summary>
		/// Gets or sets the port number in which the host resides
		/// </summary>
		[XmlElement("port", Order = 2)]
		public int Port
		{
			get { return Storage.SetWhenNull("port",0).Get<int>("port"); }
			set { Storage.Set("port",value); }
		}

		/// <summary>
		/// Gets or sets the description of this host.
		/// </summary>		
		[XmlElement("description", Order = 3)]
		public string Description
		{
			get { return Storage.SetWhenNull("description",string.Empty).Get<string>("description"); }
			set { Storage.Set("description",value); }
		}

		/// <summary>
		/// Gets or sets the authenticator used to authorize access to the host.
		/// </summary>
		[XmlElement("authenticator", Order = 4)]
		public AuthenticatorSetUpRef Authenticator
		{
			get { return Storage.Get<AuthenticatorSetUpRef>("authenticator"); }
			set { Storage.Set("authenticator",value); }
		}


		/// <summary>
		/// Gets a boolean value indicating whether has an authenticator.
		/// </summary>
		[XmlIgnore]
		public bool HasAuthenticator
		{
			get {
				// A reference whose id is null or empty counts as no authenticator.
				return Authenticator != null && !string.IsNullOrEmpty(Authenticator.Id);
			}
		}


		/// <summary>
		/// Gets or sets the optional data of this host.
		/// </summary>
		[XmlArray("data", Order = 99)]
		[XmlArrayItem("item")]
		public SetUpDataCollection Data
		{
			get { return Storage.SetWhenNull("data",new SetUpDataCollection()).Get<SetUpDataCollection>("data"); }
			set { Storage.Set("data",value); }
		}

	}
}
