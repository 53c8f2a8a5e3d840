/*
 * Describes a UDP host written as "udp" in XML; everything except Protocol comes from HostSetUp,
 * and Protocol returns the literal string "udp".
 */
using System;
using System.Xml.Serialization;

namespace Feather.Core.SetUp
{
	using Core.Data;

	[Serializable]
	[XmlType("udp", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
	public sealed class NetUdpHostSetUp : HostSetUp
	{
		#region Constructors

		public NetUdpHostSetUp()
		{
		}
		public NetUdpHostSetUp(string id, string host, int port)
			: base(id, host, port)
		{
		}
		public NetUdpHostSetUp(CoreObject o)
			: base(o)
		{
		}

		#endregion Constructors

		#region Public Override Properties

		public override string Protocol
		{
			get
			{
				return ("udp");
			}
		}

		#endregion Public Override Properties
	}
}
