using System.Collections.Generic;

namespace Catalog.App
{	
	using Package;
	using Map.Model;
	using Notice;
	using Inventory.New;

	/// <summary>
	/// Interface for accessing data bundle packaging action
	/// </summary>
	public interface IPackageFactory
	{
		/// <summary>
		/// Create a map package
		/// </summary>
		/// <param name="package">The package container</param>
		/// <returns></returns>
		PackageBuilder<IEnumerable<MapObject>> MapBuilder(DataPackage package, ServiceCommand cmd = null);

		/// <summary>
		/// Get the inventory package
		/// </summary>
		/// <param name="package"></param>
		/// <returns></returns>
		PackageBuilder<IEnumerable<InventoryBundle>> InventoryBuilder(DataPackage package, ServiceCommand cmd = null);

		/// <summary>
		/// Get the notice package
		/// </summary>
		/// <param name="package"></param>
		/// <returns></returns>
		PackageBuilder<NoticeBundle> NoticeBuilder(DataPackage package, ServiceCommand cmd = null);

		/// <summary>
		/// Build the map from the data package
		/// </summary>
		/// <param name="package"></param>
		/// <returns></returns>
		PackageResolver<IEnumerable<MapObject>> MapResolver(DataPackage package);

		/// <summary>
		/// Safely get the inventory component without worry
		/// as to what is in the data package
		/// </summary>
		/// <param name="package"></param>
		/// <returns></returns>
		PackageResolver<IEnumerable<InventoryBundle>> InventoryResolver(DataPackage package);

		/// <summary>
		/// Get information about current status
		/// or news etc
		/// </summary>
		/// <param name="package"></param>
		/// <returns></returns>
		PackageResolver<NoticeBundle> NoticeResolver(DataPackage package);
	}
}
