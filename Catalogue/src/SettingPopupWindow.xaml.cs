/*
 * Edits the settings object held by the owning MainWindow's __settingInfo, reading and writing it
 * directly rather than through a copy. Each checkbox click flips one flag and saves the whole
 * object to Global.PATH_SETTING. It then pushes the change into the main window, either by showing
 * or hiding labels or by recomputing the route with the cross-track buffer and redrawing the edit
 * and track overlays. The buffer box is limited by a key filter and validated while the window
 * closes, and the accepted value is saved with the URL once it has closed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Catalogue.Repository;
using Catalogue.Manager;

namespace Catalogue {
    /// <summary>
    /// 	SettingPopupWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SettingPopupWindow : Window {
        /// <summary>
        /// Set from Owner in Window_Loaded, so the window must be shown with a MainWindow as its
        /// Owner before any handler runs.
        /// </summary>
        private MainWindow __mainWindow;
        private XmlHandlerClass __xmlHandler = new XmlHandlerClass();

        public SettingPopupWindow() {
            InitializeComponent();
        }

        #region [EventHandler]
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            __mainWindow = this.Owner as MainWindow;

            CheckBox_DisplayLabel.IsChecked = __mainWindow.__settingInfo.displayLabel;
            CheckBox_RouteLabel.IsChecked = __mainWindow.__settingInfo.displayRouteLabel;
            CheckBox_AddDirectlyBasket.IsChecked = __mainWindow.__settingInfo.addDirectlyBasket;

            this.TextBox_URL.Text = __mainWindow.__settingInfo.updateURL;
            CheckBox_XTD.IsChecked = __mainWindow.__settingInfo.UseXTD;
            TextBox_XTDBuffer.IsEnabled = ((bool)CheckBox_XTD.IsChecked);
            TextBox_XTDBuffer.Text = __mainWindow.__settingInfo.BufferXTD.ToString();
        }
        #endregion

        #region [Evnet]
        private void CheckBox_XTD_Click(object sender, RoutedEventArgs e) {
            // Flips the stored flag instead of reading IsChecked; this stays in step with the
            // checkbox because Window_Loaded copied the flag into it.
            __mainWindow.__settingInfo.UseXTD = !__mainWindow.__settingInfo.UseXTD;
            // An empty box becomes "0.0" so the parse below has a number; a lone "." or other
            // unparsable text leaves the stored buffer as it was.
            TextBox_XTDBuffer.Text = string.IsNullOrWhiteSpace(TextBox_XTDBuffer.Text.Trim()) ? "0.0" : TextBox_XTDBuffer.Text;
            double buffer;
            if (double.TryParse(TextBox_XTDBuffer.Text, out buffer)) __mainWindow.__settingInfo.BufferXTD = buffer;
            TextBox_XTDBuffer.IsEnabled = __mainWindow.__settingInfo.UseXTD;

            __xmlHandler.Save(__mainWindow.__settingInfo, Global.PATH_SETTING);

            // The route is recomputed only when one is loaded; RoutePathChange(false) rebuilds it
            // with the new XTD state before the two overlays are redrawn.
            if (__mainWindow.__routeManager.RouteOriginalFeature != null) { // route가 설정되어 있을 경우
                __mainWindow.__routeManager.RoutePathChange(false); // XTD 반영

                // map refresh
                __mainWindow.baseMap.Refresh(new ThinkGeo.MapSuite.WpfDesktopEdition.Overlay[] { __mainWindow.baseMap.EditOverlay, __mainWindow.baseMap.TrackOverlay });
            }

        }
        
        private void CheckBox_DisplayLabel_Click(object sender, RoutedEventArgs e) {
            __mainWindow.__settingInfo.displayLabel = !__mainWindow.__settingInfo.displayLabel;
            __xmlHandler.Save(__mainWindow.__settingInfo, Global.PATH_SETTING);

            // One flag drives both the port labels and the product code labels.
            __mainWindow.ShowHidePort(__mainWindow.__settingInfo.displayLabel);
            __mainWindow.ShowHideProductCode(__mainWindow.__settingInfo.displayLabel);
        }
  
        private void CheckBox_RouteLabel_Click(object sender, RoutedEventArgs e) {
            __mainWindow.__settingInfo.displayRouteLabel = !__mainWindow.__settingInfo.displayRouteLabel;
            __xmlHandler.Save(__mainWindow.__settingInfo, Global.PATH_SETTING);

            __mainWindow.ShowHideRouteNo(__mainWindow.__settingInfo.displayRouteLabel);
        }

        private void CheckBox_AddDirectlyBasket_Click(object sender, RoutedEventArgs e) {
            __mainWindow.__settingInfo.addDirectlyBasket = !__mainWindow.__settingInfo.addDirectlyBasket;
            __xmlHandler.Save(__mainWindow.__settingInfo, Global.PATH_SETTING);
        }

        private void SettingWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            // Validation runs only while XTD is on; with it off, the box text is ignored on close.
            if (TextBox_XTDBuffer.IsEnabled) {
                if (string.IsNullOrEmpty(TextBox_XTDBuffer.Text.ToString())) {
                    MessageBox.Show("Please Input the Buffer Width.");
                    e.Cancel = true;
                    return;
                }

                // A failed parse leaves 0, so text such as "." is caught by the positive-value
                // check below rather than getting its own message.
                double _minBufferUnit;
                double.TryParse(TextBox_XTDBuffer.Text, out _minBufferUnit);
                if (_minBufferUnit <= 0.0d) {
                    MessageBox.Show("Please input the positive buffer value.");
                    e.Cancel = true;
                    return;
                }
                // The accepted range is above 0 and at most 4: "0.5" and "4.0" pass, while "0.0"
                // and "4.1" cancel the close. The value is stored here and written to disk by
                // SettingWindow_Closed.
                if (_minBufferUnit > 4.0d) {
                    MessageBox.Show("Please input the Buffer Width is up to 4nm or less.");
                    e.Cancel = true;
                    return;
                }
                __mainWindow.__settingInfo.BufferXTD = _minBufferUnit;
            }
        }

        private void SettingWindow_Closed(object sender, EventArgs e) {
            // url 설정.
            __mainWindow.__settingInfo.updateURL = TextBox_URL.Text;
            // This one save covers both the URL and any buffer value accepted by
            // SettingWindow_Closing.
            __xmlHandler.Save(__mainWindow.__settingInfo, Global.PATH_SETTING);
            
            // RouteXTD값이 갱신되면 호출
            if (__mainWindow.__routeManager.RouteOriginalFeature != null) { // route가 설정되어 있을 경우
                // Repeated here because the buffer may have changed in the text box without any
                // checkbox click.
                __mainWindow.__routeManager.RoutePathChange(false); // XTD 반영

                // map refresh
                __mainWindow.baseMap.Refresh(new ThinkGeo.MapSuite.WpfDesktopEdition.Overlay[] { __mainWindow.baseMap.EditOverlay, __mainWindow.baseMap.TrackOverlay });
            }
        }

        #endregion

        /// <summary>
        /// Steers typed input toward at most one digit before an optional dot and one after it,
        /// such as "3.5", and drops a key by marking it handled. A digit typed over a selection is
        /// let through unchecked, and keys other than digits and a dot are dropped.
        /// </summary>
        private void TextBox_XTDBuffer_KeyDown(object sender, KeyEventArgs e) {
            // 숫자 0 ~ 9 (Normal / Numpad)
            int selIdx = TextBox_XTDBuffer.SelectionStart;
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)) { // OnlyNumber값 0~9 까지임.
                string[] splitText = TextBox_XTDBuffer.Text.Split(new char[] { '.' });

                if (TextBox_XTDBuffer.SelectionLength > 0) { // 드래그 중이면 숫자입력으로 처리함.
                    e.Handled = false;
                    return;
                }
                
                // Without a dot, a digit is only accepted at the start: "3" with the caret at 1
                // refuses a second digit.
                if (splitText.Length == 1 && selIdx > 0) {
                    e.Handled = true;
                    return;
                }

                // Once an integer digit exists, the caret cannot add before index 2: caret 0 in
                // "3." is refused, while caret 0 in "" or ".5" is accepted.
                if (selIdx < 2 && splitText[0].Length >= 1) {
                    e.Handled = true;
                    return;
                }

                // With a dot, caret 2 in "3." accepts a digit and gives "3.5"; past index 2
                // nothing more is accepted.
                if (splitText.Length == 2 && selIdx > 2) {
                    e.Handled = true;
                    return;
                }
                
                // Once a decimal digit exists, the caret may not be past index 1, so "3.5" with
                // the caret at 2 refuses the key.
                if (splitText.Length == 2 && splitText[1].Length > 0 && selIdx > 1) {
                    e.Handled = true;
                    return;
                }

                e.Handled = false;
            } 
            // 소숫점(.)
            else if (e.Key == Key.OemPeriod || e.Key == Key.Decimal) {
                // Counts the dots by removing them and comparing lengths; a second dot is refused.
                if (TextBox_XTDBuffer.Text.Length - TextBox_XTDBuffer.Text.Replace(".", "").Length >= 1) {
                    e.Handled = true;
                    return;
                } else {
                    e.Handled = false;
                }
            } else {
                e.Handled = true;
            }
        }


    }
}
