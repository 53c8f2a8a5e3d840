/*
 * Holds one set of credentials (id, user id, password, display name, description) and maps it to
 * XML through XmlSerializer attributes: Id is an attribute and the rest are elements in order 1 to
 * 4. Equality and hashing depend only on the user id and password, so two instances with different
 * Id, display name or description still compare equal. Clone is a memberwise copy, and because
 * every field is an immutable string the copy shares nothing that can change under it.
 */
using System;

using System.Xml.Serialization;

namespace Feather.Core.SetUp
{
	[Serializable]
	[XmlType("authenticator", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
	public sealed class Authenticator : ICloneable
	{
		string __id;
		string __userid;
		string __password;
		string __dispName;
		string __desc;

		/// <summary>
		/// Parameterless constructor for XmlSerializer; it fills id, user id and password with
		/// empty strings and leaves display name and description null.
		/// </summary>
		public Authenticator()
			: this(string.Empty, string.Empty, string.Empty)
		{
		}
		private Authenticator(string id, string userid, string password)
		{
			this.__id = id;
			this.__userid = userid;
			this.__password = password;
		}

		public static Authenticator New(string id, string userid, string password)
		{
			return new Authenticator(id, userid, password);
		}

		#region Overrides

		/// <summary>
		/// Prints the user id as Id, not the Id property, and masks the password.
		/// </summary>
		public override string ToString()
		{
			return (string.Format("[ Id={0}, Password=*** ]", this.__userid));
		}
		/// <summary>
		/// The is-check rejects null and foreign types first, so auth below is never null.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (null == obj)
			{
				return (false);
			}
			else if (!(obj is Authenticator))
			{
				return (false);
			}

			var auth = obj as Authenticator;

			return (
				this.__userid.Equals(auth.__userid, StringComparison.InvariantCulture)
					&&
				this.__password.Equals(auth.__password, StringComparison.InvariantCulture)
			);
		}
		/// <summary>
		/// XORs the hash codes of the user id and password; since XOR is symmetric, swapping the
		/// two values gives the same hash.
		/// </summary>
		public override int GetHashCode()
		{
			return (
				this.__userid.GetHashCode() ^ this.__password.GetHashCode()
			);
		}

		#endregion Overrides

		#region ICloneable Members

		public object Clone()
		{
			return (this.MemberwiseClone());
		}

		#endregion

		#region Properties

		[XmlAttribute("id")]
		public string Id
		{
			get
			{
				return (this.__id);
			}
			set
			{
				this.__id = value;
			}
		}
		[XmlElement("user_id", Order = 1)]
		public string UserId
		{
			get
			{
				return (this.__userid);
			}
			set
			{
				this.__userid = value;
			}
		}
		[XmlElement("password", Order = 2)]
		public string Password
		{
			get
			{
				return (this.__password);
			}
			set
			{
				this.__password = value;
			}
		}

		[XmlElement("display-name", Order = 3)]
		public string DisplayName
		{
			get
			{
				return (this.__dispName);
			}
			set
			{
				this.__dispName = value;
			}
		}
		[XmlElement("description", Order = 4)]
		public string Description
		{
			get
			{
				return (this.__desc);
			}
			set
			{
				this.__desc = value;
			}
		}

		#endregion Properties
	}
}
