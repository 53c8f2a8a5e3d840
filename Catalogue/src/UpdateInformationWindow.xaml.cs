/*
 * Shows a list of chart version entries read from the database at Global.CONN_DB and opens a text
 * file for an entry on request. The constructor fills an observable collection with one UpdateInfo
 * per VersionInfo and binds it to the list view. A double-click copies the entry's text file from
 * Global.PATH_UPDATE_CELLINFO into the TEMP folder under Global.PATH_UPDATE and opens the copy.
 * Closing the window deletes the .txt files left in that folder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.IO;
using System.Data;
using System.Data.SQLite;

using Feather.Core;
using Feather.Core.Log.Impl;
using Feather.Core.Net;

using Catalog.Map.Model;

using Catalog.Package;
using Catalog.Client;

using Catalog.Manager;

using Catalogue.Repository;

namespace Catalogue {
    /// <summary>
    /// UpdateInformationWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UpdateInformationWindow : Window {

        public ObservableCollection<UpdateInfo> UpdateItemCollection {
            get {
                return __updateInfo;
            }
        }
        ObservableCollection<UpdateInfo> __updateInfo = new ObservableCollection<UpdateInfo>();

        public UpdateInformationWindow() {
            try {
                this.InitializeComponent();

                // LoadHistory swaps in a new collection, so ItemsSource must be assigned after it;
                // the reverse order would bind the empty initial collection.
                LoadHistory();
                ListView_UpdateItem.ItemsSource = __updateInfo;

            } catch (Exception ex) {
                // A failure while building the window or reading the database is shown as a
                // message and the constructor still completes, leaving the list unbound if loading
                // failed.
                MessageBox.Show(ex.Message.ToString());
            }
        }

        #region [Event]
        private void ListView_UpdateItem_MouseDoubleClick(object sender, MouseButtonEventArgs e) {

            UpdateInfo item = ListView_UpdateItem.SelectedItem as UpdateInfo;
            if (item == null) return;

            // The file name joins Category and State with nothing between them: Category "AB" and
            // State "New" give "ABNew.txt".
            string _filename = item.Category + item.State + ".txt";
            string _sourceText = Global.PATH_UPDATE_CELLINFO + "\\" + _filename;
            string _tempTextPath = Global.PATH_UPDATE + "\\TEMP\\" + _filename;
            
            // When the source file does not exist, the double-click does nothing and shows no
            // message.
            if (File.Exists(_sourceText)){
                try{
                    // Overwrite is on, so a copy left by an earlier double-click is replaced
                    // instead of raising an error.
                    File.Copy(_sourceText, _tempTextPath, true);
                    // Starting a process with the .txt path as its file name opens it in the
                    // program the system associates with that extension.
                    var process = new Process {
                        EnableRaisingEvents = false,
                        StartInfo = { FileName = _tempTextPath }
                    };
                    process.Start();
                }
                catch (Exception ex){
                    MessageBox.Show(ex.Message.ToString(), "Error");
                }
            }
        }

        private void Btn_Close_Click(object sender, RoutedEventArgs e) {
            Close();
        }

        private void Window_Closed(object sender, EventArgs e) {
            try{
                // The whole loop sits in one try, so the first file that cannot be deleted, or a
                // missing TEMP folder, silently ends the cleanup.
                string[] _files = Directory.GetFiles(Global.PATH_UPDATE + "\\TEMP\\");
                foreach (string file in _files){
                    if (file.EndsWith(".txt")){
                        File.Delete(file);
                    }
                }
            } catch { }
        }
        #endregion

        #region [Method]
        private void CheckHistory() {
             if (!File.Exists(Global.PATH_UPDATE_HISTORY)) {
                 try{
                     List<VersionInfo> _versionInfo = VersionManager.ShipVersion(); // VersionXml에서 해상도별 ChartVersion추출
                     List<string> _historyUpData = new List<string>();
                 
                     foreach (VersionInfo vInfo in _versionInfo) {
                         string _data = string.Format("{0}\t-\t{1}\t-\t-\t-", vInfo.Name, vInfo.Version);
                         _historyUpData.Add(_data);
                     }
                     
                     File.WriteAllLines(Global.PATH_UPDATE_HISTORY, _historyUpData);
                 }
                 catch {}
             }
        }

        private bool LoadHistory() {

            // Each VersionInfo becomes one UpdateInfo, in the order the database call returns
            // them.
            List<VersionInfo> _versionInfo = DbHandlerClass.GetChartVersionInfos(Global.CONN_DB); // UpdateInfo Parsing
            List<UpdateInfo> _uInfo = new List<UpdateInfo>();

            foreach (VersionInfo vInfo in _versionInfo){
                _uInfo.Add(new UpdateInfo(vInfo));
            }

            // Replaces the field rather than filling the existing collection, so anything bound to
            // the old instance does not see these items.
            __updateInfo = new ObservableCollection<UpdateInfo>(_uInfo);

            return true;
        }

        private bool BindingConfig() {

            const string _probingFilePath = @"\TARGET\manifest.xml";

            if (File.Exists(Global.PATH_UPDATE + _probingFilePath) == false)
                return false;

            using (IDbConnection dbConnection = new SQLiteConnection(Global.CONN_DB)) {
                using (PackageManager _packMng = PackageManager.New(GetPackageContext(), dbConnection, __logger)) {
                    
                    INetworkTransferSource source = TransferSource.ReadOnly(Global.PATH_UPDATE + @"\TARGET\manifest.xml");
                
                    DataPackage package = _packMng.Import(source);
                    MapObject[] maps = _packMng.GetMaps(package).ToArray();

                    // UpdateInfo Parsing
                    List<UpdateInfo> _uInfo = new List<UpdateInfo>();

                    foreach (MapObject mo in maps){
                        UpdateInfo _updateInfo = new UpdateInfo(mo);
                        _uInfo.Add(_updateInfo);
                    }

                    __updateInfo = new ObservableCollection<UpdateInfo>(_uInfo);

                    _packMng.GetNoticeBundle(package);
                }
            }

            return true;
        }

        private PackageContext GetPackageContext() {
            PackageContext context = PackageContext.New();

            context.InputPath = Global.PATH_UPDATE + @"\TARGET";
            context.ProbingPath = Global.PATH_UPDATE + @"\TARGET";
            context.OutputPath = Global.PATH_UPDATE + @"\TEMP";
            
            return context;
        }
        #endregion

        static readonly ILogger __logger = new TraceLogger("Program_PackageManager.Logger");
    }
}
