using System;
using System.Collections.Generic;
using System.Linq;
using Feather.Core.Data;
using System.Xml.Serialization;
using Galtalix.Core;
using System.Collections.ObjectModel;

namespace Feather.Core.SetUp
{
	/// <summary>
	/// Represents a setup data object.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
	public sealed class SetUpData	: CoreObject
	{
		#region [====== Construction ======]

		/// <summary>
		/// Creates a new instance of this object.
		/// </summary>
		public SetUpData()
		{}

		/// <summary>
		/// Creates a new instance of this object.
		/// </summary>
		/// <param name="id">The id of the setup data object.</param>
		/// <param name="val">The value of the setup data object.</param>
		public SetUpData(string id, string val)
		{
			this.Id = id;
			// A null value is stored as an empty string so that Value never holds null.
			this.Value = val ?? string.Empty;
		}

		internal SetUpData(CoreObject o)
			: base(o)
		{}

		#endregion

		/// <summary>
		/// Gets or sets the id of this setup data object.
		/// </summary>
		[XmlAttribute("id")]
		public string Id
		{
			get { return Storage.SetWhenNull("id",string.Empty).Get<string>("id"); }
			set { Storage.Set("id",value); }
		}


		/// <summary>
		/// Gets or sets the value of this object.
		/// </summary>
		[XmlElement("value", Order = 1)]
		public CData Value
		{
			get { return Storage.SetWhenNull("value",(CData)string.Empty).Get<CData>("value"); }
			set { Storage.Set("value",value); }
		}
	}


	/// <summary>
	/// Represents a collection of setup data objects.
	/// </summary>
	[Serializable]
	[XmlType("data", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
	public sealed class SetUpDataCollection	:	Collection<SetUpData>, ICloneable
	{
		#region [====== Construction ======]
		/// <summary>
		/// Creates a new instance of this object.
		/// </summary>
		public SetUpDataCollection()
		{}

		/// <summary>
		/// Creates a new instance of this object.
		/// </summary>
		/// <param name="list">The list provides items to be added into this collection.</param>
		public SetUpDataCollection(IList<SetUpData> list)
			: base(list)
		{}
		#endregion


		#region [====== ICloneable ======]

		/// <summary>
		/// Creates a duplicated object of this collection.
		/// </summary>
		/// <returns>A duplicated object of this collection.</returns>
		public object Clone()
		{
			// Deep copy: each item is cloned, so the copy shares no SetUpData instances with the
			// source.
			return new SetUpDataCollection(this.Items.Select(i => i.Clone() as SetUpData).ToList());
		}
		#endregion
	}
}
