/*
 * Refers to a host setup entry by id and is written as "host_ref"; its Type property is excluded
 * from XML and is the HostSetUp base rather than one concrete host kind.
 */
using System;
using System.Xml.Serialization;

namespace Feather.Core.SetUp
{
	using Core.Data;

	[Serializable]
	[XmlType("host_ref", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
	public sealed class HostSetUpRef : SetUpRef
	{
		#region Constructors

		public HostSetUpRef()
		{
		}
		public HostSetUpRef(string id)
			: base(id)
		{
		}
		public HostSetUpRef(CoreObject o)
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
				return (typeof(HostSetUp));
			}
		}

		#endregion Public Properties
	}
}
