/*
 * Refers to a connection setup entry by id and is written as "connection_ref"; its Type property
 * is excluded from XML and names DbConnection as the target type.
 */
using System;
using System.Data.Common;
using System.Xml.Serialization;

namespace Feather.Core.SetUp
{
	using Core.Data;

	[Serializable]
	[XmlType("connection_ref", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
	public sealed class ConnectionSetUpRef : SetUpRef
	{
		#region Constructors

		public ConnectionSetUpRef()
		{
		}
		public ConnectionSetUpRef(string id)
			: base(id)
		{
		}
		internal ConnectionSetUpRef(CoreObject o)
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
				return (typeof(DbConnection));
			}
		}

		#endregion Public Properties
	}
}
