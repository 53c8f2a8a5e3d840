using System;
using Feather.Core.Data;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Feather.Core.SetUp
{
	/// <summary>
	/// SMTP host setup. SSL is written as an attribute only when it is enabled.
	/// </summary>
	[Serializable]
	[XmlType("smtp", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
	public sealed class SmtpHostSetUp	: HostSetUp
	{
		#region [====== Construction ======]

		/// <summary>
		/// Creates a new instance of this object.
		/// </summary>
		public SmtpHostSetUp()	{}

		/// <summary>
		/// Creates a new instance of this object.
		/// </summary>
		/// <param name="id">The id of the host.</param>
		/// <param name="host">The host name.</param>
		/// <param name="port">The port number in which the host resides.</param>
		public SmtpHostSetUp(string id, string host, int port)
			: base(id, host, port)
		{}

		internal SmtpHostSetUp(CoreObject o)
			: base(o)
		{}
		#endregion

		/// <summary>
		/// Gets the protocol of this host uses.
		/// </summary>
		public override string Protocol
		{
			get { return "smtp"; }
		}
		#region [====== Serialization Control ======]
		[EditorBrowsable(EditorBrowsableState.Never), DebuggerStepThrough]
		public bool ShouldSerializeEnableSsl()
		{
			// A false value is omitted from the XML, and an absent attribute reads back as false,
			// so false round-trips through save and load.
			return this.EnableSsl;
		}
		#endregion

		/// <summary>
		/// Gets or sets a boolean value indicating whether to use secure socket layer (SSL).
		/// </summary>
		[XmlAttribute("enable-ssl")]
		public bool EnableSsl
		{
			get { return Storage.Get<bool>("enable-ssl",false); }
			set { Storage.Set("enable-ssl",value); }
		}
	}
}
