/*
 * Runs the launcher window. The constructor shows the assembly version and resolves the install
 * folder and its Application subfolder. When the window loads, it checks the registration config
 * and starts Registration.exe if the required values are missing. Each button minimises the window
 * and starts one program from the Application folder, chosen by the button's name. The quit button
 * ends the process.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text;
using System.Reflection;
using eManager;

namespace DashBoard
{
	public partial class MainWindow : Window
	{
        private static string STR_ROOT_PATH = null;
        /// <summary>
        /// This begins as a format template. SetEnvironmentPath replaces it with the finished path,
        /// so later reads get a path, not the template.
        /// </summary>
        private static string STR_APP_PATH = "{0}Application";

		public MainWindow()
		{
			this.InitializeComponent();
			this.TextBlock_Version.Text = "( Ver " + Assembly.GetExecutingAssembly().GetName().Version.ToString() + " )";
            // This must run before Window_Loaded and Button_Click, which read both static paths.
            SetEnvironmentPath();
		}

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 등록 정보 없는 경우 등록화면 띄움
            if (!UserRegistrationCheck.Check(STR_ROOT_PATH + "\\Configuration\\Registration_config.xml"))
            {
                ProcessHandler.ProcessStart(STR_APP_PATH, "Registration.exe");
            }
        }
        
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Dispatch goes by the x:Name of the clicked button. A name that matches none of the
            // branches only minimises the window.
            string buttonName = (sender as Button).Name;

            WindowState = WindowState.Minimized;

            if (buttonName.Equals("Button_Catalog")) 
	        {
                ProcessHandler.ProcessStart(STR_APP_PATH, "Catalog.exe");
	        }

            if (buttonName.Equals("Button_Aos")) 
	        {
                ProcessHandler.ProcessStart(STR_APP_PATH, "AOS Vessel.exe");
	        }

            if (buttonName.Equals("Button_PaperProduct")) 
	        {
                ProcessHandler.ProcessStart(STR_APP_PATH, "PaperProductManagement.exe");
	        }

            if (buttonName.Equals("Button_Notice"))
            {
                ProcessHandler.ProcessStart(STR_APP_PATH, "Notice.exe");
	        }

            if (buttonName.Equals("Button_Update"))
            {
                ProcessHandler.ProcessStart(STR_APP_PATH, "UpdateWizard.exe");
	        }

            if (buttonName.Equals("Button_Registration"))
            {
                ProcessHandler.ProcessStart(STR_APP_PATH, "Registration.exe");
            }
	            	            
            if (buttonName.Equals("Button_Quit"))
	        {
                // Exits the whole process with code 0 at once, without going through the normal
                // window close.
                System.Environment.Exit(0);
                System.Diagnostics.Process.GetCurrentProcess().Kill(); //강제종료
                Close();
	        }
        }
        
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left mouse button to be down, which this handler guarantees.
            // Dragging the grid then moves the window.
            DragMove();
        }

        private void SetEnvironmentPath()
        { 
            STR_ROOT_PATH = System.AppDomain.CurrentDomain.BaseDirectory;

            StringBuilder stringBuilder = new StringBuilder();
            // BaseDirectory normally ends with a separator, so "C:\App\" gives
            // "C:\App\Application" with no extra backslash.
            STR_APP_PATH = stringBuilder.AppendFormat(STR_APP_PATH, STR_ROOT_PATH).ToString();
        }
    }
}
