using System;
using System.Windows;
using System.Threading;
using System.Windows.Media;
using System.Windows.Interop;

namespace DashBoard
{
	public partial class App : Application      
	{
        private Mutex __mutex;
        public bool ForceSoftwareRendering
        {
            get
            {
                // RenderCapability.Tier keeps the tier number in its high word, so the shift by 16
                // turns the raw value into 0, 1 or 2.
                int renderTier = RenderCapability.Tier >> 16;
                // 렌더링 티어 0 = 콘텐츠 3D 하드웨어가 없음 - 소프트웨어 렌더링
                // 렌더링 티어 1 = 2D만 - 소프트웨어 렌더링
                // 렌더링 티어 2 = DX9 하드웨어 가속 - 하드웨어 렌더링
                // http://msdn.microsoft.com/en-us/library/ms742390.aspx
                return (renderTier == 0);
            }
        }

        public App()
        {
            InitializeComponent();
        }

		protected override void OnStartup(StartupEventArgs e)
		{
            string appGetName = "DashBoard";
            bool aCreatedNew = false;

            try
            {
                // Force software rendering if tier 0
                if (ForceSoftwareRendering)
                {
                    RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;
                }

                // Exist Check
                this.__mutex = new Mutex(true, appGetName, out aCreatedNew);
                if (aCreatedNew)
                {
                    // base.OnStartup only runs for the first instance, so only that one goes on to
                    // open MainWindow.
                    base.OnStartup(e);
                }
                else
                {
                    // A duplicate instance asks its own dispatcher to shut down, then brings the
                    // running launcher's window forward instead of opening a new one; the running
                    // launcher's process is named after the exe the other programs start.
                    Application.Current.Shutdown();
                    ProcessHandler.ShowExistingWindow(System.Diagnostics.Process.GetCurrentProcess().ProcessName, 2);
                }
               
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\n\n" + ex.StackTrace + "\n\nApplication Existing...", "Exception thrown");
                Application.Current.Shutdown();
            }
		}
	}
}
