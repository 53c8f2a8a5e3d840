/*
 * Describes an HTTPS host. HostSetUp handles id, host and port, and this class only fixes Protocol
 * to the https URI scheme and sets the XML type name "https".
 */
using System;
using System.Xml.Serialization;

namespace Feather.Core.SetUp
{
	using Core.Data;

	[Serializable]
	[XmlType("https", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
	public sealed class HttpsHostSetUp : HostSetUp
	{
		#region Constructors

		public HttpsHostSetUp()
		{
		}
		public HttpsHostSetUp(string id, string host, int port)
			: base(id, host, port)
		{
		}
		internal HttpsHostSetUp(CoreObject o)
			: base(o)
		{
		}

		#endregion Constructors

		#region Public Override Properties

		public override string Protocol
		{
			get
			{
				return (Uri.UriSchemeHttps);
			}
		}

		#endregion Public Override Properties
	}
}
