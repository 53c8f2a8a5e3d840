/*
 * Nested types of the main window: a copy-data struct laid out for native interop, and an enum
 * numbering the window's tab modes with None as -1.
 */
using System.Runtime.InteropServices;
using System.Windows;

namespace Catalogue
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        #region COPYDATA operation

        /// <summary>
        /// Sequential layout keeps the fields in declared order; lpData is marshalled as a pointer
        /// to an ANSI, null-terminated string.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public nint dwData;
            public int cbData;

            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        #endregion COPYDATA operation

        public enum TabMode
        {
            None = -1,
            Basket = 0,
            Inventory = 1,
            PaperProductManagement = 2,
            Digital = 3,
            Paper = 4,
            Catalog = 5,
        }
    }
}
