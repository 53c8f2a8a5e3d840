/*
 * Shows a list of the stored data versions and their timestamps, loaded once when the window opens
 * from DbHandlerClass.GetChartVersionInfos and wrapped as UpdateInfo items. Closing the window
 * deletes the .txt files in the update TEMP folder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Net.NetworkInformation;
using UpdateWizard.Repository;
using Catalog.Code;
using UpdateWizard.Manager;

namespace UpdateWizard
{
    /// <summary>
    /// UpdateInformationWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UpdateInformationWindow : Window
    {
        private ObservableCollection<UpdateInfo> __updateInfo = new ObservableCollection<UpdateInfo>();
        public ObservableCollection<UpdateInfo> UpdateItemCollection
        {
            get { return __updateInfo; }
        }

        public UpdateInformationWindow()
        {
            try
            {
                InitializeComponent();

                // LoadHistory replaces __updateInfo, so it must run before the list is bound;
                // binding first would leave the list showing the original empty collection.
                LoadHistory();

                ListView_UpdateItem.ItemsSource = __updateInfo;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
            }
        }

        private void ListView_UpdateItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Any error here, such as a missing TEMP folder, is swallowed so that closing the
                // window does not fail.
                string[] folderList = Directory.GetFiles(Repository.Global.PATH_UPDATE + @"\TEMP\");
                foreach (string file in folderList)
                {

                    if (file.EndsWith(".txt"))
                        File.Delete(file);
                }
            }
            catch (Exception) { }
        }

        private bool LoadHistory()
        {
            List<VersionInfo> versionInfos = DbHandlerClass.GetChartVersionInfos(Repository.Global.CONN_DB);
            List<UpdateInfo> updates = new List<UpdateInfo>();

            foreach (VersionInfo vi in versionInfos)
            {
                updates.Add(new UpdateInfo(vi));
            }
            // From here on, UpdateItemCollection returns this new collection, not the one created
            // with the field.
            __updateInfo = new ObservableCollection<UpdateInfo>(updates);

            return true;
        }

    }
}
