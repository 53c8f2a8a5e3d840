/*
 * Refers to an authenticator setup entry by id, with the constructors passing straight to
 * SetUpRef; Type names Authenticator as the target and is marked XmlIgnore, so it is not written
 * to XML.
 */
using System;
using System.Xml.Serialization;

namespace Feather.Core.SetUp
{
	using Core.Data;

	[Serializable]
	[XmlType(Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
	public sealed class AuthenticatorSetUpRef : SetUpRef
	{
		#region Constructors

		public AuthenticatorSetUpRef()
		{
		}
		public AuthenticatorSetUpRef(string id)
			: base(id)
		{
		}
		internal AuthenticatorSetUpRef(CoreObject o)
			: base(o)
		{
		}

		#endregion Constructors

		#region Public Properties

		[XmlIgnore]
		public override Type Type
		{
			get
			{
				return (typeof(Authenticator));
			}
		}

		#endregion Public Properties
	}
}
