using System.Collections.Generic;
using System.IO;
using System.Text;
using Catalog.Client;
using Catalog.Order;
using Catalogue.Repository;

namespace Catalogue.Handler
{
    /// <summary>
    /// Reads an AOS file: the vessel order XML (root AOS) that the order parts write, with the
    /// ordered products under CATALOG and the vessel profile under VESSEL.
    /// </summary>
    public static class XmlSupportForAOS
    {
        /// <summary>
        /// Adds one item per ordered product to items, its type being the catalogue code the order
        /// carries, and puts a route drawn into the profile's ROTATION as "LINESTRING(...)" into
        /// route. Returns null when the file was read, or the message to show when it was not.
        /// </summary>
        public static string GetAOSList_ALDALIN(string fileName, List<StorageItem> items, ref string route)
        {
            VslOrder order = OrderManager.FromXml(File.ReadAllText(fileName, Encoding.UTF8));
            if (order == null)
                return "Could not read file!\r\nFile is not an AOS file!";

            foreach (OrderItem orderItem in order.OrderItems)
            {
                items.Add(new StorageItem { ProductType = orderItem.Type, ProductNo = orderItem.Number, Title = orderItem.Title?.ToString() ?? "", Scale = orderItem.Scale ?? "" });
            }

            string rotation = order.Profile?.Rotation?.ToString();
            if (rotation != null && rotation.StartsWith("LINESTRING"))
                route = rotation;

            return null;
        }
    }
}
