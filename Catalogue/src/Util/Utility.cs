/*
 * Helpers for the catalogue view: one tells whether a stored update date is more than a week old,
 * and the other formats a map point as latitude and longitude in degrees and decimal minutes.
 */
using System;
using System.Text;
using ThinkGeo.MapSuite.Core;

namespace Catalogue.Util
{
    public static class Utility
    {
        /// <summary>
        /// Compares calendar dates only, not times. Example: eight days ago gives 8, which is more
        /// than 7, so the result is true; exactly seven days ago gives false, and a future date
        /// gives a negative count and false. If parsing fails, the date stays DateTime.MinValue,
        /// the day count is very large, and the result is true.
        /// </summary>
        public static bool UpdateDateCheck(string lastUpdateDate)
        {
            try
            {                
                double value = 9999999;

                DateTime currentTime;
                DateTime basisTime = DateTime.Now;
                
                DateTime.TryParse(lastUpdateDate, out currentTime);

                double dayElapsed =  (basisTime.Date - currentTime.Date).TotalDays;

                // Caps the elapsed days at 9999999; a value that large is already more than 7, so
                // the cap does not change the result.
                if (value > dayElapsed)
                {
                    value = dayElapsed;
                }

                if (value > 7)
                {
                    return true;
                }           
                return false;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Example: Y = -33.5 and X = 126.25 give "33 30.0 S  126 15.0 E". Latitude degrees are
        /// padded to two digits and longitude degrees to three. Minutes have one decimal place, and
        /// "N1" uses the current culture's separators.
        /// </summary>
        public static string CalculatePosition(PointShape ps)
        {
            StringBuilder sb = new StringBuilder();
            double latitude = Math.Abs(ps.Y);
            sb.Append(((int)latitude).ToString("D2"));
            sb.Append(" ");
            sb.Append(((latitude - (int)latitude) * 60).ToString("N1"));
            sb.Append(" ");
            // A value of exactly zero is not greater than zero, so it is labelled S here and W for
            // longitude.
            if (ps.Y > 0)
            {
                sb.Append("N");
            }
            else
            {
                sb.Append("S");
            }

            sb.Append("  ");

            double longitude = Math.Abs(ps.X);
            sb.Append(((int)longitude).ToString("D3"));
            sb.Append(" ");
            sb.Append(((longitude - (int)longitude) * 60).ToString("N1"));
            sb.Append(" ");
            if (ps.X > 0)
            {
                sb.Append("E");
            }
            else
            {
                sb.Append("W");
            }
            return sb.ToString();
        }
    }
}
