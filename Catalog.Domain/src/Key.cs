/*
 * Central registry of string constants for a catalog data layer, grouped in nested static classes:
 * one-letter codes, column names, table names, one URI-form namespace string and database schema
 * names. Entity classes such as MapUnitOfSaleT name their storage keys and columns through
 * Key.Column and their schema through Key.Schema, so callers write the C# name while the string is
 * the column, table or schema name itself. Every member is a public const, so each referencing
 * assembly compiles the value in; a changed string takes effect there only after that assembly is
 * rebuilt. Warning 1591 is disabled so the missing XML documentation on these public members
 * raises no warning.
 */
#pragma warning disable 1591

namespace Catalog.Domain
{
    public static class Key
    {
        /// <summary>
        /// Five distinct one-letter codes, so a stored single letter matches at most one of these
        /// names; the class holds only the letters and ties them to no column.
        /// </summary>
        public static class Default
        {
            public const string Unknown = "U";
            public const string Wait = "W";
            public const string Prepare = "P";
            public const string Yes = "Y";
            public const string No = "N";
        }

        /// <summary>
        /// Constant names are in C# terms while the values are upper-case column names, and the two
        /// often differ, so search by value when tracing a column through the database.
        /// </summary>
        public static class Column
        {
            public const string Acryoym = "ACRONYM";
            public const string Amount = "AMT";
            public const string AmountUnit = "AMT_UNIT";
            public const string ArrivalLatitude = "ARRIVAL_LATITUDE";
            public const string ArrivalLongitude = "ARRIVAL_LONGITUDE";
            public const string ArrivalPort = "ARRIVAL_PORT";
            public const string AssemblyName = "ASSEMBLY_NM";
            public const string AutoGB = "AUTOGB";
            public const string Body = "BODY";
            public const string BuyUnitPrice = "BUY_UNP";
            public const string BuyUnitPriceKRW = "BUY_UNP_WON";
            /// <summary>
            /// CategoryCode and CatalogCode hold the same value, CAT_CD, so both names address one
            /// column; MapUnitOfSaleT keys its CatalogCode property with the second, and swapping
            /// one name for the other changes nothing that is stored.
            /// </summary>
            public const string CategoryCode = "CAT_CD";
            public const string CatalogCode = "CAT_CD";
            public const string CatalogNo = "CAT_NO";
            public const string Gubun = "CLASS_GB";
            public const string Code = "CODE";
            public const string ConnectionString = "CONN_STR";
            public const string CustAttn = "CUST_ATTN";
            public const string CustCode = "CUST_CD";
            public const string CustName = "CUST_NM";
            public const string Data = "DATA";
            public const string DateStamp = "DATE_STAMP";
            public const string DepartureLatitude = "DEPARTURE_LATITUDE";
            public const string DepartureLongitude = "DEPARTURE_LONGITUDE";
            public const string DeparturePort = "DEPARTURE_PORT";
            public const string Description = "DESCRIPTION";
            public const string Dir = "DIR";
            public const string DiscountRate = "DISCOUNT_RATE";
            public const string DisplayName = "DISP_NM";
            public const string Edition = "EDITION";
            /// <summary>
            /// OnboardEdition (O_EDTN) and NewEdition (N_EDTN) are columns separate from the plain
            /// Edition column above, each with its own one-letter prefix in the value.
            /// </summary>
            public const string OnboardEdition = "O_EDTN";
            public const string NewEdition = "N_EDTN";
            public const string EmailAddr = "EMAIL_ADDR";
            public const string EmailDisplayName = "EMAIL_NM";
            /// <summary>
            /// The numeric suffixes run against the declaration order: PICEmailAddr is EMAIL_ADDR_2
            /// and SupervisorEmailAddr is EMAIL_ADDR_1, so choose these by name, not by position or
            /// suffix.
            /// </summary>
            public const string PICEmailAddr = "EMAIL_ADDR_2";
            public const string SupervisorEmailAddr = "EMAIL_ADDR_1";
            public const string ErpProcess = "ERP_PROC";
            /// <summary>
            /// DeliveryDate is stored under EST_DT; the ETA and ETD constants that follow use
            /// ETA_DT and ETD_DT, so the C# name is the only place the word delivery appears.
            /// </summary>
            public const string DeliveryDate = "EST_DT";
            public const string ETA = "ETA_DT";
            public const string ETD = "ETD_DT";
            public const string ExpiryDate = "EXPIRY_DATE";
            public const string FileName = "FILE_NM";
            public const string FileSize = "FILE_SIZE";
            public const string FileCount = "FILE_CNT";
            public const string Formatter = "FMT";
            public const string GroupId = "GRP_ID";
            public const string HashCode = "HCODE";
            public const string Id = "ID";
            public const string Idx = "IDX";
            public const string IMO = "IMO";
            public const string InUse = "IN_USE";
            public const string InvariantProviderName = "PRVD_NM";
            /// <summary>
            /// Each of these three values has an IS_ prefix, but only IsDeleted keeps it in the C#
            /// name; Immutable and Visible drop it.
            /// </summary>
            public const string IsDeleted = "IS_DELETED";
            public const string Immutable = "IS_IMMUTABLE";
            public const string Visible = "IS_VISIBLE";
            public const string ItemCode = "ITEM_CD";
            public const string ItemCode2 = "ITEM_CD2";
            public const string ItemName = "ITEM_NM";
            public const string ItemValue1 = "ITEM_VL1";
            public const string ItemValue2 = "ITEM_VL2";
            public const string ItemValue3 = "ITEM_VL3";
            public const string LastDate = "LAST_DATE";
            public const string Latitude = "LATITUDE";
            public const string LicensePeriod = "LIC_PERIOD";
            public const string Location = "LOC";
            public const string Longitude = "LONGITUDE";
            public const string MailType = "MAIL_TYPE";
            public const string MimeType = "MIME_TYPE";
            public const string MIN = "MIN";
            public const string Name = "NAME";
            public const string NetworkType = "NET_TYPE";
            public const string OrderNo = "ORD_NUM";
            public const string OrderPersonName = "ORD_PERSON_NM";
            /// <summary>
            /// OrderSeqNo and ItemNo form the pair ORD_SEQ1 and ORD_SEQ2; the item number is the
            /// second sequence column, even though its C# name does not say so.
            /// </summary>
            public const string OrderSeqNo = "ORD_SEQ1";
            public const string ItemNo = "ORD_SEQ2";
            public const string OrderStatus = "ORD_STS";
            public const string OrderTelNo = "ORD_TEL";
            public const string OrderType = "ORD_TYPE";
            public const string OrderUse = "ORD_USE";
            public const string Ordinal = "ORDINAL";
            public const string OrgDiv = "ORG_DIV";
            public const string OwnerType = "OWN_TYPE";
            public const string Owner = "OWN_CD";
            public const string ParentName = "PARENT_NM";
            public const string Path = "PATH";
            public const string PayDays1 = "PAYDAYS1";
            public const string PayDays2 = "PAYDAYS2";
            public const string PayMethod1 = "PAYMETH1";
            public const string PayMethod2 = "PAYMETH2";
            public const string PersonName = "PERSON_NM";
            public const string ProgamDiv = "PGM_DIV";
            public const string PIdx = "PIDX";
            public const string PackageType = "PKG_TYPE";
            public const string PortRotation = "PORT_ROTATION";
            public const string ProbingPath = "PROBING_PATH";
            /// <summary>
            /// ProcessDate, ProcessTime and ProcessStatus are three separate columns that share the
            /// PROC_ prefix; DateStamp and TimeStamp above are likewise distinct columns.
            /// </summary>
            public const string ProcessDate = "PROC_DATE";
            public const string ProcessTime = "PROC_TIME";
            public const string ProcessStatus = "PROC_STATUS";
            public const string ProductNumber = "PRODUCT_NUMBER";
            public const string ProductTitle = "PRODUCT_TITLE";
            public const string ProductType = "PRODUCT_TYPE";
            public const string PropertyName = "PROP_NM";
            public const string PropertyType = "PROP_TYPE";
            public const string PropertyValue = "PROP_VAL";
            public const string Quantity = "QTY";
            public const string RecvCustCode = "RCV_CUST_CD";
            public const string RecvCustName = "RCV_CUST_NM";
            public const string RefData = "REF_DATA";
            public const string RefId = "REF_ID";
            public const string RegDate = "REG_DATE";
            public const string RegId = "REG_ID";
            public const string RegIP = "REG_IP";
            public const string RequestId = "REQ_ID";
            public const string Stype = "S_TYPE";
            public const string SaleAmount = "SALE_AMT";
            public const string SaleTaxAmount = "SALE_TAX_AMT";
            public const string SaleUnitPrice = "SALE_UNP";
            public const string SaleAmountKRW = "SALE_WON_AMT";
            public const string Scale = "SCALE";
            public const string SchemaName = "SCHEMA_NAME";
            public const string SchemaVersion = "SCHEMA_VERSION";
            public const string SentDate = "SENT_DATE";
            public const string SelectorId = "SLCT_ID";
            public const string SendYN = "SEND_YN";
            public const string SeqNo = "SEQ_NO";
            public const string ShipCode = "SHIP_CD";
            public const string ShipName = "SHIP_NM";
            public const string ShipEmailAddr = "SHIP_EMAIL";
            public const string SIN = "SIN";
            public const string SendRequestId = "SND_REQ_ID";
            public const string ScheduledTime = "SND_REQ_TIME";
            public const string SendRequestType = "SND_REQ_TYPE";
            public const string State = "STATE";
            public const string Status = "STATUS";
            public const string Subject = "SUBJECT";
            public const string TableName = "TABLE_NAME";
            public const string Tag = "TAG";
            public const string TaxAmount = "TAX_AMT";
            public const string TaxDiv = "TAX_DIV";
            public const string TempNo = "TEMP_NUM1";
            public const string TemplateName = "TEMPLATE_NM";
            public const string TimeStamp = "TIMESTAMP";
            public const string Title = "TITLE";
            public const string TokenId = "TKN_ID";
            public const string Type = "TYPE";
            public const string TypeId = "TYPE_ID";
            public const string TypeName = "TYPE_NM";
            public const string UnitPrice = "UNP";
            public const string UseYN = "USE_YN";
            /// <summary>
            /// SysMapVersion, OriginalMapVersion and MapSchemaVersion share the V_ prefix but are
            /// three different columns: V_MAP, V_MAP_ORD and V_SCHEMA. The first has the same name
            /// as the int property of IMapDefaultProperty.
            /// </summary>
            public const string SysMapVersion = "V_MAP";
            public const string OriginalMapVersion = "V_MAP_ORD";
            public const string MapSchemaVersion = "V_SCHEMA";
            public const string Value = "VALUE";
            public const string Version = "VERSION";
            public const string Version2 = "VERSION_2";
            public const string VoyageNo = "VOY_NO";
            public const string VslIdx = "VSL_IDX";
            public const string AmountKRW = "WON_AMT";
            public const string ChangeRateKRW = "WON_CHG_RAT";
            public const string ChangeRateKRW1 = "WON_CHG_RAT1";

