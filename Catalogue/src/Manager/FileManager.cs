/*
 * Reads and writes the catalogue's basket, inventory, AOS and ENC permit text files, matches their
 * entries against map cells, and caches chart overlays as binary files. Load and LoadPermit pick a
 * parser by FileType. The parsers return raw lines grouped by product key, or permit cell names
 * mapped to values. MatchLoadData or MatchLoadPermitData then turn these into StorageItems by
 * looking up cells on the MapManager, and StoreLoadData adds the ones not already stored. Save
 * writes StorageManager contents in the line layout that LoadStorageData reads back. The load,
 * match, store and save entry points show a wait cursor while they run; the binary overlay methods
 * do not.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

using Catalog.Map.Model;

using ThinkGeo.MapSuite.Core;
using ThinkGeo.MapSuite.WpfDesktopEdition;

using Global = Catalogue.Repository.Global;


namespace Catalogue.Manager
{
    /// <summary>
    /// Holds no state, since the constructor and Dispose are empty, so each call works only on its
    /// arguments, the files and the managers passed by ref.
    /// </summary>
    public class FileManager : IDisposable
    {
        #region Constructor
        public FileManager()
        {
        }
        #endregion

        #region Dispose
        public void Dispose()
        {
        }
        #endregion

        #region Function

        /// <summary>
        /// Returns null for Permit, which LoadPermit handles, and for AOS, which has no loader
        /// here. For Basket and Inventory it returns the parsed dictionary, or null when the file's
        /// first line is not an accepted header. A missing file makes the FileStream constructor
        /// throw out of this method.
        /// </summary>
        public Dictionary<String, List<String>> Load(FileType fileType, String filePath)
        {
            using (new CustomControll.WaitCursor())
            {
                if (fileType.Equals(FileType.Permit)) return null;
                if (fileType.Equals(FileType.Basket))
                {
                    return LoadBasketFile(filePath);
                }
                else if (fileType.Equals(FileType.Inventory))
                {
                    return LoadInVentoryFile(filePath);
                }

                return null;
            }
        }


        /// <summary>
        /// Only Permit gives a result; every other FileType returns null without opening the file.
        /// </summary>
        public Dictionary<String, String> LoadPermit(FileType fileType, String filePath)
        {
            using (new CustomControll.WaitCursor())
            {
                if (fileType.Equals(FileType.Permit))
                {
                    return LoadEncPermitFile(filePath);
                }

                return null;
            }
        }

        /// <summary>
        /// AOS always writes the basket storage, whatever STORAGE_TYPE says, and keeps the route. A
        /// basket save keeps the route and an inventory save drops it. Any other STORAGE_TYPE with
        /// a non-AOS file type writes nothing and creates no file.
        /// </summary>
        public void Save(String filePath, StorageManager.STORAGE_TYPE STORAGE_TYPE, ref StorageManager storageManager, FileType fileType = FileType.Basket, String routeWellKnownText = "")
        {
            using (new CustomControll.WaitCursor())
            {
                if (fileType.Equals(FileType.AOS))
                {
                    SaveAOS(filePath, ref storageManager, routeWellKnownText);
                }
                else
                {
                    if (STORAGE_TYPE.Equals(StorageManager.STORAGE_TYPE.BASKET))
                    {
                        SaveCatalog(filePath, STORAGE_TYPE, ref storageManager, routeWellKnownText);
                    }
                    else if (STORAGE_TYPE.Equals(StorageManager.STORAGE_TYPE.INVENTORY))
                    {
                        SaveCatalog(filePath, STORAGE_TYPE, ref storageManager, "");
                    }
                }

            }
        }


        /// <summary>
        /// Overwrites the file (append is false) with a '#TYPE|...' header, one ToItemBuilder line
        /// per stored item, and a final '#Route&lt;TAB&gt;wkt' line only when a route is given.
        /// LoadStorageData reads this layout back and strips '#Route\t' for baskets.
        /// </summary>
        private void SaveCatalog(String filePath, StorageManager.STORAGE_TYPE STORAGE_TYPE, ref StorageManager storageManager, String routeWellKnownText = "")
        {
            using (StreamWriter wr = new StreamWriter(filePath, false, Encoding.UTF8))
            {
                if (STORAGE_TYPE.Equals(StorageManager.STORAGE_TYPE.BASKET))
                {
                    wr.WriteLine("#TYPE|BASKET");
                }
                else
                {
                    wr.WriteLine("#TYPE|INVENTORY");
                }


                foreach (Repository.StorageItem storageItem in storageManager.GetStorage(STORAGE_TYPE))
                {
                    wr.WriteLine(storageItem.ToItemBuilder().ToString());
                }

                if (!String.IsNullOrEmpty(routeWellKnownText))
                {
                    wr.WriteLine("#Route" + "\t" + routeWellKnownText);
                }

                wr.Close();
            }

        }

        /// <summary>
        /// Writes the AOS layout: the header, then basket lines for the listed product types with
        /// their code swapped for a display name and a trailing tab, then a route line and empty
        /// ship and contact fields. Items of any other type, such as ARCS, are left out.
        /// </summary>
        private void SaveAOS(String filePath, ref StorageManager storageManager, String routeWellKnownText = "")
        {
            using (StreamWriter wr = new StreamWriter(filePath, false, Encoding.UTF8))
            {
                wr.WriteLine("#TYPE|AOS");

                foreach (Repository.StorageItem storageItem in storageManager.BasketStorage)
                {
                    if (storageItem.ProductType.Equals("AVCS"))
                    {
                        // Replace works on the whole line text, so 'AVCS\t...' becomes 'ENC
                        // Units\t...'. LoadStorageData's column-header branch maps 'ENC Units'
                        // back to AVCS.
                        wr.WriteLine(storageItem.ToItemBuilder().ToString().Replace("AVCS", "ENC Units") + "\t");
                    }
                    else if (storageItem.ProductType.Equals("E_NP"))
                    {
                        wr.WriteLine(storageItem.ToItemBuilder().ToString().Replace("E_NP", "e-NP") + "\t");
                    }
                    else if (storageItem.ProductType.Equals("ADP_TT"))
                    {
                        wr.WriteLine(storageItem.ToItemBuilder().ToString().Replace("ADP_TT", "TotalTide") + "\t");
                    }
                    else if (storageItem.ProductType.Equals("ADP_LIGHTS"))
                    {
                        wr.WriteLine(storageItem.ToItemBuilder().ToString().Replace("ADP_LIGHTS", "ADLL") + "\t");
                    }
                    else if (storageItem.ProductType.Equals("ADRS1345"))
                    {
                        wr.WriteLine(storageItem.ToItemBuilder().ToString().Replace("ADRS1345", "ADRS1345") + "\t");
                    }
                    else if (storageItem.ProductType.Equals("ADRS2"))
                    {
                        wr.WriteLine(storageItem.ToItemBuilder().ToString().Replace("ADRS2", "ADRS2") + "\t");
                    }
                    else if (storageItem.ProductType.Equals("ADRS6"))
                    {
                        wr.WriteLine(storageItem.ToItemBuilder().ToString().Replace("ADRS6", "ADRS6") + "\t");
                    }
                }

                // The route line is written even when routeWellKnownText is empty, unlike in
                // SaveCatalog.
                wr.WriteLine("#Route" + "\t" + routeWellKnownText);
                // These fields are written with nothing after '|'; LoadStorageData's column-header
                // branch stops reading at '#ShipName|'.
                wr.WriteLine("#ShipName|");
                wr.WriteLine("#ShipType|");
                wr.WriteLine("#ShipEmail|");
                wr.WriteLine("#ShipPhone|");
                wr.WriteLine("#OwnerName|");
                wr.WriteLine("#ContactEmail|");
                wr.WriteLine("#ContactPhone|");

            }
        }



        /// <summary>
        /// Accepts a file whose first line is the '#TYPE|BASKET' header written by SaveCatalog or
        /// the tab-separated 'Product Type...Status' column header. Any other first line, or an
        /// empty file, returns null. The reader is handed on already past the header, so
        /// LoadStorageData sees only item lines.
        /// </summary>
        private Dictionary<String, List<String>> LoadBasketFile(String filePath)
        {
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                using (StreamReader rs = new StreamReader(fs, Encoding.UTF8))
                {
                    String CheckFilType = rs.ReadLine();
                    if (CheckFilType == null || !(CheckFilType.Equals("#TYPE|BASKET") || CheckFilType.Equals("Product Type\tProduct Number\tProduct Title\tScale\tStatus")))
                    {
                        return null;
                    }

                    return LoadStorageData(CheckFilType, StorageManager.STORAGE_TYPE.BASKET, rs);
                }
            }
        }

        /// <summary>
        /// Works like LoadBasketFile but requires '#TYPE|INVENTORY' or the column header, so a
        /// basket file loaded as inventory returns null.
        /// </summary>
        private Dictionary<String, List<String>> LoadInVentoryFile(String filePath)
        {
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                using (StreamReader rs = new StreamReader(fs, Encoding.UTF8))
                {
                    String CheckFilType = rs.ReadLine();
                    if (CheckFilType == null || !(CheckFilType.Equals("#TYPE|INVENTORY") || CheckFilType.Equals("Product Type\tProduct Number\tProduct Title\tScale\tStatus")))
                    {
                        return null;
                    }

                    return LoadStorageData(CheckFilType, StorageManager.STORAGE_TYPE.INVENTORY, rs);
                }
            }
        }

        /// <summary>
        /// The first two lines are skipped unread, and the third must be exactly ':ENC', otherwise
        /// the result is null. The lines after it go to LoadEncPermitData.
        /// </summary>
        private Dictionary<String, String> LoadEncPermitFile(String filePath)
        {
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                using (StreamReader rs = new StreamReader(fs, Encoding.UTF8))
                {
                    rs.ReadLine();
                    rs.ReadLine();
                    String CheckFilType = rs.ReadLine();

                    if (CheckFilType == null || !CheckFilType.Equals(":ENC")) return null;
                    return LoadEncPermitData(CheckFilType, StorageManager.STORAGE_TYPE.INVENTORY, rs);

                }
            }
        }


        // Basket / Inventory 
        private Dictionary<String, List<String>> LoadStorageData(String checkFileType, StorageManager.STORAGE_TYPE STORAGE_TYPE, StreamReader rs)
        {

            #region list initialize
            // The result holds every one of these keys, empty lists included, so callers can index
            // any product type. In the '#TYPE|' branch, '#Route' is removed again for inventory
            // files.
            Dictionary<String, List<String>> loadList = new Dictionary<String, List<String>>();

            loadList.Add("AVCS", new List<String>());
            loadList.Add("ARCS", new List<String>());
            loadList.Add("E_NP", new List<String>());

            loadList.Add("ADP_TT", new List<String>());
            loadList.Add("ADP_LIGHTS", new List<String>());


            loadList.Add("ADRS1345", new List<String>());
            loadList.Add("ADRS2", new List<String>());
            loadList.Add("ADRS6", new List<String>());

            loadList.Add("KOREA", new List<String>());
            loadList.Add("ADMIRALTY", new List<String>());
            loadList.Add("JAPAN", new List<String>());
            loadList.Add("AUSTRALIA", new List<String>());
            loadList.Add("US", new List<String>());
            loadList.Add("ATT", new List<String>());
            loadList.Add("ALL", new List<String>());
            loadList.Add("ALRS", new List<String>());
            loadList.Add("ASD", new List<String>());

            loadList.Add("OTHER PRODUCT", new List<String>());

            loadList.Add("PARERCHART", new List<String>());


            loadList.Add("#Route", new List<String>());

            #endregion

            String buffStr = null;

            // Files written by SaveCatalog: each line is filed under its first tab-separated
            // field.
            if (checkFileType.Equals("#TYPE|INVENTORY") || checkFileType.Equals("#TYPE|BASKET"))
            {
                try
                {
                    while ((buffStr = rs.ReadLine()) != null)
                    {
                        String key = buffStr.Split('\t')[0];

                        // First fields shorter than three characters, such as a blank line, are
                        // skipped.
                        if (key.Length >= 3)
                        {
                            // For baskets the '#Route\t' prefix is stripped, so the '#Route' list
                            // holds just the route's well-known text.
                            if (key.Equals("#Route") && checkFileType.Equals("#TYPE|BASKET"))
                            {
                                loadList[key].Add(buffStr.Replace("#Route\t", ""));

                            }
                            else
                            {
                                // A first field that is not one of the keys above makes the
                                // indexer throw KeyNotFoundException. The catch then returns null
                                // for the whole file rather than a partial result.
                                loadList[key].Add(buffStr);
                            }

                        }
                    }

                    // An inventory route line, if any, was collected above and is dropped here
                    // together with its key.
                    if (!checkFileType.Equals("#TYPE|BASKET"))
                    {
                        loadList.Remove("#Route");
                    }
                }
                catch
                {
                    return null;
                }

            }
            else if (checkFileType.Equals("Product Type\tProduct Number\tProduct Title\tScale\tStatus"))
            {
                // Column-header files such as the AOS layout: reading stops at '#ShipName|', at a
                // blank line or at end of file. Display names are mapped back to product keys, and
                // only 'ENC Units' is rewritten in the line itself, to AVCS. Lines with any other
                // first field, the '#Route' line among them, are dropped without error, and the
                // '#Route' key stays empty.
                while ((buffStr = rs.ReadLine()) != "#ShipName|")
                {
                    // This null test must come before buffStr is used. ReadLine returns null at
                    // end of file, and null is not equal to '#ShipName|', so the loop condition
                    // alone would not stop.
                    if (buffStr == null || buffStr == "") break;


                    String key = buffStr.Split('\t')[0];

                    if (key.Equals("ENC Units"))
                    {
                        loadList["AVCS"].Add(buffStr.Replace("ENC Units", "AVCS"));
                    }
                    else if (key.Equals("ARCS"))
                    {
                        loadList["ARCS"].Add(buffStr);
                    }
                    else if (key.Equals("SDs"))
                    {
                        loadList["E_NP"].Add(buffStr);
                    }
                    else if (key.Equals("TotalTide"))
                    {
                        loadList["ADP_TT"].Add(buffStr);
                    }
                    else if (key.Equals("ADLL"))
                    {
                        loadList["ADP_LIGHTS"].Add(buffStr);
                    }
                    else if (key.Equals("ADRS1345"))
                    {
                        loadList["ADRS1345"].Add(buffStr);
                    }
                    else if (key.Equals("ADRS2"))
                    {
                        loadList["ADRS2"].Add(buffStr);
                    }
                    else if (key.Equals("ADRS6"))
                    {
                        loadList["ADRS6"].Add(buffStr);
                    }
                    else if (key.Equals("Paper Charts"))
                    {
                        loadList["PARERCHART"].Add(buffStr);
                    }

                }

            }

            return loadList;

        }
        // :ENC Permit 
        private Dictionary<String, String> LoadEncPermitData(String checkFileType, StorageManager.STORAGE_TYPE STORAGE_TYPE, StreamReader rs)
        {
            #region dictionary initialize
            // Maps the first 8 characters of each line to the next 8, so 'ABCDEFGH12345678' gives
            // key 'ABCDEFGH' and value '12345678'. MatchLoadPermitData compares the key with
            // MapCell.Name and passes the value to BuildFeatureString and the new StorageItem.
            Dictionary<String, String> loadList = new Dictionary<String, String>();
            #endregion

            String buffStr = null;

            while ((buffStr = rs.ReadLine()) != null)
            {
                // Lines of 8 characters or fewer are ignored. A longer line needs at least 16
                // characters or Substring throws, and a cell name seen twice makes Add throw;
                // neither exception is caught here.
                if (buffStr.Length > 8)
                {
                    loadList.Add(buffStr.Substring(0, 8), buffStr.Substring(8, 8));
                }
            }

            return loadList;
        }


        /// <summary>
        /// Looks up each permit key among the AVCS map cells by Name and takes the first match.
        /// Each hit becomes an AVCS StorageItem carrying the permit value, and each miss is listed
        /// in notFoundMessage. Unlike MatchLoadData, this sets notFoundMessage even when every key
        /// was found, with nothing after the heading.
        /// </summary>
        public List<Catalogue.Repository.StorageItem> MatchLoadPermitData(StorageManager.STORAGE_TYPE STORAGE_TYPE, Dictionary<string, string> loadList, ref Catalogue.ThinkGeoMap.MapManager mapManager, ref String notFoundMessage)
        {
            using (new CustomControll.WaitCursor())
            {
                MapCellCollection mapCells = mapManager.GetMapObject("AVCS").Cells;
                List<string> layerMatchList = new List<string>();
                #region 

                StringBuilder sb = new StringBuilder();
                List<Repository.StorageItem> foundList = new List<Repository.StorageItem>();


                foreach (KeyValuePair<string, string> item in loadList)
                {
                    bool notFound = true;
                    // Linear scan of all cells for each key; break stops at the first cell with
                    // that name.
                    foreach (MapCell MapCell in mapCells)
                    {
                        if (MapCell.Name.Equals(item.Key))
                        {
                            notFound = false;
                            layerMatchList.Add(LayerHandlerClass.BuildFeatureString(MapCell, item.Value));

                            Repository.StorageItem newItem = new Repository.StorageItem("AVCS", MapCell, item.Value);
                            foundList.Add(newItem);
                            break;
                        }
                    }

                    if (notFound)
                    {
                        sb.Append(item.Key + "\r\n");
                    }
                }

                notFoundMessage = string.Format("These products could not be found:\r\n {0}", sb.ToString());

                return foundList;
                #endregion
            }
        }


        /// <summary>
        /// Takes the lists from LoadStorageData: field 0 is the product type, which selects the
        /// MapManager object, and field 1 is the catalogue number matched against each cell's
        /// UnitId. Every matching cell yields a StorageItem, so one number can give several items.
        /// Numbers with no cell are listed in notFoundMessage, which stays unchanged when all are
        /// found.
        /// </summary>
        public List<Repository.StorageItem> MatchLoadData(StorageManager.STORAGE_TYPE STORAGE_TYPE, Dictionary<String, List<String>> loadList, ref Catalogue.ThinkGeoMap.MapManager mapManager, ref String notFoundMessage)
        {
            using (new CustomControll.WaitCursor())
            {
                #region 
                StringBuilder sb = new StringBuilder();
                List<Repository.StorageItem> foundList = new List<Repository.StorageItem>();
                foreach (KeyValuePair<string, List<string>> kv in loadList)
                {
                    foreach (String item in kv.Value)
                    {
                        String type = item.Split('\t')[0];
                        String catalogNum = item.Split('\t')[1];

                        // 'OTHER PRODUCT' lines have no map cells, so the item is built from the
                        // line itself.
                        if (type.Equals("OTHER PRODUCT"))
                        {
                            Repository.StorageItem newItem = new Repository.StorageItem(item);
                            foundList.Add(newItem);
                        }
                        else
                        {
                            // results is a deferred query, so Count() and the foreach below each
                            // run it over the cells again.
                            IEnumerable<MapCell> results = mapManager.GetMapObject(type).Cells.Where(w => w.UnitId.Equals(catalogNum));

                            if (results.Count() == 0)
                            {
                                sb.Append(catalogNum + "\r\n");
                            }

                            foreach (MapCell MapCell in results)
                            {
                                Repository.StorageItem newItem = new Repository.StorageItem(type, MapCell);
                                foundList.Add(newItem);
                            }
                        }
                    }
                }

                if (sb.Length > 0)
                {
                    notFoundMessage = string.Format("These products could not be found:\r\n {0}", sb.ToString());
                }

                return foundList;
                #endregion
            }
        }

        /// <summary>
        /// Re-resolves existing StorageItems against the current map cells by ProductType and
        /// ProductNo. The new items take their type from
        /// mapManager.Match_CatalogtName(item.ProductType), not from ProductType as it stands.
        /// Misses and notFoundMessage behave as in the other overload.
        /// </summary>
        public List<Repository.StorageItem> MatchLoadData(StorageManager.STORAGE_TYPE STORAGE_TYPE, List<Repository.StorageItem> loadList, ref Catalogue.ThinkGeoMap.MapManager mapManager, ref String notFoundMessage)
        {
            using (new CustomControll.WaitCursor())
            {
                #region 

                StringBuilder sb = new StringBuilder();
                List<Repository.StorageItem> foundList = new List<Repository.StorageItem>();

                foreach (Repository.StorageItem item in loadList)
                {
                    IEnumerable<MapCell> results = mapManager.GetMapObject(item.ProductType).Cells.Where(w => w.UnitId.Equals(item.ProductNo));
                    foreach (MapCell MapCell in results)
                    {
                        Repository.StorageItem newItem = new Repository.StorageItem(mapManager.Match_CatalogtName(item.ProductType), MapCell);
                        foundList.Add(newItem);
                    }

                    if (results.Count() == 0)
                    {
                        sb.Append(item.ProductNo + "\r\n");
                    }
                }

                if (sb.Length > 0)
                {
                    notFoundMessage = string.Format("These products could not be found:\r\n {0}", sb.ToString());
                }

                return foundList;
                #endregion
            }
        }


        /// <summary>
        /// An item counts as already stored when one in the chosen storage has the same
        /// ProductType, ProductNo and Scale. Only the others get the InBasket or InInventory flag,
        /// are added to storageManager and are returned. An empty foundList returns null, not an
        /// empty list, so callers must check for null.
        /// </summary>
        public List<Repository.StorageItem> StoreLoadData(StorageManager.STORAGE_TYPE STORAGE_TYPE, List<Repository.StorageItem> foundList, ref StorageManager storageManager)
        {
            using (new CustomControll.WaitCursor())
            {
                if (foundList.Count > 0)
                {
                    List<Repository.StorageItem> newInsertItems = new List<Repository.StorageItem>();

                    foreach (Repository.StorageItem newItem in foundList)
                    {
                        IEnumerable<Repository.StorageItem> results = storageManager.GetStorage(STORAGE_TYPE).Where(w => w.ProductType.Equals(newItem.ProductType)
                                                                                   && w.ProductNo.Equals(newItem.ProductNo)
                                                                                   && w.Scale.Equals(newItem.Scale));

                        if (results.Count() == 0)
                        {
                            if (STORAGE_TYPE.Equals(StorageManager.STORAGE_TYPE.BASKET))
                            {
                                newItem.InBasket = true;
                            }
                            else if (STORAGE_TYPE.Equals(StorageManager.STORAGE_TYPE.INVENTORY))
                            {
                                newItem.InInventory = true;
                            }
                            storageManager.Add(STORAGE_TYPE, newItem, true);
                            newInsertItems.Add(newItem);
                        }
                    }
                    return newInsertItems;
                }

                return null;
            }
        }

        #endregion
        #region Binary Process

        /// <summary>
        /// Serializes the overlay with BinaryFormatter to
        /// PATH_BINARY\&lt;chartType&gt;_OVERLAY.dat, so chartType 'ARCS' gives 'ARCS_OVERLAY.dat'.
        /// It creates the folder first and overwrites any existing file (FileMode.Create).
        /// LoadBinaryData reads the same path back.
        /// </summary>
        public void CreateBinaryData(String chartType, LayerOverlay layerOverlay)
        {
            if (!Directory.Exists(Global.PATH_BINARY))
            {
                Directory.CreateDirectory(Global.PATH_BINARY);
            }


            String overlayTitle = chartType + "_OVERLAY";
            string filePath = Global.PATH_BINARY + "\\" + overlayTitle + ".dat";

            BinaryFormatter BF = new BinaryFormatter();
            Stream stream = File.Open(filePath, FileMode.Create);
            BF.Serialize(stream, layerOverlay);
            stream.Close();

            layerOverlay = null;

        }

        /// <summary>
        /// Returns null when no cache file exists for the chart type; if the stream does not
        /// deserialize to a LayerOverlay, the cast throws.
        /// </summary>
        public LayerOverlay LoadBinaryData(String chartType)
        {
            String overlayTitle = chartType + "_OVERLAY";
            string filePath = Global.PATH_BINARY + "\\" + overlayTitle + ".dat";

            if (File.Exists(filePath))
            {
                using (Stream stream = File.Open(filePath, FileMode.Open))
                {
                    BinaryFormatter BF = new BinaryFormatter();

                    return (LayerOverlay)BF.Deserialize(stream);
                }
            }

            return null;
        }

        /// <summary>
        /// Reads the same .dat path with BinaryFormatter, exactly as LoadBinaryData does.
        /// </summary>
        public LayerOverlay LoadXMLData(String chartType)
        {
            String overlayTitle = chartType + "_OVERLAY";
            string filePath = Global.PATH_BINARY + "\\" + overlayTitle + ".dat";

            if (File.Exists(filePath))
            {
                using (Stream stream = File.Open(filePath, FileMode.Open))
                {
                    BinaryFormatter BF = new BinaryFormatter();

                    return (LayerOverlay)BF.Deserialize(stream);
                }
            }

            return null;
        }
        #endregion
        #region E/N
        /// <summary>
        /// The values are 0, 1, 3 and 4. Load handles Basket and Inventory, LoadPermit handles
        /// Permit, and Save treats AOS on its own.
        /// </summary>
        public enum FileType
        {
            Basket = 0,
            Inventory = 1,
            Permit = 3,
            AOS = 4
        }
        #endregion

    }
}
