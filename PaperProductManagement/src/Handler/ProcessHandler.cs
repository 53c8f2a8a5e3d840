/*
 * Starts a program file inside a given folder, with that folder as its working directory, and
 * shows a failure to start in an Error message box instead of throwing it.
 */
using System;

namespace PaperProductManagement.Handler
{
    /// <summary>Starts the other programs of the suite, as the launcher's ProcessHandler does.</summary>
    public static class ProcessHandler
    {
        public static void ProcessStart(string workingDirectory, string executeFileName)
        {
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            process.StartInfo.WorkingDirectory = workingDirectory;
            // For example, "C:\Suite" and "Map.exe" give "C:\Suite\Map.exe".
            process.StartInfo.FileName = workingDirectory + @"\" + executeFileName;
            process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
            try
            {
                process.Start();
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message.ToString(), "Error");
            }
        }
    }
}
