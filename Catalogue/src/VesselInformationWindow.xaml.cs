/*
 * Edits the registration details stored as a VesselConfig in the XML file at
 * Global.PATH_REGISTRATION. The constructor loads the file into the text boxes. Save writes the
 * boxes back and saves the whole object to the same path. Closing the window reactivates its
 * owner.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Catalogue.Repository;
using Catalogue.Manager;

namespace Catalogue {
    /// <summary>
    /// VesselInformationWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class VesselInformationWindow : Window {

        private VesselConfig __vlsConf;

        XmlHandlerClass __xmlMng = new XmlHandlerClass();

        public VesselInformationWindow() {
            try {
                this.InitializeComponent();

                BindingConfig();
                LoadVesselConfig();

            } catch (Exception ex) {
                MessageBox.Show(ex.Message.ToString());
            }
        }

        #region [EventHandler]
        /// <summary>
        /// Returns focus to the owning window; Owner must be a MainWindow when this window closes.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e) {
            ((MainWindow)this.Owner).Activate();
        }

        /// <summary>
        /// Saving leaves the window open.
        /// </summary>
        private void Btn_Save_Click(object sender, RoutedEventArgs e) {
            SaveVesselConfig();
        }
        private void Btn_Close_Click(object sender, RoutedEventArgs e) {
            Close();
        }
        #endregion

        private void BindingConfig() {
        }

        private void LoadVesselConfig() {
            // A null result leaves the fields empty, and SaveVesselConfig then has nothing to save.
            __vlsConf = (VesselConfig)__xmlMng.LoadConfig(Global.PATH_REGISTRATION, typeof(VesselConfig));

            if (__vlsConf != null) {
                // Calling ToString on a null field throws, and the constructor's catch shows the
                // message while the remaining boxes stay empty.
                TextBox_CustName.Text = __vlsConf.Registration.CUSTNAME.ToString();
                TextBox_VesselName.Text = __vlsConf.Registration.SHIPNAME.ToString();
                TextBox_Email.Text = __vlsConf.Registration.EMAIL.ToString();
                TextBox_DisplayName.Text = __vlsConf.Registration.VslType;
                TextBox_IMO_Number.Text = __vlsConf.Registration.IMO.ToString();
                TextBox_VoyageNo.Text = __vlsConf.Registration.CallSign;
                TextBox_ArrivalPortName.Text = __vlsConf.Registration.GrossTonnage;
                TextBox_DeparturePortName.Text = __vlsConf.Registration.Flag;
            }
        }

        private void SaveVesselConfig() {
            if (__vlsConf == null) {
                return;
            }
            // Each box is written back to the same field it was filled from in LoadVesselConfig,
            // so the two methods must keep the same pairing.
            __vlsConf.Registration.CUSTNAME = TextBox_CustName.Text;
            __vlsConf.Registration.SHIPNAME = TextBox_VesselName.Text;
            __vlsConf.Registration.EMAIL = TextBox_Email.Text;
            // The display name has no box of its own and is set from the email on every save.
            __vlsConf.Registration.EMIL_DISPLAY_NAME = __vlsConf.Registration.EMAIL;
            __vlsConf.Registration.VslType = TextBox_DisplayName.Text;
            __vlsConf.Registration.IMO = TextBox_IMO_Number.Text;
            __vlsConf.Registration.CallSign = TextBox_VoyageNo.Text;
            __vlsConf.Registration.GrossTonnage = TextBox_ArrivalPortName.Text;
            __vlsConf.Registration.Flag = TextBox_DeparturePortName.Text;

            // The Vessel section repeats the IMO number and ship name, which are made equal to the
            // Registration values on each save.
            __vlsConf.Vessel.IMO = TextBox_IMO_Number.Text;
            __vlsConf.Vessel.SHIPNAME = __vlsConf.Registration.SHIPNAME;

            __xmlMng.Save(__vlsConf, Global.PATH_REGISTRATION);
        }
    }
}
