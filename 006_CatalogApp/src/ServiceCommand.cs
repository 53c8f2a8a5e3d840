namespace Catalog.App
{
	/// <summary>
	/// Any message sent must have this at a minimum
	/// </summary>
	[System.Serializable]
	public sealed class ServiceCommand
	{
		/// <summary>
		/// Command kinds; the value becomes the invoker's MIN, and 008 PackageManager picks
		/// SqlMapBatchService for 1 (the MIN the persist invokers declare).
		/// </summary>
		public enum ServiceType
		{
			Posting = 1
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
