/*
 * A list of Authenticator items that XmlSerializer writes under the type name "authenticators";
 * Clone deep-copies it by cloning each item into a new list.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Feather.Core.SetUp
{
	[Serializable()]
	[XmlType("authenticators", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
	public sealed class AuthenticatorCollection : Collection<Authenticator>, ICloneable
	{
		#region Constructors

		public AuthenticatorCollection()
		{
		}

		/// <summary>
		/// Collection&lt;T&gt; wraps the given list rather than copying it, so later changes to
		/// that list show through this collection.
		/// </summary>
		public AuthenticatorCollection(IList<Authenticator> list) : base(list)
		{
		}

		#endregion Constructors

		#region ICloneable Members

		public object Clone()
		{
			return new AuthenticatorCollection(
				(from i in Items select i.Clone() as Authenticator).ToList()
			);
		}

		#endregion ICloneable Members
	}
}
