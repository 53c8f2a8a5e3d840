/*
 * Imports a catalog update package into the chart database, either from a local file or from a
 * file that has been downloaded or fetched online. It then refreshes version stamps, paper product
 * editions and attachment files. UpdatePackageFromDisk unpacks the archive into Update\TARGET and
 * runs CheckUpdateVersion to confirm that chart versions continue on from the stored ones; only
 * then does it apply the package. UpdatePackageFromOnline applies the package without that check.
 * Both write new versions into a version list read from the database, save that list after
 * manager.Update succeeds, clear binary data and move .bin attachments out of Update\TEMP.
 * VersionManager maps group codes to the item names that those version rows carry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Catalog.Code;
using Catalog.Map.Model;
using Catalog.Notice;
using Catalog.Package;
using Catalog.Package.Zip;

using Feather.Core;
using Feather.Core.Log;
using Feather.Core.Log.Impl;
using Feather.Core.Net;
using UpdateWizard.Repository;
using System.Data;
using UpdateWizard.Utility;

namespace UpdateWizard.Manager
{
    #region VersionManager
    /// <summary>
    /// One version row per update item: a group code, an item name, a version string and a date
    /// stamp, as loaded by GetChartVersionInfos and saved by SaveChartTimeStamp.
    /// </summary>
    public class VersionInfo
    {
        public String Code { get; set; }
        public String Name { get; set; }
        public String Version { get; set; }

        public String DateStamp { get; set; }
    }

    public static class VersionManager
    {
        public static List<VersionInfo> ShipVersion()
        {
            return DbHandlerClass.GetChartVersionInfos(Global.CONN_DB);
                
        }

        /// <summary>
        /// Builds a default row for every item name MatchCodeToUpdateItem can return, with an empty
        /// date stamp and "-" as the version for all but US.
        /// </summary>
        private static List<VersionInfo> InitalList()
        {
            List<VersionInfo> jsonOrigVersionInformation = new List<VersionInfo>();
            jsonOrigVersionInformation.Add(new VersionInfo { Name = "UKHO", Version = "-", DateStamp = "" });//UKHO
            jsonOrigVersionInformation.Add(new VersionInfo { Name = "KOREA", Version = "-", DateStamp = "" });//KOREA
            jsonOrigVersionInformation.Add(new VersionInfo { Name = "JAPAN", Version = "-", DateStamp = "" });//JAPAN
            jsonOrigVersionInformation.Add(new VersionInfo { Name = "AUSTRALIA", Version = "-", DateStamp = "" });//AUSTRALIA
            jsonOrigVersionInformation.Add(new VersionInfo { Name = "US", Version = "", DateStamp = "" });//US
            jsonOrigVersionInformation.Add(new VersionInfo { Name = "DOMESTIC PUB", Version = "-", DateStamp = "" });//DOMESTIC PUB
            jsonOrigVersionInformation.Add(new VersionInfo { Name = "FOREIGN PUB", Version = "-", DateStamp = "" });//FOREIGN PUB
            jsonOrigVersionInformation.Add(new VersionInfo { Name = "UKHO MISC", Version = "-", DateStamp = "" });//UKHO MISC
            jsonOrigVersionInformation.Add(new VersionInfo { Name = "KOREA MISC", Version = "-", DateStamp = "" });
            jsonOrigVersionInformation.Add(new VersionInfo { Name = "JCG MISC", Version = "-", DateStamp = "" });
            jsonOrigVersionInformation.Add(new VersionInfo { Name = "AUS MISC", Version = "-", DateStamp = "" }); //AUSTRALIA MISC
            jsonOrigVersionInformation.Add(new VersionInfo { Name = "FAA MISC", Version = "-", DateStamp = "" });
            jsonOrigVersionInformation.Add(new VersionInfo { Name = "INVENTORY", Version = "-", DateStamp = "" });//INVENTORY
            jsonOrigVersionInformation.Add(new VersionInfo { Name = "NOTICE", Version = "-", DateStamp = "" });//NOTICE


            return jsonOrigVersionInformation;
        }

        /// <summary>
        /// Turns a group code from UpdateCode, or 201 or 305, into the item name that version rows
        /// are found by; for example, "104" gives "AUSTRALIA". Any other code, including an empty
        /// one, gives "".
        /// </summary>
        public static string MatchCodeToUpdateItem( string code )
        {
            switch( code )
            {
                case "101" : return "UKHO";                
                case "102" : return "KOREA"; 
                case "103" : return "JAPAN"; 
                case "104" : return "AUSTRALIA"; 
                case "105" : return "US"; 
                case "110" : return "DOMESTIC PUB"; 
                case "120" : return "FOREIGN PUB"; 
                case "130" : return "UKHO MISC"; 
                case "140" : return "KOREA MISC"; 
                case "150" : return "JCG MISC"; 
                case "160" : return "AUS MISC"; 
                case "170" : return "FAA MISC";                  
                case "201" : return "INVENTORY";                
                case "305" : return "NOTICE";
                default    : return "";
            }
        }
    }
    #endregion
    public class UpdatePackageManager
    {
        #region Private Members     

        /// <summary>
        /// One logger shared by all instances and handed to each PackageManager the update methods
        /// open.
        /// </summary>
        private static readonly ILogger __logger = new TraceLogger("Program_PackageManager.Logger");
        /// <summary>
        /// Set by UpdatePackageFromDisk just before its version checks; CheckUpdateVersion reads it
        /// through UpdateCode, so it is null until a disk update has begun.
        /// </summary>
        private CatalogCodes __codes = null;
        /// <summary>
        /// Stored versions as loaded before the checks, kept apart from the list being stamped, so
        /// CheckUpdateVersion compares against database values rather than against versions
        /// accepted earlier in the run.
        /// </summary>
        List<VersionInfo> __vesselVersions = new List<VersionInfo>();
        #endregion

        #region Public Methods
        public bool MakeCatFile()
        {
            return false;
        }

        /// <summary>
        /// Copies into each paper product line the edition of a matching map cell. A cell matches
        /// when its name equals the item's product number and its scale equals the item's scale
        /// with spaces and "1:" removed, so "1: 50 000" compares as "50000". Later maps overwrite
        /// editions set by earlier ones, and every item, matched or not, is written back.
        /// </summary>
        public void UpdatePaperManagement( IEnumerable<MapObject> maps )
        {
            List<string> fileNames = FileHandlerClass.GetItemAllList( Global.PATH_PAPERMANGEMENT );
            if( fileNames == null || fileNames.Count == 0 ) return;
            List<PaperProductManagement.Repository.ManageItem> mItems = new List<PaperProductManagement.Repository.ManageItem>();

            foreach( string line in fileNames )
                mItems.Add( new PaperProductManagement.Repository.ManageItem( line ) );

            foreach( MapObject map in maps )
            {
                foreach( var item in mItems )
                {
                    var cell = map.Cells.Where( w => w.Name.Equals( item.ProductNo ) && w.Scale.Equals( item.Scale.Replace( " ", "" ).Replace( "1:", "" ) ) ).FirstOrDefault();

                    if( cell != null )
                    {
                        item.Edition = cell.Edition;
                    }
                }
            }

            FileHandlerClass.UpdateItems( Global.PATH_PAPERMANGEMENT, mItems.Select( s => s.ToItemBuilder().ToString() ) );
        }

        /// <summary>
        /// Applies a package file only after two CheckUpdateVersion passes show its chart versions
        /// continue the stored sequence, reporting progress to the window. The first pass covers
        /// category 101 and the second covers categories not starting with 1; other categories
        /// starting with 1 are not checked. Notice and inventory versions are stamped next. The
        /// package, paper editions and stamps are saved only when both passes succeed. On failure
        /// it returns false, with guidance appended to returnMessage or with the exception text.
        /// </summary>
        public bool UpdatePackageFromDisk( string filePath, string fileName, ref string returnMessage, MainWindow main )
        {
            bool result         = true;
            int noticeUpdate    = 0;
            int invtUpdate      = 0;
            int catUpdate       = 0;
            main.ChangeProgress( 5 );

            // Connection and manager are disposed on every return path, including the returns
            // inside the try block.
            using( IDbConnection conn = new System.Data.SQLite.SQLiteConnection( Global.CONN_DB ) )
            using( var manager = Catalog.Client.PackageManager.New( GetPackageContext(), conn, __logger ) )
            {
                main.ChangeProgress( 10 );
                var package  = manager.Import( fileName, GetPackageZipSetting( filePath ) );

                main.ChangeProgress( 20 );

                // This list receives the accepted versions and is saved at the end; the field
                // loaded by the next call stays as read and serves as the baseline.
                List<VersionInfo> vesselVersions = DbHandlerClass.GetChartVersionInfos( Global.CONN_DB );

                __vesselVersions = DbHandlerClass.GetChartVersionInfos( Global.CONN_DB );
                
                var maps = manager.GetMaps( package ).ToArray();
                catUpdate = maps.Count();

                // Must be set before CheckUpdateVersion, which maps categories to groups through
                // this field.
                __codes = CatalogCodes.New( Catalog.Client.ClientCodeService.New( conn ) );
                // Ascending version order lets each map chain from the one before; after a stored
                // 2310, versions 2311 then 2312 pass in turn.
                var orderedMaps = maps.Where( w => w.Metadata.CategoryCode.Equals( "101" ) ).OrderBy( o => o.Metadata.Version ).ToArray();

                result = CheckUpdateVersion( orderedMaps.ToList(), vesselVersions, ref returnMessage );

                main.ChangeProgress( 30 );

                if( result )
                {
                    // Ordered by category first, because CheckUpdateVersion tracks the last
                    // accepted version separately for each category code.
                    orderedMaps = maps.Where( w => ! w.Metadata.CategoryCode.StartsWith( "1" ) ).OrderBy( o => o.Metadata.CategoryCode ).ThenBy( o => o.Metadata.Version ).ToArray();
                    result  = CheckUpdateVersion( orderedMaps.ToList(), vesselVersions, ref returnMessage );

                    main.ChangeProgress( 40 );
                }

                if( result )
                {
                    main.ChangeProgress( 50 );
                    var noticeBundle = manager.GetNoticeBundle( package );

                    if( noticeBundle != null )
                    {
                        noticeUpdate = noticeBundle.Notices.Count;
                        // Relies on the database list holding a row named NOTICE, since
                        // FirstOrDefault returns null otherwise.
                        vesselVersions.Where( w => w.Name.Equals( "NOTICE" ) ).FirstOrDefault().Version = noticeBundle.Version.ToString();
                        vesselVersions.Where( w => w.Name.Equals( "NOTICE" ) ).FirstOrDefault().DateStamp = DateTime.Now.ToString( "yyyy-MM-dd" );
                    }

                    main.ChangeProgress( 60 );
                    // Counts bundles, not the items inside them.
                    invtUpdate = manager.GetInventoryBundles( package ).Count();
                    
                    if( invtUpdate > 0 )
                    {                        
                        // Each item overwrites the INVENTORY row, so the last item of the last
                        // bundle sets the stored version.
                        foreach( var b in manager.GetInventoryBundles( package ) )
                        {
                            foreach( var item in b.Items )
                            {
                                vesselVersions.Where( w => w.Name.Equals( "INVENTORY" ) ).FirstOrDefault().Version = item.Version.ToString();
                                vesselVersions.Where( w => w.Name.Equals( "INVENTORY" ) ).FirstOrDefault().DateStamp = DateTime.Now.ToString( "yyyy-MM-dd" );
                            }
                        }                        
                    }
                }

                // The whole condition is true exactly when result is true, so a package that
                // passed both checks is applied even with no maps, notices or inventory.
                if( ( noticeUpdate > 0 || invtUpdate > 0 ) && result || result ) //글로벌 notice 기능에서 오는 파일은 notice, invt, cat 0 인데 DB에 넣어야한다.
                {
                    try
                    {
                        main.ChangeProgress( 70 );
                        // Runs before the paper file, stamps and attachments are written, so a
                        // throw here leaves all of those untouched.
                        ValidationResult validation = manager.Update( package );
                        main.ChangeProgress( 90 );
                        UpdatePaperManagement( maps );

                        DbHandlerClass.SaveChartTimeStamp( Global.CONN_DB, vesselVersions );
                        DeleteBinayData();
                        MoveAttatchFile();
                        main.ChangeProgress( 100 );
                        returnMessage = string.Format( " * Catalog Update\t:\t{0} (ea)\r\n * Notice Update\t:\t{1} (ea)\r\n * Inventory Update\t:\t{2} (ea)", catUpdate, noticeUpdate, invtUpdate );
                        return true;
                    }
                    catch( Exception ex )
                    {
                        main.ChangeProgress( 100 );
                        returnMessage = ex.ToString();
                        return false;
                    }
                }
                else
                {
                    // Appended after the reason CheckUpdateVersion already wrote, so the message
                    // gives the reason first, then the two options and the question.
                    returnMessage += "If you can access the internet, please proceed update by using the \"Online Update\" function.\r\n";
                    returnMessage += "If you cannot access the internet, please request an update file using the \"Request Update by Email\" function.\r\n";
                    returnMessage += "\r\nDo you want to run the \"Request Update by Email\" function?";
                    return result;
                }
            }
        }

        /// <summary>
        /// Applies a package with no sequence check. Notice and inventory versions are stamped as
        /// in the disk path, then each map stamps its group's row in package order, so the last map
        /// of a group wins. Any exception while saving returns false with its text in
        /// returnMessage.
        /// </summary>
        public bool UpdatePackageFromOnline( string filePath, string fileName, ref string returnMessage )
        {
            int catUpdate = 0;
            int noticeUpdate = 0;
            int invtUpdate = 0;



            using( IDbConnection conn = new System.Data.SQLite.SQLiteConnection( Global.CONN_DB ) )
            using( var manager = Catalog.Client.PackageManager.New( GetPackageContext(), conn, __logger ) )
            {
                var package = manager.Import( fileName, GetPackageZipSetting( filePath ) );

                List<VersionInfo> vesselVersions = DbHandlerClass.GetChartVersionInfos( Global.CONN_DB );

                var noticeBundle = manager.GetNoticeBundle( package );

                if( noticeBundle != null )
                {
                    noticeUpdate = noticeBundle.Notices.Count;
                    vesselVersions.Where( w => w.Name.Equals( "NOTICE" ) ).FirstOrDefault().Version = noticeBundle.Version.ToString();
                    vesselVersions.Where( w => w.Name.Equals( "NOTICE" ) ).FirstOrDefault().DateStamp = DateTime.Now.ToString( "yyyy-MM-dd" );
                }

                invtUpdate = manager.GetInventoryBundles( package ).Count();

                if( invtUpdate > 0 )
                {
                    foreach( var b in manager.GetInventoryBundles( package ) )
                    {
                        foreach( var item in b.Items )
                        {
                            vesselVersions.Where( w => w.Name.Equals( "INVENTORY" ) ).FirstOrDefault().Version = item.Version.ToString();
                            vesselVersions.Where( w => w.Name.Equals( "INVENTORY" ) ).FirstOrDefault().DateStamp = DateTime.Now.ToString( "yyyy-MM-dd" );
                        }
                    }
                }
                
                var maps = manager.GetMaps( package ).ToArray();

                catUpdate = maps.Count();

                // Built locally rather than in the field, so this path does not depend on an
                // earlier disk update.
                CatalogCodes codes = CatalogCodes.New( Catalog.Client.ClientCodeService.New( conn ) );
                foreach( var map in maps )
                {
                    string code = UpdateCode( codes, map.Metadata.CategoryCode, map.Metadata.Category );
                    string strType = VersionManager.MatchCodeToUpdateItem( code );                                                                               
                    // A code with no matching row leaves strType empty; such maps are still
                    // loaded but update no version stamp.
                    if( vesselVersions.Any( w => w.Name.Equals( strType ) ) )
                    {
                        vesselVersions.Where( w => w.Name.Equals( strType ) ).FirstOrDefault().Version = map.Metadata.Version.ToString();
                        vesselVersions.Where( w => w.Name.Equals( strType ) ).FirstOrDefault().DateStamp = map.Metadata.DateStamp.Equals( "" ) ? DateTime.Now.ToString( "yyyy-MM-dd" ) : map.Metadata.DateStamp;
                    }
                }

                try
                {
                    ValidationResult validation = manager.Update( package );                
                    UpdatePaperManagement( maps );
                    DbHandlerClass.SaveChartTimeStamp( Global.CONN_DB, vesselVersions );
                    DeleteBinayData();
                    MoveAttatchFile();
                    returnMessage = string.Format( " * Catalog Update\t:\t{0} (ea)\r\n * Notice Update\t:\t{1} (ea)\r\n * Inventory Update\t:\t{2} (ea)", catUpdate, noticeUpdate, invtUpdate );
                    return true;
                }
                catch( Exception ex )
                {                 
                    returnMessage = ex.ToString();
                    return false;
                }
            }
        }

        /// <summary>
        /// Fetches the package the update address (UPDATE_URL) names into the update folder and
        /// loads it through UpdatePackageFromOnline; an address that cannot be reached is reported
        /// in returnMessage.
        /// </summary>
        public bool UpdatePackageFromUrl( string url, ref string returnMessage )
        {
            string fileName;
            try
            {
                // A path ending in /pkg/update.zip gives update.zip; LocalPath leaves out any
                // query string.
                fileName = Path.GetFileName( new Uri( url ).LocalPath );
                using( var client = new System.Net.WebClient() )
                {
                    client.DownloadFile( url, Global.PATH_UPDATE + "\\" + fileName );
                }
            }
            catch( Exception ex )
            {
                returnMessage = ex.ToString();
                return false;
            }

            return UpdatePackageFromOnline( Global.PATH_UPDATE, fileName, ref returnMessage );
        }

        #endregion

        #region Private Methods        
        /// <summary>
        /// Checks that each map's version is exactly one more than the previous version in its
        /// category, starting from the stored version of its group, and writes each accepted
        /// version into shipVersion. Maps in group 101 are checked only when their own category
        /// code is 101. The low two digits are compared with GetMaxWeeks of the higher digits to
        /// roll a version over. Stops at the first break and explains it in returnMessage.
        /// </summary>
        private bool CheckUpdateVersion( List<MapObject> mapObjects, List<VersionInfo> shipVersion,ref string returnMessage )
        {
            int count = 0;
            Dictionary<string, int> dicCheckVersion = new Dictionary<string, int>();
            foreach( var obj in mapObjects )
            {
                count++;
                string groupCD = UpdateCode( __codes, obj.Metadata.CategoryCode, obj.Metadata.Category );             
                if( !groupCD.Equals( "101" ) || ( groupCD.Equals( "101" ) && obj.Metadata.CategoryCode.Equals( "101" ) ) )
                {
                    string groupType = VersionManager.MatchCodeToUpdateItem( groupCD );                    
                    // Baseline is looked up by group code; when no row matches, the null string
                    // fails TryParse and the baseline is 0.
                    string updateVersion = __vesselVersions.Where( w => w.Code.Equals( groupCD ) ).Select( s => s.Version ).FirstOrDefault();
                    int preVersion = 0;
                    int.TryParse( updateVersion, out preVersion );

                    int curVersion = obj.Metadata.Version;

                    // The first map of a category starts from the stored group version; later maps
                    // of that category chain from the last accepted one.
                    if( dicCheckVersion.Where( w => w.Key.Equals( obj.Metadata.CategoryCode ) ).Count() > 0 )
                    {
                        preVersion = dicCheckVersion[ obj.Metadata.CategoryCode ];
                    }
                    else
                    {                        
                        dicCheckVersion.Add( obj.Metadata.CategoryCode, preVersion );
                    }

                    // For example, if GetMaxWeeks(23) returns 52, then 2352 has low digits equal
                    // to weeks, so it becomes 2352 - 52 + 100 = 2400 and the next expected version
                    // is 2401.
                    int weeks = Utility.Utility.GetMaxWeeks( preVersion / 100 );
                    if( preVersion - ( (preVersion / 100) * 100 ) == weeks )
                    {
                        preVersion = preVersion - weeks + 100;
                    }

                    // weeks here still comes from the higher digits as they were before any
                    // rollover above.
                    if( curVersion - preVersion == 49 )
                        preVersion = preVersion - weeks + 101;

                    // Stored 2310 with incoming 2311 passes and 2311 is recorded; incoming 2313
                    // after that fails, since 2312 is expected.
                    if( ++preVersion != curVersion )
                    {
                        // Only the first map checked can be reported as same or older: stored 2311
                        // with incoming 2311 expects 2312, which is at least 2311. Any later break
                        // reports missing updates.
                        if( count == 1 && preVersion >= curVersion )
                        {
                            returnMessage = "The update file that you want to install is the same as or older than the current version.\r\n";
                        }
                        else
                        {
                            returnMessage = "Some updates are missing and cannot be processed further.\r\n";
                        }

                        return false;
                    }
                    else
                    {
                        // Records the accepted version, so the next map of this category must be
                        // one higher.
                        dicCheckVersion[ obj.Metadata.CategoryCode ] = preVersion;
                        if( shipVersion.Any( w => w.Name.Equals( groupType ) ) )
                        {
                            shipVersion.Where( w => w.Name.Equals( groupType ) ).FirstOrDefault().Version = obj.Metadata.Version.ToString();
                            shipVersion.Where( w => w.Name.Equals( groupType ) ).FirstOrDefault().DateStamp = obj.Metadata.DateStamp.Equals( "" ) ? DateTime.Now.ToString( "yyyy-MM-dd" ) : obj.Metadata.DateStamp;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Moves each .bin file whose name is longer than nine characters from Update\TEMP,
        /// subfolders included, into Data\Attatchment by name alone. It then deletes the files
        /// under Update\TARGET and leaves the folders themselves.
        /// </summary>
        private void MoveAttatchFile()
        {
            string attachPath = Global.PATH_DATA + "\\Attatchment\\";
            DirectoryInfo dirInfo = new DirectoryInfo( Global.PATH_UPDATE + "\\TEMP\\" );
            FileInfo[] tempFiles = dirInfo.GetFiles( "*.*", SearchOption.AllDirectories );

            foreach( FileInfo file in tempFiles )
            {
                if( file.Name.Length > 9 && file.Extension.Equals( ".bin" ) )
                {
                    // File.Move throws when the destination exists, so any earlier copy is deleted
                    // first; File.Delete does nothing when the file is absent.
                    File.Delete( attachPath + file.Name );
                    File.Move( file.FullName, attachPath + file.Name );
                }
            }

            dirInfo = new DirectoryInfo( Global.PATH_UPDATE + "\\TARGET\\" );
            FileInfo[] targetFiles = dirInfo.GetFiles( "*.*", SearchOption.AllDirectories );

            foreach( FileInfo file in targetFiles )
            {
                File.Delete( file.FullName );
            }
        }

        /// <summary>
        /// Appends each key's lines to a file under UpdateCellInfo named by the key's part before
        /// the first underscore plus today's yyyyMMdd. Keys sharing a prefix therefore share a
        /// file, and repeated runs on one day add to it.
        /// </summary>
        private void SaveUpdateDetail( Dictionary<string, List<string>> cellInfos )
        {
            foreach( KeyValuePair<string, List<string>> item in cellInfos )
            {
                string name = item.Key.Split( new char[] { '_' } )[ 0 ];
                string fileName = name + DateTime.Now.Date.ToString( "yyyyMMdd" ) + ".txt";
                System.IO.File.AppendAllLines( Global.PATH_UPDATE_CELLINFO + "\\" + fileName, item.Value );
            }
        }

        /// <summary>
        /// Overwrites the history file with one tab-separated line per row: name, an empty field,
        /// version, today's date, date stamp and a trailing empty field.
        /// </summary>
        private void SaveUpdateVersion( List<VersionInfo> updateVersion )
        {
            List<string> lstString = new List<string>();
            //Ver2.1.0.0 Update History 파일 형식 맞추기 Code, Name, Edition, Version, UpdateDate, IssueDate, SchemaVer
            foreach( var item in updateVersion )
            {
                string temp = item.Name + "\t";
                temp += "\t";
                temp += item.Version.ToString() + "\t";
                temp += DateTime.Now.ToString( "yyyy-MM-dd" ) + "\t";
                temp += item.DateStamp + "\t";
                temp += "" ?? "";
                lstString.Add( temp );
            }
            File.WriteAllLines( Global.PATH_UPDATE_HISTORY, lstString );
        }

        /// <summary>
        /// For each new line, drops the first history line starting with its type and inserts the
        /// new line at index 0 for digital, 1 for paper and 2 otherwise, ignoring case. Inserting
        /// at 1 or 2 needs the file to hold at least that many lines already.
        /// </summary>
        private void SaveUpdateVersion( ref List<string> lstString )
        {
            List<string> lst = File.ReadAllLines( Global.PATH_UPDATE_HISTORY, System.Text.Encoding.UTF8 ).ToList();
            foreach( var item in lstString )
            {
                string strType = item.Split( new char[] { '\t' } )[ 0 ];
                var list = lst.Where( w => w.StartsWith( strType ) ).FirstOrDefault();
                lst.Remove( list );

                //Ver2.1.0.0 Update History 파일에 종류마다 하나씩만 보일 수 있도록 처리. 저장될 때 기존 Update History에 있던 종류를 지운다.
                //디지털, 종이, 카탈로그 순으로 insert

                if( strType.ToLower().Equals( "digital" ) ) lst.Insert( 0, item );
                else if( strType.ToLower().Equals( "paper" ) ) lst.Insert( 1, item );
                else lst.Insert( 2, item );
            }

            File.WriteAllLines( Global.PATH_UPDATE_HISTORY, lst );
        }

        /// <summary>
        /// Adds a history line to lstString holding type, edition, version, today, date stamp or
        /// today, and schema version. Only one line is kept per metadata type prefix, and it is
        /// replaced only by a higher version. Returns a header plus one category, name and scale
        /// line per cell.
        /// </summary>
        private List<string> BuildeUpdateHistory( string strType, MapObject obj, ref List<string> lstString )
        {
            string strData = strType + "\t";
            strData += obj.Metadata.Edition + "\t";
            strData += obj.Metadata.Version.ToString() + "\t";
            strData += DateTime.Now.ToString( "yyyyMMdd" ) + "\t";
            strData += obj.Metadata.DateStamp.Equals( "" ) ? DateTime.Now.ToString( "yyyy-MM-dd" ) + "\t" : obj.Metadata.DateStamp + "\t";
            strData += obj.Metadata.SchemaVersion;

            if( lstString.Where( w => w.StartsWith( obj.Metadata.Type ) ).Count() == 0 )
            {
                lstString.Add( strData );
            }
            else
            {
                int insertVersion = 0;
                int preVersion = 0;;
                var list = lstString.Where( w => w.StartsWith( obj.Metadata.Type ) ).FirstOrDefault();
                // Field 2 holds the version; an unparsable field leaves 0, so any positive version
                // replaces it.
                int.TryParse( list.Split( new char[] { '\t' } )[ 2 ], out preVersion );
                int.TryParse( obj.Metadata.Version.ToString(), out insertVersion );

                if( insertVersion > preVersion )
                {
                    lstString.Remove( list );
                    lstString.Add( strData );
                }
            }

            List<string> lstCellInfo = new List<string>();

            lstCellInfo.Add( "\r\n//********** Version: " + obj.Metadata.Version + "\t DateStamp: " + obj.Metadata.DateStamp + " **********//\t" );

            foreach( var item in obj.Cells )
            {
                string strCellInfo = obj.Metadata.Category + "\t" + item.Name + "\t" + item.Scale;
                lstCellInfo.Add( strCellInfo );
            }

            return lstCellInfo;
        }
        
        /// <summary>
        /// Tests the type predicates in order, so the first matching group wins; UKHO digital and
        /// paper both give 101, and external types give an empty code. A code matching none is
        /// looked up in the database by item name.
        /// </summary>
        private string UpdateCode( CatalogCodes codes, string code, string itemName = "" )
        {
            if( codes.MapTypes.IsUKHODigital( code ) || codes.MapTypes.IsUKHOPaper( code ) )
            {
                //UPDATE PRIMARY VERSION ONLY (AVCS AND ARCS)
                return "101";
            }
            else if( codes.MapTypes.IsKorea( code ) )
            {
                return "102";
            }
            else if( codes.MapTypes.IsJapan( code ) )
            {
                return "103";
            }
            else if( codes.MapTypes.IsAustralia( code ) )
            {
                return "104";
            }
            else if( codes.MapTypes.IsUS( code ) )
            {
                return "105";
            }
            else if( codes.MapTypes.IsDomestic( code ) )
            {
                return "110";
            }
            else if( codes.MapTypes.IsForeign( code ) )
            {
                return "120";
            }
            else if( codes.MapTypes.IsUKHOMisc( code ) )
            {
                return "130";
            }
            else if( codes.MapTypes.IsKoreaMisc( code ) )
            {
                return "140";
            }
            else if( codes.MapTypes.IsJCGMisc( code ) )
            {
                return "150";
            }
            else if( codes.MapTypes.IsAusMisc( code ) )
            {
                return "160";
            }
            else if( codes.MapTypes.IsFAAMisc( code ) )
            {
                return "170";
            }
            else if( codes.MapTypes.IsExternal( code ) )
            {
                return string.Empty;
            }

            return DbHandlerClass.GetUpdateVersionCode( Global.CONN_DB, itemName );
        }

        private PackageZipSetting GetPackageZipSetting( string filePath )
        {
            PackageZipSetting setting = null;
            setting             = PackageZipSetting.New();
            setting.InputPath   = filePath;
            setting.OutputPath  = Global.PATH_UPDATE+"\\TARGET";
            return setting;
        }

        /// <summary>
        /// Reads the unpacked package from Update\TARGET, where GetPackageZipSetting extracts it,
        /// and writes output to Update\TEMP, where MoveAttatchFile later picks up .bin files.
        /// </summary>
        private PackageContext GetPackageContext()
        {
            PackageContext context = null;
            context             = PackageContext.New();
            context.InputPath   = Global.PATH_UPDATE + "\\TARGET";
            context.ProbingPath = Global.PATH_UPDATE +"\\TARGET";            
            context.OutputPath  = Global.PATH_UPDATE +"\\TEMP";
            
            return context;
        }

        /// <summary>
        /// Deletes only the files directly inside BinaryData, not its subfolders; any exception is
        /// caught and reported as false.
        /// </summary>
        private bool DeleteBinayData()
        {
            try
            {
                string appDataPath = Global.PATH_DATA+"\\AppData\\BinaryData";
                if( Directory.Exists( appDataPath ) )
                {
                    foreach( string binFile in Directory.GetFiles( appDataPath ) )
                        File.Delete( binFile );
                }
                
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

    }
}
