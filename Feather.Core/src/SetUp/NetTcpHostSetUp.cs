/*
 * Describes a TCP host written as "tcp" in XML; everything except Protocol comes from HostSetUp,
 * and Protocol returns Uri.UriSchemeNetTcp, the "net.tcp" scheme.
 */
using System;
using System.Xml.Serialization;

namespace Feather.Core.SetUp
{
	using Core.Data;

	[Serializable]
	[XmlType("tcp", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
	public sealed class NetTcpHostSetUp : HostSetUp
	{
		#region Constructors

		public NetTcpHostSetUp()
		{
		}
		public NetTcpHostSetUp(string id, string host, int port)
			: base(id, host, port)
		{
		}
		public NetTcpHostSetUp(CoreObject o)
			: base(o)
		{
		}

		#endregion Constructors

		#region Public Override Properties

		public override string Protocol
		{
			get
			{
				return (Uri.UriSchemeNetTcp);
			}
		}

		#endregion Public Override Properties
	}
}
