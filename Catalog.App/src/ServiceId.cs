namespace Catalog.App
{
	/// <summary>
	/// A basic service ID list for a simple service container
	/// </summary>
	public static class ServiceId
	{
		/// <summary>
		/// The model object
		/// </summary>
		public const int System = 0;

		/// <summary>
		/// The map of the current state of events
		/// </summary>
		public const int Map = 1;

		/// <summary>
		/// Inventory bundles list
		/// </summary>
		public const int Inventory = 2;

		/// <summary>
		/// Notifications of any type
		/// </summary>
		public const int Notice = 3;

		/// <summary>
		/// Software updates
		/// </summary>
		public const int Patch = 4;

		/// <summary>
		/// Miscellaneous
		/// </summary>
		public const int Misc = 998;

		/// <summary>
		/// The user
		/// </summary>
		public const int User = 999;
	}
}