            /// <summary>
            /// These entries sit after the main block. Usage and UnitType are the storage keys of
            /// two non-key properties of MapUnitOfSaleT, alongside CatalogNo and Title from above.
            /// </summary>
            public const string Usage = "USAGE";
            public const string UnitType = "U_TYPE";
            public const string UnitId = "U_ID";
            /// <summary>
            /// Two-letter column names for the north, south, east and west limits; these are
            /// columns separate from the Latitude and Longitude entries above.
            /// </summary>
            public const string NorthLimit = "NL";
            public const string SouthLimit = "SL";
            public const string EastLimit = "EL";
            public const string WestLimit = "WL";

            /// <summary>
            /// Vessel attributes; GrossTonnage is stored as TONNAGE, with no gross qualifier in the
            /// column name.
            /// </summary>
            public const string VslType = "VSL_TYPE";
            public const string CallSign = "CALL_SIGN";
            public const string Flag = "FLAG";
            public const string GrossTonnage = "TONNAGE";
            public const string TimeInterval = "TIME_INTVL";

        }

        /// <summary>
        /// Each value starts with TB_ and then CFG, INFO, LOG or REL. Every constant ending in
        /// TXLog or TxLog uses TB_LOG_DF_, and the two relation constants InvTXRel and NoticeRelTX
        /// use TB_REL_DF_.
        /// </summary>
        public static class Table
        {
            public const string AppScopeDeploySetUpProperty = "TB_CFG_APP_DEPLOY_SETUP_PROPERTY";
            public const string CatalogVersion = "TB_CFG_CAT_VERSION";
            public const string CatalogVersionHistory = "TB_LOG_CAT_VERSION_HISTORY";
            public const string Code = "TB_CFG_CODE";
            public const string CodeCategory = "TB_CFG_CODE_CATEGORY";
            public const string DeploySetUp = "TB_CFG_INST_DEPLOY_SETUP";
            public const string DeploySetUpProperty = "TB_CFG_INST_DEPLOY_SETUP_PROPERTY";
            public const string DistResult = "TB_INFO_DST_DATA";
            public const string ExecutionTask = "TB_CFG_EXEC_TASK";
            public const string Invoker = "TB_CFG_INVOKER";
            public const string InventoryTXLog = "TB_LOG_DF_INVENTORY";
            public const string InvTXLog = "TB_LOG_DF_INVT";
            public const string InvTXRel = "TB_REL_DF_INVT";
            public const string MailTemplate = "TB_CFG_MAIL_TEMPLATE";
            public const string MailSendRequest = "TB_INFO_MAIL_SEND_REQ";
            public const string MailSendResult = "TB_LOG_MAIL_SEND_RESULT";
            public const string MapCache = "TB_INFO_MAP_CACHE";
            public const string MapCatalogTXLog = "TB_LOG_DF_MAP_CAT";
            public const string MapCellTXLog = "TB_LOG_DF_MAP_CELL";
            /// <summary>
            /// The log table for the unit-of-sale mapping; the C# name spells Tx with a lower-case
            /// x, unlike the other TXLog constants, so a case-sensitive search for TXLog misses it.
            /// </summary>
            public const string MapUnitOfSaleTxLog = "TB_LOG_DF_MAP_UNIT_OF_SALE";
            public const string MapPosTXLog = "TB_LOG_DF_MAP_POS";
            public const string NoticeTXLog = "TB_LOG_DF_NOTICE";
            public const string NoticeFileTXLog = "TB_LOG_DF_NOTICE_FILE";
            public const string NoticeRelTX = "TB_REL_DF_NOTICE";
            public const string NoticeT = "TB_INFO_NOTICE";
            public const string NoticeFileT = "TB_INFO_NOTICE_FILE";
            public const string Order = "TB_INFO_ORDER";
            public const string OrderDetail = "TB_INFO_ORDER_DETAIL";
            public const string Quotation = "TB_INFO_QUOTATION";
            public const string QuotationItem = "TB_INFO_QUOTATION_DETAIL";
            public const string PackageSendRequest = "TB_INFO_SEND_REQ";
            public const string PatchTXLog = "TB_LOG_DF_PATCH";
            public const string RecvData = "TB_INFO_RCV_DATA";
            public const string SendRequesetProcStatus = "TB_LOG_SEND_REQ_PROC_STATUS";
            public const string SendRequestPackage = "TB_INFO_SEND_REQ_PKG";
            public const string SendRequestVessel = "TB_INFO_SEND_REQ_TARGET";
            public const string SendRequestVersion = "TB_INFO_SEND_REQ_VERSION";
            public const string SentVersion = "TB_INFO_SENT_VERSION";
            public const string ServiceStatus = "TB_INFO_SERVICE_STATUS";
            public const string ServiceStatusLog = "TB_LOG_SERVICE_STATUS";
            public const string Stock = "TB_INFO_STOCK";
            public const string StockDetail = "TB_INFO_STOCK_DETAIL";
            public const string UpdateReqData = "TB_INFO_REQ_DATA";
            public const string VslInventory = "TB_INFO_VSL_INVENTORY";
            public const string VersionTicket = "TB_INFO_VERSION_TICKET";
            /// <summary>
            /// The C# prefix Ftp appears in neither value; these two map to TB_INFO_CAT_W_LIST and
            /// TB_INFO_CAT_DIR.
            /// </summary>
            public const string FtpCatalogFile = "TB_INFO_CAT_W_LIST";
            public const string FtpCatalogDir = "TB_INFO_CAT_DIR";
        }

        /// <summary>
        /// Holds a single URI-form string under the name Default; nothing in Key reads it.
        /// </summary>
        public static class Namespace
        {
            public const string Default = "http://catalog.example/2017/05/domain";
        }

        /// <summary>
        /// Database schema names: Owner holds dbo, and the other four are three-letter upper-case
        /// names. Catalog (CAT) is the schema that MapUnitOfSaleT names in its TableMapper
        /// attribute.
        /// </summary>
        public static class Schema
        {
            public const string Owner = "dbo";
            public const string Catalog = "CAT";
            public const string Scheduler = "SCH";
            public const string Service = "SVC";
            public const string Trade = "TRD";
        }
    }
}
