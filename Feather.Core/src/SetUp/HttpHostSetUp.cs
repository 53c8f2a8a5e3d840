/*
 * Describes an HTTP host. HostSetUp handles id, host and port, and this class only fixes Protocol
 * to the http URI scheme and sets the XML type name "http".
 */
using System;
using System.Xml.Serialization;

namespace Feather.Core.SetUp
{
	using Core.Data;

	[Serializable]
	[XmlType("http", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
	public sealed class HttpHostSetUp : HostSetUp
	{
		#region Constructors

		public HttpHostSetUp()
		{
		}
		public HttpHostSetUp(string id, string host, int port)
			: base(id, host, port)
		{
		}
		internal HttpHostSetUp(CoreObject o)
			: base(o)
		{
		}

		#endregion Constructors

		#region Public Override Properties

		public override string Protocol
		{
			get
			{
				return (Uri.UriSchemeHttp);
			}
		}

		#endregion Public Override Properties
	}
}
