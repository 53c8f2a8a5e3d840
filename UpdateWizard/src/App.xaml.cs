/*
 * Lets only one copy of the program run by checking a named mutex at startup; a second copy shuts
 * itself down and brings the running copy's window to the front.
 */
using System;
using System.Windows;
using System.Threading;
using UpdateWizard.Utility;
using UpdateWizard.Repository;

namespace UpdateWizard
{
    public partial class App : Application
    {

        /// <summary>
        /// Kept in a field so the mutex created at startup stays referenced while the app runs.
        /// </summary>
        Mutex __mutex = null;

        /// <summary>
        /// App 생성자
        /// </summary>
        public App()
        {
            InitializeComponent();
        }

        /// <summary>
        /// App 시작 이벤트
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStartup(StartupEventArgs e)
        {
            string mutexName = "UpdateWizard";
            bool createNew = false;

            try
            {
                // createNew is true only for the process that created the named mutex, which also
                // takes initial ownership of it.
                __mutex = new Mutex(true, mutexName, out createNew);

                if (createNew)
                {
                    base.OnStartup(e);
                }
                else
                {
                    Application.Current.Shutdown();
                    // The mutex name doubles as the process name that is searched for.
                    ProcessHandler.ShowExistingWindow(mutexName, 1);
                }
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message + "\n\n" + exp.StackTrace.ToString() + "\n\nApplication Existing...", "Exception thrown");
                Application.Current.Shutdown();
            }
        }
    }
}
