/*
 * Holds the text tokens that mail templates use for substituted values, plus a typed store for the
 * objects those values come from. Most tokens follow the form ${name}. IValues sets a variable by
 * its type and reads one back by type argument.
 */
using System;

namespace Catalog.App.Component.Mail.Impl {
	// ================================================
    // Place Holders.
    // ================================================
    public static class PlaceHolder {
        public const string No = "${no}";
        public const string CustName = "${cust_name}";
        public const string Date = "${date}";
        public const string DateTime = "${date_time}";
        public const string DeployList = "${deploy_list}";
        public const string Email = "${email}";
        public const string ETA = "${eta}";
        public const string ETD = "${etd}";
        public const string FromAddr = "${from_addr}";
        public const string FromAddrName = "${from_addr_name}";
        public const string License = "${license}";
        public const string IMO = "${imo}";
        public const string OrderNo = "${ord_no}";
        public const string OrderArrivalLat = "${ord_arvl_lat}";
        public const string OrderArrivalLon = "${ord_arvl_lon}";
        public const string OrderArrivalPort = "${ord_arvl_port}";
        public const string OrderDepatLat = "${ord_dpt_lat}";
        public const string OrderDepatLon = "${ord_dpt_lon}";
        public const string OrderDepatPort = "${ord_dpt_port}";
        public const string OrderItemList = "${ord_item_list}";
        public const string Rotation = "${rotation}";
        public const string ReasonList = "${reason_list}";
        public const string SeqNo = "${seq_no}";
        public const string ShipName = "${ship_name}";
        public const string ToAddr = "${to_addr}";
        public const string ToAddrName = "{to_addr_name}";
        public const string VoyageNo = "${voy_no}";        
        public const string CatalogueType = "${catalogue_type}";
        public const string CatalogueDir = "${catalogue_dir}";
        public const string CataloueStatus = "${catalogue_status}";
        public const string CatalogueVersion = "${catalogue_version}";
        public const string CatalogueProcDate = "${catalogue_proc_date}";
        public const string RegDate = "${reg_date}";
    }
    
    // ================================================
	// Mail Template Values.
	// ================================================
	public interface IValues<V>
	where V : class {
		V SetVariable<T>(T instance);
		T GetVariable<T>();
	}
}
