/*
 * Defines the settings document that XmlSerializer reads and writes under a CATALOG root. It holds
 * three boolean flags, three strings and a list of WINDOWS entries, each with a name, status,
 * width and height. Elements are written in their Order values. Each scalar setter raises
 * PropertyChanged with the C# property name so bound views refresh. The window list raises no
 * event, either when it is replaced or when its contents change.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace UpdateWizard.Repository
{
    [XmlRoot("CATALOG", IsNullable = false)]
    public class SettingInfo : INotifyPropertyChanged
    {
        private bool __displayLabel;            // 지도등록 시 지도 위치 알림 레이블 표시 여부
        private bool __displayRouteLabel;       // 경로 설정 지도 위치 알림 레이블 표시 여부
        private bool __addDirectlyBasket;       // 지도등록 시 장바구니에 바로 추가하는지 여부
        private string __updateURL;              // 업데이트 서버 주소
        private string __updateID;                  // 업데이트 서버 권한 id
        private string __updatePW;                // 업데이트 서버 권한 password
        /// <summary>
        /// Starts as an empty list, so windowStatus is never null unless a caller assigns null.
        /// </summary>
        private List<WINDOWS> __windows = new List<WINDOWS>();
        
        [XmlElement(ElementName = "DISPLAY_LABEL", Order = 1)]
        public bool displayLabel
        {
            get { return __displayLabel; }
            // The event carries the C# name "displayLabel", not the XML element name, so listeners
            // must compare against property names.
            set { __displayLabel = value; OnPropertyChanged("displayLabel");}
        }
        [XmlElement(ElementName = "DISPLAY_ROUTE_LABEL", Order = 2)]
        public bool displayRouteLabel
        {
            get { return __displayRouteLabel; }
            set { __displayRouteLabel = value; OnPropertyChanged("displayRouteLabel"); }
        }
        [XmlElement(ElementName = "ADD_DIRECTLY", Order = 3)]
        public bool addDirectlyBasket
        {
            get { return __addDirectlyBasket; }
            set { __addDirectlyBasket = value; OnPropertyChanged("addDirectlyBasket"); }
        }
        [XmlElement(ElementName = "UPDATE_URL", Order = 4)]
        public string updateURL
        {
            get { return __updateURL; }
            set { __updateURL = value; OnPropertyChanged("updateURL"); }
        }
        [XmlElement(ElementName = "UPDATE_ID", Order = 5)]
        public string updateID
        {
            get { return __updateID; }
            set { __updateID = value; OnPropertyChanged("updateID"); }
        }
        [XmlElement(ElementName = "UPDATE_PW", Order = 6)]
        public string updatePW
        {
            get { return __updatePW; }
            set { __updatePW = value; OnPropertyChanged("updatePW"); }
        }
        /// <summary>
        /// Without an XmlArrayItem attribute, each entry is written inside WINDOW_STATUS as an
        /// element named after its type, WINDOWS.
        /// </summary>
        [XmlArray("WINDOW_STATUS", Order = 7)]
        public List<WINDOWS> windowStatus
        {
            get { return __windows; }
            set { __windows = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        // Create the OnPropertyChanged method to raise the event
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Checked because an event with no subscribers is null and invoking it would throw
            // NullReferenceException.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// This XmlRoot applies only when a WINDOWS object is serialized on its own; inside SettingInfo
    /// the array attribute above decides the layout.
    /// </summary>
    [XmlRoot("WINDOWS", IsNullable = false)]
    public class WINDOWS
    {
        private string __windowName;
        private string __status;
        /// <summary>
        /// WIDTH and HEIGHT are ints, so an absent element leaves 0 after loading.
        /// </summary>
        private int __width;
        private int __height;
        [XmlElement("NAME")]
        public string NAME
        {
            get { return __windowName; }
            set { __windowName = value; }
        }
        [XmlElement("STATUS")]
        public string STATUS
        {
            get { return __status; }
            set { __status = value; }
        }
        [XmlElement("WIDTH")]
        public int WIDTH
        {
            get { return __width; }
            set { __width = value; }
        }
        [XmlElement("HEIGHT")]
        public int HEIGHT
        {
            get { return __height; }
            set { __height = value; }
        }
    }
}
