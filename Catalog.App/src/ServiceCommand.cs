namespace Catalog.App
{
	/// <summary>
	/// Any message sent must have this at a minimum
	/// </summary>
	[System.Serializable]
	public sealed class ServiceCommand
	{
		/// <summary>
		/// Command kinds; the value becomes the invoker's MIN. Posting is 0: Catalog.Client PackageManager
		/// writes such maps by their state through SqlMapService, which records the versions the
		/// next weekly package is checked against (1 would pick the insert-only SqlMapBatchService).
		/// </summary>
		public enum ServiceType
		{
			Posting = 0
		}

		/// <summary>
		/// Set once in the constructor and never changed, so a command keeps the model number it
		/// was created with.
		/// </summary>
		private readonly int __min;

		private ServiceCommand(int min) 
		{
			__min = min;
		}

		/// <summary>
		/// Some common static creation methods
		/// </summary>
		public static ServiceCommand New(int min) { return new ServiceCommand(min); }

		/// <summary>
		/// Model number
		/// </summary>
		public int MIN { get { return __min; } }
	}
}
