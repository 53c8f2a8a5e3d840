using Feather.Core.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Feather.Core.SetUp
{
	/// <summary>
	/// Represents a collection object that contains the collection of SetUpRef object.
	/// </summary>
	[Serializable]
	[XmlType("refs", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
	[XmlInclude(typeof(HostSetUpRef))]
	[XmlInclude(typeof(PollingPeriodSetUpRef))]
	[XmlInclude(typeof(AuthenticatorSetUpRef))]
	[XmlInclude(typeof(ConnectionSetUpRef))]
	public sealed class SetUpRefCollection : System.Collections.ObjectModel.Collection<SetUpRef>, System.ICloneable
	{
		#region[====== Construction ======]

		/// <summary>
		/// Creates a new instance of this object.
		/// </summary>
		public SetUpRefCollection() { }

		/// <summary>
		/// Creates a new instance of this object.
		/// </summary>
		/// <param name="list">The list object to initiate this collection.</param>
		public SetUpRefCollection(IList<SetUpRef> list)
			: base(list)
		{

		}
		#endregion

		#region [====== IClonable ======]
		public object Clone()
		{
			// Clones each reference, so changing Enabled or Id on the copy leaves the original
			// untouched.
			return new SetUpRefCollection(Items.Select(i => i.Clone() as SetUpRef).ToList());
		}
		#endregion
	}
}
