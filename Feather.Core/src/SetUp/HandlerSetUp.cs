/*
 * A handler definition built on TypeDefinition that can nest further handlers under a "handlers"
 * XML array, so handlers form a tree of any depth.
 */
using System;
using System.Xml.Serialization;

namespace Feather.Core.SetUp
{
	[Serializable()]
	[XmlType("handler", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
	public sealed class HandlerSetUp : TypeDefinition
	{
		#region Constructors

		public HandlerSetUp()
		{
		}

		public HandlerSetUp(Type type)
			: base(type)
		{
		}

		#endregion Constructors

		#region Properties

		[XmlArray("handlers", Order = 90)]
		[XmlArrayItem("handler", Type = typeof(HandlerSetUp))]
		public HandlerSetUpCollection Handlers
		{
			// Stores an empty collection under "handlers" when the key holds null and then reads
			// the stored value back, so items added to the returned collection are kept.
			get
			{
				return Storage.SetWhenNull("handlers", 
					new HandlerSetUpCollection()).Get<HandlerSetUpCollection>("handlers");
			}
			set
			{
				Storage.Set("handlers", value);
			}
		}

		#endregion Properties
	}
}
