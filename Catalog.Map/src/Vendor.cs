/*
 * Registry of named vendors. The static constructor fills a dictionary whose keys equal the
 * upper-case vendor names, and the static properties return fixed entries from it. Find looks a
 * name up after trimming and upper-casing it. Others builds a vendor outside the registry, which
 * Find will not return. CatalogResolverFactory matches a vendor's upper-cased Name against
 * resolver attribute names.
 */
using System;
using System.Collections.Generic;

namespace Catalog.Map
{
	[Serializable]
	public sealed class Vendor
	{
		private string __name;
		private string __description;
		public static IDictionary<string, Vendor> __vendors;

		static Vendor()
		{
			__vendors = new Dictionary<string, Vendor>();
			// A duplicate key would make Add throw here, and the type would then fail with a
			// TypeInitializationException.
			__vendors.Add("UKHO", new Vendor("UKHO", "UKHO Vendor"));
			__vendors.Add("KOREA", new Vendor("KOREA", "KOREA Vendor"));
			__vendors.Add("JAPAN", new Vendor("JAPAN", "JAPAN Vendor"));
			__vendors.Add("AUS", new Vendor("AUS", "Australia Vendor"));
			__vendors.Add("NOAA", new Vendor("NOAA", "NOAA Vendor"));
			__vendors.Add("INTERNAL", new Vendor("INTERNAL", "-- Internal Use --"));
			__vendors.Add("DOMESTIC", new Vendor("DOMESTIC", "Domestic Vendor"));
			__vendors.Add("FOREIGN", new Vendor("FOREIGN", "Foreign Vendor"));
			__vendors.Add("UKHO_MISC", new Vendor("UKHO_MISC", "UKHO Misc Vendor"));
			__vendors.Add("KOREA_MISC", new Vendor("KOREA_MISC", "KOREA Misc Vendor"));
			__vendors.Add("JCG_MISC", new Vendor("JCG_MISC", "JCG Misc Vendor"));
			__vendors.Add("AUS_MISC", new Vendor("AUS_MISC", "AUS Misc Vendor"));
			__vendors.Add("FAA_MISC", new Vendor("FAA_MISC", "FAA Misc Vendor"));
		}

		private Vendor(string name, string description = null)
		{
			__name = name;
			__description = description;
		}

		public string Name { get { return __name; } }

		public string Description { get { return __description; } }

		public static Vendor Find(string name)
		{
			// Null or empty names give null; for example " aus_misc " finds the AUS_MISC entry.
			if(string.IsNullOrEmpty(name)) return null;
			var key = name.Trim().ToUpperInvariant();
			return __vendors.ContainsKey(key) ? __vendors[key] : null;
		}

		/// <summary>
		/// The name is stored as given; the factory upper-cases it when matching.
		/// </summary>
		public static Vendor Others(string name, string description = null)
		{
			return new Vendor(name, description);
		}

		public static Vendor Internal { get { return __vendors["INTERNAL"]; } }
		public static Vendor UKHO { get { return __vendors["UKHO"]; } }
		public static Vendor Korea { get { return __vendors["KOREA"]; } }
		public static Vendor Japan { get { return __vendors["JAPAN"]; } }
		/// <summary>
		/// Returns the NOAA entry.
		/// </summary>
		public static Vendor US { get { return __vendors["NOAA"]; } }
		public static Vendor UKHOMisc { get { return __vendors["UKHO_MISC"]; } }
		public static Vendor KoreaMisc { get { return __vendors["KOREA_MISC"]; } }
		public static Vendor JCGMisc { get { return __vendors["JCG_MISC"]; } }
		public static Vendor AusMisc { get { return __vendors["AUS_MISC"]; } }
		public static Vendor FAAMisc { get { return __vendors["FAA_MISC"]; } }
		public static Vendor Australia { get { return __vendors["AUS"]; } }
		public static Vendor Domestic { get { return __vendors["DOMESTIC"]; } }
		public static Vendor Foreign { get { return __vendors["FOREIGN"]; } }
	}
}
