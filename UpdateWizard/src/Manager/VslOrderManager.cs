/*
 * Builds vessel order requests as XML from the code and version entries that
 * DbHandlerClass.GetChartVersionInfos returns. Both public methods open an SQLite connection on
 * Global.CONN_DB, so Global.SetGlobalPath must already have resolved that string. Each method
 * wraps the connection in a code service and an OrderManager that renders the order.
 * GetUpdateString returns XML for an order that carries only the IMO. SaveUpdateRequest writes to
 * a file an order filled from a VesselConfig. In both orders every entry is added as a request
 * with its version.
 */
using System;
using System.Collections.Generic;
using Catalog.Client;
using Catalog.Code;
using Catalog.Order;
using Galtalix.Core;
using Feather.Core;
using Feather.Core.Log;
using Feather.Core.Log.Impl;
using System.Data;
using System.Data.SQLite;
using Feather.Core.Net;
using UpdateWizard.Repository;

namespace UpdateWizard.Manager
{
    public class VslOrderManager
    {
        public VslOrderManager()
        {

        }

        private static readonly ILogger __logger = new TraceLogger(@"Program_OrderManager.Logger");

        public string GetUpdateString(string IMO)
        {
            // create DataApi
            using (IDbConnection dbConnection = new SQLiteConnection(Global.CONN_DB))
            {
                // create code service
                CatalogCodes codes = CatalogCodes.New(ClientCodeService.New(dbConnection), (ILogger)null);

                // create order manager
                using (OrderManager orderManager = OrderManager.New(GetOrderSample(IMO), codes))
                {
                    // The using blocks dispose the OrderManager first and the connection its codes
                    // were created from second.
                    string strBasket = orderManager.ToRequestXml();
                    return strBasket;
                }
            }
        }

        /// <summary>
        /// Returns true whenever it finishes; a failure to open the database or write the file
        /// surfaces as an exception, not as false.
        /// </summary>
        public bool SaveUpdateRequest(VesselConfig vslConfig, string filePath)
        {
            // create DataApi
            using (IDbConnection dbConnection = new SQLiteConnection(Global.CONN_DB))
            {
                // create code service
                CatalogCodes codes = CatalogCodes.New(ClientCodeService.New(dbConnection), (ILogger)null);

                // create order manager
                using (OrderManager orderManager = OrderManager.New(GetUpdateRequest(vslConfig), codes))
                {
                    // The XML goes straight to the file at filePath through a writable transfer
                    // source instead of being returned.
                    orderManager.ToRequestXml(TransferSource.Writable(filePath));
                }
            }
            return true;
        }

        static VslOrder GetOrderSample(string IMO)
        {
            // Only the IMO is set in the profile; voyage, ports and order date are not assigned
            // here.
            VslOrder order = new VslOrder { Profile = new VslProfile { IMO = IMO } };

            List<VersionInfo> chartInfomaionAll = DbHandlerClass.GetChartVersionInfos(Global.CONN_DB);

            foreach (VersionInfo item in chartInfomaionAll)
            {
                // The version text must parse as an int, or int.Parse throws FormatException and
                // no order is returned. Example: code 12 with version "3" adds the request ("12",
                // 3).
                order.AddRequest(item.Code.ToString(), int.Parse(item.Version.ToString()));
            }

            return order;
        }

        static VslOrder GetUpdateRequest(VesselConfig vslConfig)
        {
            // Every profile field comes from vslConfig.Vessel except License, which is always 0
            // whatever the LICENSE value in the config.
            VslOrder order = new VslOrder
                                   {
                                       Profile = new VslProfile
                                                     {
                                                         IMO = vslConfig.Vessel.IMO.ToString(),
                                                         Voyage = vslConfig.Vessel.VOYAGE.ToString(),
                                                         VesselName = vslConfig.Vessel.SHIPNAME.ToString(),
                                                         Rotation = (CData)vslConfig.Vessel.ROTATION,
                                                         License = 0,
                                                         Departure = new VslPlace
                                                                         {
                                                                             Port = vslConfig.Vessel.DEPARTURE.PORT,
                                                                             EstimatedDate = vslConfig.Vessel.DEPARTURE.ETDT,
                                                                             Latitude = vslConfig.Vessel.DEPARTURE.LAT,
                                                                             Longitude = vslConfig.Vessel.DEPARTURE.LON

                                                                         },
                                                         Arrival = new VslPlace
                                                                        {
                                                                            Port = vslConfig.Vessel.ARRIVAL.PORT,
                                                                            EstimatedDate = vslConfig.Vessel.ARRIVAL.ETDT,
                                                                            Latitude = vslConfig.Vessel.ARRIVAL.LAT,
                                                                            Longitude = vslConfig.Vessel.ARRIVAL.LON
                                                                        }
                                                     }
                                   };

            List<VersionInfo> chartInfomaionAll = DbHandlerClass.GetChartVersionInfos(Global.CONN_DB);

            foreach (VersionInfo item in chartInfomaionAll)
            {
                order.AddRequest(item.Code.ToString(), int.Parse(item.Version.ToString()));
            }
            // OrderDate is set to local time only for this request; GetOrderSample leaves it
            // unset.
            order.OrderDate = DateTime.Now;
            return order;
        }

    }
}
