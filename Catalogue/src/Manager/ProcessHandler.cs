/*
 * Starts an external executable with a minimised window, and brings a running process's main
 * window to the front through the Win32 ShowWindow and SetForegroundWindow calls.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Catalogue.Manager
{
    public static class ProcessHandler
    {
        [DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);


        /// <summary>
        /// The path is workingDirectory, a backslash and the file name. If Start throws, for
        /// example for a missing file, the error is swallowed and nothing reports it.
        /// </summary>
        public static void ProcessStart(String workingDirectory, String executeFileName)
        {
            Process proc = new System.Diagnostics.Process();
            proc.StartInfo.WorkingDirectory = workingDirectory;
            proc.StartInfo.FileName = workingDirectory + "\\" + executeFileName;
            proc.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
            try
            {
                proc.Start();
            }
            catch { }
        }

        /// <summary>
        /// Only the first matching process that has a main window (non-zero handle) is shown and
        /// focused. nCmdShow goes straight to ShowWindow as its show command.
        /// </summary>
        public static void ShowExistingWindow(String processName, int nCmdShow)
        {
            processName = "Catalog";

            System.Diagnostics.Process[] catalogs = System.Diagnostics.Process.GetProcessesByName(processName);
            foreach (System.Diagnostics.Process catalog in catalogs)
            {  // bring it to the foreground    
                if (catalog.MainWindowHandle != IntPtr.Zero)
                {
                    ShowWindow(catalog.MainWindowHandle, nCmdShow);
                    SetForegroundWindow(catalog.MainWindowHandle);
                    break;
                }
            }
        }
    }

}
