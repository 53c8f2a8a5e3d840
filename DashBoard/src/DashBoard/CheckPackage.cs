/*
 * Imports a package zip and reads the notices of the resulting data package, all within the
 * constructor. A SQLite connection to a fixed client database and a package context of fixed
 * folders feed PackageManager.New. The manager first imports the named zip, extracting it into the
 * TARGET folder. It then imports manifest.xml from that same folder as a read-only transfer source
 * and walks the notice bundle of the returned package. The zip import must come first, because the
 * manifest is read from the folder that import writes to.
 */
using Feather.Core;
using Feather.Core.Log.Impl;
using Feather.Core.Net;
using Catalog.Package;
using Catalog.Package.Zip;
using Catalog.Notice;
using Catalog.Client;
using System.Data.SQLite;
using System.Data;
using System.IO;

namespace DashBoard
{
    class CheckPackage
    {
        private string __filePath;
        private string __fileName;

        public CheckPackage( string filePath, string fileName )
        {
        
            IDbConnection conn = new SQLiteConnection( STR_CONN );
            PackageManager packageManager = PackageManager.New( GetPackageContext(), conn, __logger );

            __filePath = filePath;
            __fileName = fileName;

            // The import is given the file name, plus a zip setting whose input is filePath and
            // whose output is the TARGET folder that STR_ROOT also names.
            packageManager.Import( __fileName, GetPackageZipSetting( __filePath ) );
            INetworkTransferSource networkTransferSource = TransferSource.ReadOnly( Path.Combine( STR_ROOT, "manifest.xml" ) );
            DataPackage dataPackage = packageManager.Import( networkTransferSource );

            NoticeBundle noticeBundle = packageManager.GetNoticeBundle( dataPackage );
            foreach (Notice notice in noticeBundle.Notices)
            {
                var subject = notice.Content.Subject;
            }
        }

        private PackageZipSetting GetPackageZipSetting(string filePath)
        {
            PackageZipSetting packageZipSetting = PackageZipSetting.New();
            packageZipSetting.InputPath  = filePath;
            packageZipSetting.OutputPath = @"C:\TestCatalogProgram\DATA\TARGET";
            return packageZipSetting;
        }

        private PackageContext GetPackageContext()
        {
            PackageContext context = PackageContext.New();
            // The context reads and probes in the folder that the zip is extracted to, and it
            // writes into a separate TEMP folder.
            context.InputPath     = @"C:\TestCatalogProgram\DATA\TARGET";
            context.ProbingPath   = @"C:\TestCatalogProgram\DATA\TARGET";
            context.OutputPath    = @"C:\TestCatalogProgram\DATA\TEMP"; 
            return context;
        }

        /// <summary>
        /// These static fields are initialised before the first instance is built, so the
        /// constructor can use them even though they are declared below it.
        /// </summary>
        private static readonly string STR_CONN   = @"DataSource=C:\TestCatalogProgram\client_storage.db";
        private static readonly string STR_ROOT   = @"C:\TestCatalogProgram\DATA\TARGET";
        private static readonly ILogger __logger = new TraceLogger( "Program_PackageManager.Logger" );



    }
}
