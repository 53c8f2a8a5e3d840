using System;
using System.Xml.Serialization;
using Feather.Core.Data;
using System.ComponentModel;
using Galtalix.Core;

namespace Feather.Core.SetUp
{
	/// <summary>
	/// Represents a setup reference to other setups.
	/// </summary>
	[XmlInclude(typeof(HostSetUpRef))]
	[XmlInclude(typeof(PollingPeriodSetUpRef))]
	[XmlInclude(typeof(AuthenticatorSetUpRef))]
	[XmlInclude(typeof(ConnectionSetUpRef))]
	[XmlInclude(typeof(QueueSetUpRef))]
	[Serializable]
	public abstract class SetUpRef	: NotifierObject
	{
		#region [====== Construction ======]

		/// <summary>
		/// Creates a new instance of this object.
		/// </summary>
		public SetUpRef()	{}


		/// <summary>
		/// Creates a new instance of this object.
		/// </summary>
		/// <param name="id">The id of the setup referred to.</param>
		public SetUpRef(string id)
		{
			// Types that can appear where a SetUpRef is serialized must be listed in the
			// XmlInclude attributes, or XmlSerializer cannot write or read them.
			Id = id;
		}

		internal SetUpRef(CoreObject obj)
			: base(obj)
		{}

		#endregion

		/// <summary>
		/// Gets the type of the setup referred to.
		/// </summary>
		[XmlIgnore]
		public abstract Type Type { get; }
		

		/// <summary>
		/// Gets or sets the id of the setup referred to.
		/// </summary>
		[XmlAttribute("id")]
		public string Id
		{
			// No default is applied, so Id stays null until it is set.
			get { return Storage.Get<string>("id"); }
			set { Storage.Set("id",value); }
		}

		/// <summary>
		/// Gets or sets a value indicates if the setup referred to is active.
		/// </summary>
		[XmlAttribute("endabled"), DefaultValue(true)]
		public bool Enabled
		{
			// An unset flag reads as true, and the first read stores that value.
			get { return Storage.SetWhenNull("endabled",true).Get<bool>("endabled"); }
			set { Storage.Set("endabled",value); }
		}
	}
}
