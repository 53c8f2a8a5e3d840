using System;
using System.Collections.Generic;
using System.Linq;
using Feather.Core.Data;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Feather.Core.SetUp
{
	/// <summary>
	/// Represents a server setup file object.
	/// </summary>
	[Serializable]
	[XmlType("svr_setup_file", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
	public sealed class ServerSetUpFile	:	CoreObject
	{
		#region [====== Construction ======]
		/// <summary>
		/// Creates a new instance of setup file.
		/// </summary>
		public ServerSetUpFile()
		{}

		/// <summary>
		/// Cretes a new instance of setup file.
		/// </summary>
		/// <param name="id">The id of the setup.</param>
		/// <param name="fname">The setup file path.</param>
		/// <param name="use">A value indicates whether the this setup is in use.</param>
		public ServerSetUpFile(string id, string fname, bool use = true)
		{
			// Null id and file arguments are stored as empty strings, so Id and File are never
			// null after this constructor.
			Storage.SetWhenNull("id",id,string.Empty)
				.SetWhenNull("file",fname,string.Empty)
				.SetWhenNull("use",use);
		}

		internal ServerSetUpFile(ServerSetUpFile o)
			: base(o)
		{}
		#endregion

		/// <summary>
		/// Gets or sets the id of this setup file.
		/// </summary>
		[XmlAttribute("id")]
		public string Id
		{
			get { return Storage.Get<string>("id",string.Empty); }
			set { Storage.Set("id",value); }
		}

		/// <summary>
		/// Gets or sets whether the this setup file is in use.
		/// </summary>
		[XmlAttribute("use"), DefaultValue(true)]
		public bool Use
		{
			// An unset flag reads as true, matching the DefaultValue, so XmlSerializer leaves
			// use="true" out of the output.
			get { return Storage.Get<bool>("use",true); }
			set { Storage.Set("use",value); }
		}

		/// <summary>
		/// Gets or sets the setup file path.
		/// </summary>
		[XmlText]
		public string File
		{
			get	{ return Storage.Get<string>("file",string.Empty); }
			set	{ Storage.Set("file",value); }
		}
	
	}


	/// <summary>
	/// Represents a collection of setup file.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
	public sealed class ServerSetUpFileCollection 
		: Collection<ServerSetUpFile>, 
		ICloneable
	{
		#region [====== Contruction ======]

		/// <summary>
		/// Creates a new instance of collection.
		/// </summary>
		public ServerSetUpFileCollection()
		{}

		/// <summary>
		/// Creates a new instance of collection.
		/// </summary>
		/// <param name="list">The list object to initiate the collection.</param>
		public ServerSetUpFileCollection(IList<ServerSetUpFile> list)
			: base(list)
		{}
		#endregion

		#region [====== ICloneable ======]
		public object Clone()
		{
			// Deep copy: every file is cloned, so editing the clone leaves the source entries
			// unchanged.
			return new ServerSetUpFileCollection(this.Items.Select(i => i.Clone() as ServerSetUpFile).ToList());
		}
		#endregion
	}


	/// <summary>
	/// Represents a group of file setup.
	/// </summary>
	[Serializable]
	[XmlType("svr_setup_group", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
	public sealed class ServerSetUpGroup	: CoreObject
	{
		#region [====== Construction ======]

		/// <summary>
		/// Creates a new instance of setup group.
		/// </summary>
		public ServerSetUpGroup()	{}


		internal ServerSetUpGroup(ServerSetUpGroup o)
			: base(o)
		{}

		#endregion

		#region [====== Add & Remove Methods ======]


		/// <summary>
		/// Creates and adds a new setup file into this group.
		/// </summary>
		/// <param name="id">The id of the setup file.</param>
		/// <param name="fname">The setup file path.</param>
		/// <returns>The server setup group itself.</returns>
		public ServerSetUpGroup AddSetUp(string id, string fname)
			=> AddSetUp(new ServerSetUpFile(id, fname));


		/// <summary>
		/// Adds the setup file into this setup group.
		/// </summary>
		/// <param name="setup">The setup file.</param>
		/// <returns>The server setup group itself.</returns>
		public ServerSetUpGroup AddSetUp(ServerSetUpFile setup)
		{
			if (null == setup)
				return this;

			// The existing entry is removed before the new one is appended, so a replaced file
			// moves to the end of the list.
			var curr = FindSetUp(setup.Id);
			if(null != curr)
				RemoveSetUp(setup.Id);

			Files.Add(setup);
			return this;
		}

		/// <summary>
		/// Removes the setup file with the given id.
		/// </summary>
		/// <param name="id">The id of the setup file to remove.</param>
		/// <returns>True if the setup file is removed, false if there is no setup file with given id to be removed.</returns>
		public bool RemoveSetUp(string id)
		{
			var current = FindSetUp(id);
			if (null == current)
				return false;

			return Files.Remove(current);
		}
		#endregion

		#region [====== Find Methods ======]

		/// <summary>
		/// Finds the setup file with the specified id.
		/// </summary>
		/// <param name="id">The id of the setup file to find.</param>
		/// <returns>The setup file with the given id; null if there is no setup file with given id could be found.</returns>
		public ServerSetUpFile FindSetUp(string id)
		{
			// SingleOrDefault throws if two files share an id ignoring case. That can only happen
			// when Files is filled directly rather than through AddSetUp.
			return Files.SingleOrDefault(f => f.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase));
		}

		#endregion
		#region [====== Properties ======]

		/// <summary>
		/// Gets or sets the collection of setup file.
		/// </summary>
		[XmlArray("files")]
		[XmlArrayItem("file")]
		public ServerSetUpFileCollection Files
		{
			get { return Storage.SetWhenNull("files",new ServerSetUpFileCollection()).Get<ServerSetUpFileCollection>("files"); }
			set { Storage.Set("files",value); }
		}
		#endregion
	}
}
