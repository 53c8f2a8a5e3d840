/*
 * Lets the user roll the stored data versions back to a chosen year and week. The year list is
 * filled when the window opens, and each year selection refills the week list, so the last year
 * and its last week end up selected by default. The down button writes the combined year-week
 * value into the version table and clears the related timestamps. It then hands control back to
 * the main window for an optional update request by email and a final CheckLastUpdate call.
 */
using System;
using System.Data.SQLite;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using PaperProductManagement.Repository;
using UpdateWizard.Repository;
using UpdateWizard.Utility;

namespace UpdateWizard
{
    /// <summary>
    /// DBVersionDownWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DBVersionDownWindow : Window
    {
        private MainWindow __mainWindow;
        /// <summary>
        /// First year offered in the year list.
        /// </summary>
        private readonly int __startYear = 2019;

        public DBVersionDownWindow(MainWindow mainWindow)
        {
            __mainWindow = mainWindow;

            InitializeComponent();
            SetController();
        }

        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void SetController()
        {
            // 연도 셋팅
            int thisYear = Utility.Utility.GetMaxWeeks(DateTime.Now) == 1 ||
                           Utility.Utility.IsNotJanNextYearWeek(DateTime.Now)
                ? DateTime.Now.Year - 1
                : DateTime.Now.Year;

            // The last year listed is the previous year whenever GetMaxWeeks for today returns 1
            // or IsNotJanNextYearWeek is true; otherwise it is the current year.
            for (int year = __startYear; year <= thisYear; year++)
            {
                comboYear.Items.Add(year.ToString());
            }

            // Selecting the last year raises ComboYear_SelectionChanged, which fills the week
            // list.
            comboYear.SelectedIndex = comboYear.Items.Count - 1;
        }

        private void ComboYear_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(comboYear.SelectedItem.ToString()))
                {
                    string selectedYear = comboYear.SelectedItem.ToString();
                    DateTime parsedDate =
                        new DateTime();

                    // The current year is measured from today; any other year is measured from its
                    // December 31, parsed from selectedYear + "1231".
                    if (DateTime.Now.Year.ToString() == selectedYear)
                        parsedDate = DateTime.Now;
                    else
                        DateTime.TryParseExact(selectedYear + "1231", "yyyyMMdd", CultureInfo.InvariantCulture,
                            DateTimeStyles.None, out parsedDate);

                    // Every year except the last one in the list gets GetMaxWeeks of the chosen
                    // date. The last year gets one week less, unless GetMaxWeeks for today is 1.
                    // For example, with 2019 to 2024 listed, choosing 2024 (index 5 of 6 items)
                    // takes the last-year branch.
                    int weekCount = comboYear.SelectedIndex + 1 <= comboYear.Items.Count - 1
                        ? Utility.Utility.GetMaxWeeks(parsedDate)
                        : Utility.Utility.GetMaxWeeks(DateTime.Now) == 1
                            ? Utility.Utility.GetMaxWeeks(parsedDate)
                            : Utility.Utility.GetMaxWeeks(parsedDate) - 1;

                    comboWeekNum.Items.Clear();
                    for (int week = 1; week <= weekCount; week++)
                    {
                        // Weeks are zero-padded to two digits, so week 7 shows as "07".
                        comboWeekNum.Items.Add(week.ToString().PadLeft(2, '0'));
                    }

                    comboWeekNum.SelectedIndex = comboWeekNum.Items.Count - 1;
                }
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message.ToString());
            }
        }

        private void Btn_Down_Click(object sender, RoutedEventArgs e)
        {
            if (comboYear.SelectedIndex < 0 || comboWeekNum.SelectedIndex < 0)
            {
                MessageBox.Show("Please select the year and week.", "- DB Version Down -");
            }
            else
            {
                // Joins the year and the padded week; for example, "2023" and "07" give "202307".
                string backVersion = comboYear.SelectedItem.ToString() + comboWeekNum.SelectedItem.ToString();

                DbHandler db = new DbHandler(Global.CONN_DB);
                if (db.Open())
                {
                    // 각 버전 update!

                    string version_query = "Update TB_INFO_VERSION SET VERSION = '" + backVersion + "' Where CODE < 200 ";

                    // Sets the version of every row with CODE below 200. Only when this succeeds
                    // are the matching C201 timestamps cleared, the same timestamps that
                    // DbHandlerClass.SaveChartTimeStamp writes.
                    if (db.ExecuteNonQuery(version_query))
                    {
                        string timestamp_query = "Update TB_CFG_CODE SET TIMESTAMP = '' WHERE CAT_CD = 'C201' AND  CODE < 200 ";
                        db.ExecuteNonQuery(timestamp_query);

                        string msg = "Version downgrade has completed successfully.\r\n";
                        msg += "If you can access the internet, please proceed update by using the \"Online Update\" function.\r\n";
                        msg += "If you cannot access the internet, please request an update file using the \"Request Update by Email\" function.\r\n";
                        msg += "\r\nDo you want to run the \"Request Update by Email\" function?";

                        if (MessageBoxResult.OK == MessageBox.Show(msg, "- DB Version Down -", MessageBoxButton.OKCancel, MessageBoxImage.Information))
                        {
                            __mainWindow.UpdateFromEmail();
                        }

                        // Runs whether or not the email request was chosen, and always before this
                        // window closes.
                        __mainWindow.CheckLastUpdate();

                        Close();
                    }
                    else
                    {
                        MessageBox.Show("Version down failed!", "- DB Version Down -", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
        }
    }
}
