/*
 * Describes an FTP host. The base HostSetUp carries id, host and port, and four FTP switches live
 * in the base Storage under keys equal to their XML attribute names. Each getter falls back to the
 * same value as its DefaultValue attribute, so a key that was never set reads as that default.
 * XmlSerializer also omits the attribute when the value equals that default. Protocol is fixed to
 * the ftp URI scheme.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Feather.Core.SetUp
{
	using Core.Data;

	[Serializable]
	[XmlType("ftp", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
	public sealed class FtpHostSetUp : HostSetUp
	{
		#region Constructors

		public FtpHostSetUp()
		{
		}

		public FtpHostSetUp(string id, string host, int port)
			: base(id, host, port)
		{
		}

		internal FtpHostSetUp(CoreObject o)
			: base(o)
		{
		}

		#endregion Constructors

		#region Public Properties

		/// <summary>
		/// The default is true both here and in Storage.Get, so a missing use_passive attribute
		/// reads back as true.
		/// </summary>
		[XmlAttribute("use_passive")]
		[DefaultValue(true)]
		public bool UsePassive
		{
			get
			{
				return (Storage.Get<bool>("use_passive", true));
			}
			set
			{
				Storage.Set("use_passive", value);
			}
		}

		[XmlAttribute("use_binary")]
		[DefaultValue(false)]
		public bool UseBinary
		{
			get
			{
				return (Storage.Get<bool>("use_binary", false));
			}
			set
			{
				Storage.Set("use_binary", value);
			}
		}

		[XmlAttribute("enable-ssl")]
		[DefaultValue(false)]
		public bool EnableSsl
		{
			get
			{
				return (Storage.Get<bool>("enable-ssl", false));
			}
			set
			{
				Storage.Set("enable-ssl", value);
			}
		}

		[XmlAttribute("keep_alive")]
		[DefaultValue(true)]
		public bool KeepAlive
		{
			get
			{
				return (Storage.Get<bool>("keep_alive", true));
			}
			set
			{
				Storage.Set("keep_alive", value);
			}
		}

		#endregion Public Properties

		#region Public Override Properties

		public override string Protocol
		{
			get
			{
				return (Uri.UriSchemeFtp);
			}
		}

		#endregion Public Override Properties
	}
}
