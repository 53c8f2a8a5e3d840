/*
 * Holds the row model for the route table and the converters used to show its coordinate strings.
 * Each TableRoutePosition stores a waypoint as degree-minute strings plus N/S and E/W hemisphere
 * letters. It also holds the leg distance, remaining distance and course that the window fills in.
 * Every bound property raises PropertyChanged on set, so the grid refreshes when the window writes
 * computed values. The two converters reshape position strings for display and pass edits back
 * unchanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Data;
using ThinkGeo.MapSuite.Core;

namespace Catalogue
{
    public class TableRoutePosition : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts at -1 until the window numbers the row within the table.
        /// </summary>
        private int __no = -1;

        /// <summary>
        /// R/T에서 지명한 번호
        /// </summary>
        public int No
        {
            get { return __no; }
            set
            {
                __no = value;
                OnPropertyChanged("No");
            }
        }

        /// <summary>
        /// Defaults give a new row a complete "deg min" value, so a fresh row counts as filled when
        /// the route is checked for missing fields.
        /// </summary>
        private string __lat = "00 00.000";

        /// <summary>
        /// Navigation Route simbol W/P의 위도, Value: 00 00.000
        /// </summary>
        public string Lat
        {
            get { return __lat; }
            set
            {
                __lat = value;
                OnPropertyChanged("Lat");
            }
        }

        private string __lon = "000 00.000";

        /// <summary>
        /// Navigation Route simbol W/P의 경도, Value: 000 00.000
        /// </summary>
        public string Lon
        {
            get { return __lon; }
            set
            {
                __lon = value;
                OnPropertyChanged("Lon");
            }
        }
        
        private string __latH = "N";

        /// <summary>
        /// Navigation Route simbol W/P의 위도 부호, Value: N/S
        /// </summary>
        public string LatH
        {
            get { return __latH; }
            set
            {
                __latH = value;
                OnPropertyChanged("LatH");
            }
        }

        /// <summary>
        /// Navigation Route simbol W/P의 경도 부호, Value: E/W
        /// </summary>
        private string __lonH = "E";

        public string LonH
        {
            get { return __lonH; }
            set
            {
                __lonH = value;
                OnPropertyChanged("LonH");
            }
        }

        public string LogType
        {
            // Fixed "RL" for every row. It has no setter and raises no change event.
            get { return "RL"; }
        }

        private double __routeBuffer;

        public double RouteBuffer
        {
            get { return this.__routeBuffer; }
            set
            {
                __routeBuffer = value;
                OnPropertyChanged("RouteBuffer");
            }
        }

        private double __course;

        public double Course
        {
            get { return this.__course; }
            set
            {
                __course = value;
                OnPropertyChanged("Course");
            }
        }

        private double __distance;

        /// <summary>
        /// 전위치부터 현재 위치까지의 거리.
        /// </summary>
        public double Distance
        {
            get { return this.__distance; }
            set
            {
                __distance = value;
                OnPropertyChanged("Distance");
            }
        }

        private double __distanceToGo;

        /// <summary>
        /// 현재 위치에서 다음 항해까지의 거리.
        /// </summary>
        public double DistanceToGo
        {
            get { return this.__distanceToGo; }
            set
            {
                __distanceToGo = value;
                OnPropertyChanged("DistanceToGo");
            }
        }

        /// <summary>
        /// The map vertex built from this row the last time the route was rebuilt. It raises no
        /// change notification.
        /// </summary>
        public Vertex Vertex { get; set; }

        #region INotifyPropertyChanged Members
        //데이터가 입력되었을때 이벤트 처리.
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event only when a handler is attached.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
	
	/// <summary>
	/// Rebuilds a position as "deg min.frac": the last three digits are the fraction, the two
	/// before them the minutes, and the rest the degrees.
	/// </summary>
	public class PositionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && value is string)
            {
                // Dots and spaces are removed first, so "37 30.500" and "3730500" both give "37
                // 30.500", and "12630.500" gives "126 30.500". At least five digits are needed.
                string pos = value.ToString().Replace(".", "").Replace(" ", "");
				
				int count = pos.Length;
				return string.Format( "{2} {1}.{0}", pos.Substring(count-3,3), pos.Substring(count-5,2)
					, pos.Substring(0, count-5) );
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
	
	/// <summary>
	/// Shows a position with its spaces removed. Edited values are passed back unchanged.
	/// </summary>
	public class MaskConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && value is string)
            {
                return value.ToString().Replace(" ", "");
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
