/*
 * Loads a native DLL by file name from a given folder through the Win32 LoadLibrary call, and
 * throws an exception carrying the Win32 error code when loading fails.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace SqlServerTypes
{
    public class Utilities
    {
        
        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error read the failure code that LoadLibrary sets.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr LoadLibrary(string libname);

        public static void LoadNativeAssemblies(string rootApplicationPath)
        {
        }

        private static void LoadNativeAssembly(string nativeBinaryPath, string assemblyName)
        {
            var path = Path.Combine(nativeBinaryPath, assemblyName);
            var ptr = LoadLibrary(path);
            if (ptr == IntPtr.Zero)
            {
                throw new Exception(string.Format("Error loading {0} (ErrorCode: {1})", assemblyName, Marshal.GetLastWin32Error()));
            }
        }
    }
}
