using System;
using System.Windows;

using System.Threading;
using Catalogue.Manager;

namespace Catalogue {
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application {

        Mutex _mutex;
        protected override void OnStartup(StartupEventArgs e) {
            string applicationName = "Catalogue";
            bool createdNew;

            try {
                // A named mutex held by a running instance makes createdNew false, which shuts
                // this process down and shows the existing window; _mutex is kept in a field so it
                // is not collected while the app runs.
                _mutex = new Mutex(true, applicationName, out createdNew);

                if (createdNew) {
                    // Only the first instance creates the main window. No XAML names it: the
                    // window builds itself in code and shows itself once its data has loaded.
                    base.OnStartup(e);
                    MainWindow = new MainWindow();
                } else {
                    Current.Shutdown();
                    ProcessHandler.ShowExistingWindow(applicationName, 3);
                }
            } catch (Exception ex) {
                MessageBox.Show(ex.Message + "\n\n" + ex.StackTrace + "\n\nApplication Existing...", "Exception thrown");
                Current.Shutdown();
            }
        }
    }
}
