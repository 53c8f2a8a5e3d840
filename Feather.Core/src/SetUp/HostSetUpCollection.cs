/*
 * A list of host settings of any concrete HostSetUp kind. The XmlInclude attributes name the
 * derived host types that XmlSerializer must know to write and read items typed as HostSetUp.
 * Clone copies every item through its own Clone into a new list.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Feather.Core.SetUp
{
	[Serializable()]
	[XmlType("hosts", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
	[XmlInclude(typeof(FtpHostSetUp))]
	[XmlInclude(typeof(HttpHostSetUp))]
	[XmlInclude(typeof(HttpsHostSetUp))]
	[XmlInclude(typeof(NetTcpHostSetUp))]
	[XmlInclude(typeof(SmtpHostSetUp))]
	[XmlInclude(typeof(Pop3HostSetUp))]
	public sealed class HostSetUpCollection : Collection<HostSetUp>, ICloneable
	{
		#region Constructors

		public HostSetUpCollection()
		{
		}

		public HostSetUpCollection(IList<HostSetUp> list)
			: base(list)
		{
		}

		#endregion Constructors

		#region ICloneable Members

		public object Clone()
		{
			return new HostSetUpCollection(
				(from i in Items select i.Clone() as HostSetUp).ToList()
			);
		}

		#endregion ICloneable Members
	}
}
