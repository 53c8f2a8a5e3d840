/*
 * Runs the update wizard from a WPF window. Button handlers read settings or registration XML from
 * paths in Global, pass the data to an update or order manager, and report the outcome in message
 * boxes. Both update paths end in ShowResult, which refreshes the last-update label.
 */
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using Microsoft.Win32;
using UpdateWizard.Manager;
using UpdateWizard.Repository;

namespace UpdateWizard
{
    /// <summary>
    /// The wizard's main window: update from a package file or from the update address
    /// (UPDATE_URL in catalog_config.xml), request an update by e-mail, update history, DB version
    /// down, and the last-update check.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // Global's path templates must be filled before any handler reads PATH_SETTING or
            // PATH_REGISTRATION, so this call comes first.
            Global.SetGlobalPath();
            InitializeComponent();
            CheckLastUpdate();
        }

        public void ChangeProgress(int value)
        {
            ProgressBar_Update.Value = value;
        }

        public void CheckLastUpdate()
        {
            // Picks the greatest non-empty date stamp by string order, so it is the newest only
            // when all stamps share one sortable format; with none, the label shows "-".
            var last = VersionManager.ShipVersion().Select(v => v.DateStamp)
                .Where(d => !string.IsNullOrEmpty(d)).OrderByDescending(d => d).FirstOrDefault();
            TextBlock_LastUpdate.Text = "Last update: " + (last ?? "-");
        }

        public void UpdateFromEmail()
        {
            var dialog = new SaveFileDialog { Filter = "XML (*.xml)|*.xml", FileName = "UpdateRequest.xml" };
            // A cancelled dialog returns false or null, and then nothing is written.
            if (dialog.ShowDialog(this) != true) return;

            VesselConfig config;
            using (var stream = File.OpenRead(Global.PATH_REGISTRATION))
            {
                // The request is built from the ship's registration XML at PATH_REGISTRATION.
                config = (VesselConfig)new XmlSerializer(typeof(VesselConfig)).Deserialize(stream);
            }
            new VslOrderManager().SaveUpdateRequest(config, dialog.FileName);
            MessageBox.Show("The update request has been saved. Please send it by e-mail.", Title);
        }

        private void Btn_UpdateFromFile_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = "Update package (*.zip)|*.zip" };
            if (dialog.ShowDialog(this) != true) return;

            string message = string.Empty;
            // Resets the bar so this package's progress starts from zero.
            ChangeProgress(0);
            // The package's folder and file name are passed separately; message, passed by ref, is
            // what ShowResult displays when the call returns false.
            ShowResult(new UpdatePackageManager().UpdatePackageFromDisk(Path.GetDirectoryName(dialog.FileName), Path.GetFileName(dialog.FileName), ref message, this), message);
        }

        private void Btn_OnlineUpdate_Click(object sender, RoutedEventArgs e)
        {
            SettingInfo settings;
            using (var stream = File.OpenRead(Global.PATH_SETTING))
            {
                settings = (SettingInfo)new XmlSerializer(typeof(SettingInfo)).Deserialize(stream);
            }
            string message = string.Empty;
            // The update address comes from updateURL in the settings XML; this path does not
            // reset the progress bar.
            ShowResult(new UpdatePackageManager().UpdatePackageFromUrl(settings.updateURL, ref message), message);
        }

        private void ShowResult(bool updated, string message)
        {
            if (updated)
            {
                MessageBox.Show("The update has completed successfully.", Title);
            }
            else
            {
                MessageBox.Show(message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Runs after either outcome, so a successful update shows its new stamp at once.
            CheckLastUpdate();
        }

        private void Btn_RequestByEmail_Click(object sender, RoutedEventArgs e)
        {
            UpdateFromEmail();
        }

        private void Btn_History_Click(object sender, RoutedEventArgs e)
        {
            new UpdateInformationWindow { Owner = this }.ShowDialog();
        }

        private void Btn_VersionDown_Click(object sender, RoutedEventArgs e)
        {
            new DBVersionDownWindow(this) { Owner = this }.ShowDialog();
        }
    }
}
