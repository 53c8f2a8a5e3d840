/*
 * Six scale values that fall from OVERVIEW_OVER at 5,000,000 down to HARBOUR at 4,000, each one
 * smaller than the one before.
 */
namespace Catalogue.Repository
{
    public class ViewScaleClass
    {
        public const long OVERVIEW_OVER = 5000000L;

        public const long OVERVIEW = 1500000L;

        public const long GENERAL = 350000L;

        public const long COASTAL = 90000L;

        public const long APPROACH = 22000L;

        public const long HARBOUR = 4000L;
    }
}
