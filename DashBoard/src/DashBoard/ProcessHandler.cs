/*
 * Starts a program from a folder and brings a running process's window to the front through two
 * user32 calls. Both methods are static and keep no state.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;

namespace DashBoard
{
    public static class ProcessHandler
    {
        [DllImport("User32.dll")]
        extern static bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        extern static bool ShowWindow(IntPtr hWnd, int nCmdShow);

        // Client App Process Start
        public static void ProcessStart( string workingDirectory, string executeFileName )
        {

            Process myProcess = new Process();
            myProcess.StartInfo.WorkingDirectory = workingDirectory;
            // The full path is the folder and the file name joined with a backslash, so
            // "C:\X\Application" and "Catalog.exe" give "C:\X\Application\Catalog.exe".
            myProcess.StartInfo.FileName = workingDirectory + "\\" + executeFileName;
            myProcess.StartInfo.WindowStyle = ProcessWindowStyle.Normal;

            try
            {
                myProcess.Start();
            }
            catch (Exception e)
            {
                // A start failure, such as a file that does not exist, is reported in a message
                // box and not rethrown, so the caller carries on.
                MessageBox.Show(e.Message.ToString(), "Error");
            }
        }

        /// <summary>
        /// nCmdShow goes straight to ShowWindow. The loop picks the first matching process that has
        /// a main window, skipping handles of zero, and ignores the rest.
        /// </summary>
        public static void ShowExistingWindow( string processName, int nCmdShow )
        {
            Process[] processList = Process.GetProcessesByName( processName );
            foreach (Process process in processList)
            {
                if (process.MainWindowHandle != IntPtr.Zero)
                {
                    ShowWindow( process.MainWindowHandle, nCmdShow );
                    SetForegroundWindow( process.MainWindowHandle );
                    

                    break;
                }
            }
        }
    }
}
