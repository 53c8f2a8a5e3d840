/*
 * Central table of string constants that serve both as XML element and attribute names and as keys
 * into each object's Storage, so one constant often names the serialized node and the stored value
 * together. Because they are const, their values are compiled into every assembly that reads them.
 * Changing one changes the XML format and the storage key at once, and those callers must be
 * rebuilt.
 */
using System;

namespace Catalog.Order
{
	public static class Key
	{
		/// <summary>
		/// Type.Order names the root element and the type of VslOrder.
		/// </summary>
		public sealed class Type
		{
			public const string Order = "AOS";
		}
		
		public static class Namespace
		{
			/// <summary>
			/// Order is the namespace given to every XmlType and XmlRoot in this project's types.
			/// </summary>
			public const string Order = "";
			public const string Quotation = "http://www.vendor.example/AOS/2015/11/04/quotation";
			public const string Sales = "http://www.vendor.example/AOS/2015/11/04/sales";
			public const string Common = "http://www.vendor.example/AOS/2015/11/04/common";
			
		}
		
		/// <summary>
		/// Several constants serve more than one property, so editing one affects each of them.
		/// </summary>
		public static class Property
		{
			public const string Idx               = "IDX";
			public const string UseDiscount       = "USE_DISCOUNT";
			public const string AOSProc           = "AOS_PROC";
			public const string AutoProcess       = "AUTO_PROC";
			public const string Amount            = "AMOUNT";
			public const string Arrival           = "ARRIVAL";
			public const string AOSApprovalLimits = "APPROVAL_LIMIT";
			public const string Buy               = "BUY";
			public const string Edition           = "EDITION";
			public const string OnboardEdition    = "OE";
			public const string NewEdition        = "NE";
			public const string Email             = "EMAIL";
			public const string SupervisorEmail   = "SUPERVISOR_EMAIL";
			public const string CIPEmail          = "CIP_EMAIL";
			public const string ExchangeRate      = "EXCHANGE_RATE";
			public const string Discount          = "DISCOUNT";
			public const string Sales             = "SALES";
			/// <summary>
			/// Name of the XML array that holds VslOrder.OrderItems.
			/// </summary>
			public const string Catalog           = "CATALOG";
			public const string CustomerCode      = "CUST_CODE";
			/// <summary>
			/// Used by OrderPackage.CustomerName and ShipRegistration.CustName.
			/// </summary>
			public const string CustomerName      = "CUST_NAME";
			/// <summary>
			/// Attribute name and storage key for both DataRequest.Code and StockItem.Code.
			/// </summary>
			public const string Code              = "CODE";
			public const string Currency          = "CURRENCY";
			public const string ChangeRate        = "CHANGE_RATE";
			public const string Department        = "DEPARTMENT";
			public const string Departure         = "DEPARTURE";
			public const string ExpiryDate        = "EXPIRY_DATE";
			public const string FAX               = "FAX";
			public const string IMO               = "IMO";
			public const string ItemCode          = "ITEMCD";
			public const string ItemName          = "ITEMNM";
			/// <summary>
			/// Storage key for OrderItem.ItemNo, which is marked XmlIgnore, so this name never
			/// appears in XML.
			/// </summary>
			public const string ItemNo            = "NO";
			/// <summary>
			/// Element name of each entry inside the CATALOG, REQ and STOCK arrays of VslOrder.
			/// </summary>
			public const string Item              = "ITEM";
			public const string ItemCollection    = "ITEMS";
			public const string Name              = "NAME";
			public const string Number            = "NUMBER";
			/// <summary>
			/// Used by OrderItem.License and VslProfile.License.
			/// </summary>
			public const string License           = "LICENSE";
			public const string EstimatedDate     = "ETDT";
			public const string Latitude          = "LAT";
			public const string Longitude         = "LON";
			public const string Limit             = "LIMIT";
			public const string Person            = "PERSON";
			public const string Port              = "PORT";
			public const string Price             = "PRICE";
			public const string Prices            = "PRICES";
			public const string Rotation          = "ROTATION";
			public const string Scale             = "SCALE";
			public const string ShipOwnerCode     = "SHIP_OWNER_CODE";
			public const string ShipOwnerName     = "SHIP_OWNDER_NAME";
			public const string ProcStatus        = "PROC_STATUS";
			public const string Telephone         = "TELEPHONE";
			public const string Title             = "TITLE";
			public const string Type              = "TYPE";
			public const string VslProfile        = "VESSEL";
			public const string Voyage            = "VOYAGE";
			/// <summary>
			/// Element name for OrderPackage.VesselCode.
			/// </summary>
			public const string VslCode           = "SHIP_CODE";
			/// <summary>
			/// Used by VslProfile.VesselName and ShipRegistration.ShipName.
			/// </summary>
			public const string ShipName          = "SHIPNAME";
			public const string OnlyRegsitration  = "ONLY_REG";
			public const string Order             = "ORDER";
			public const string OrderNo           = "ORDER_NO";
			public const string OrgClass          = "ORGDIV";
			public const string OrderId           = "ORD_ID";
			public const string Owner             = "OWNER";
			public const string QutationClient    = "QUTATION_CLIENT";
			public const string Recipient         = "RECEIPT";
			public const string MailContent       = "MAIL_CONTENT";
			public const string Quatity           = "QTY";
			public const string PurchaseOrderNumber = "PO";
			public const string Status            = "STATUS";
			public const string Scope             = "SCOPE";
			public const string SeqNo             = "SEQ_NO";
			public const string ShipOwner         = "VSL_OWNER";
			public const string RequestId         = "REQ_ID";
			public const string Reference         = "REF";
			public const string RegDate           = "REGDATE";
			public const string OrderDate         = "ORDDATE";
			public const string FromMailAddress   = "FROM_EMAIL";
			/// <summary>
			/// Used by OrderPackage.FromDisplayName and ShipRegistration.EmailDisplayName.
			/// </summary>
			public const string FromDisplayName   = "FROM_EMAIL_DISPLAY_NAME";
			public const string Process           = "PROC";
			public const string SentDate          = "SENT_DATE";
			/// <summary>
			/// Attribute name and storage key for DataRequest.Version.
			/// </summary>
			public const string Version           = "VERSION";
			public const string Request           = "REQ";
			public const string Stock             = "STOCK";
			public const string Registration      = "REGISTRATION";
			public const string VslType           = "VSL_TYPE";
			public const string CallSign          = "CALL_SIGN";
			public const string Flag              = "FLAG";
			public const string GrossTonnage      = "GROSS_TONE";
		}
	}
}
