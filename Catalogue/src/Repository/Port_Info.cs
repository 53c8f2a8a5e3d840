/*
 * Holds one port's country, name and coordinates as plain strings, with no parsing or range check,
 * so latitude and longitude keep whatever text they were given.
 */
namespace Catalogue.Repository
{
    public class Port_Info
    {
        public string Country {get;set;}

        public string PortName {get;set;}

        public string Latitude {get;set;}

        public string Longitude {get;set;}

        public Port_Info() 
        { }

        public Port_Info(string country, string portName, string latitude, string longitude)
        {
            Country = country;
            PortName = portName;
            Latitude = latitude;
            Longitude = longitude;
        }
    }
}
