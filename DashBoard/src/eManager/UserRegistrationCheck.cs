/*
 * Decides whether registration is complete by loading the config file and testing the required
 * REGISTRATION values.
 */
using eManager;

namespace eManager
{
    /// <summary>
    /// UserRegistration 체크
    /// 필수 Data가 채워져있으면 - true
    /// 비채워져 있으면 - false
    /// </summary>
    public static class UserRegistrationCheck
    {
        /// <summary>
        /// A missing file makes LoadConfig return null, which gives false. An unreadable file
        /// returns an empty VesselConfig with null strings, which also gives false.
        /// </summary>
        public static bool Check(string xmlPath)
        {
            XmlMangerClass xmlManager = new XmlMangerClass();
            VesselConfig config = xmlManager.LoadConfig(xmlPath);
            
            if(config != null)
            {
                if(!string.IsNullOrEmpty(config.Registration.IMO) && !string.IsNullOrEmpty(config.Registration.CUSTNAME)
                    && !string.IsNullOrEmpty(config.Registration.SHIPNAME) && !string.IsNullOrEmpty(config.Registration.EMAIL))  
                {
                    return true;
                }
            }
            
            return false;
        }
    }
}
