/*
 * String keys for the tab menu modes; the value of CATALOG is "OTHER PRODUCT", so comparisons must
 * use the constant rather than its name.
 */
namespace Catalogue.Repository
{
    internal class TabMenuModeClass
    {
        public const string BASKET = "BASKET";

        public const string INVENTORY = "INVENTORY";

        public const string PAPER_PRODUCT_MANAGEMENT = "PAPER_PRODUCT_MANAGEMENT";

        public const string DIGITAL = "DIGITAL";

        public const string PAPER = "PAPER";

        public const string CATALOG = "OTHER PRODUCT";
    }
}
