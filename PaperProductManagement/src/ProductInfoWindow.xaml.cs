using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using PaperProductManagement.Repository;

namespace PaperProductManagement
{
    /// <summary>
    /// Adds a product by hand to the on-board list the main window shows, and rewrites the
    /// on-board file from that list, as adding from the catalogue does.
    /// </summary>
    public partial class ProductInfoWindow : Window
    {
        private readonly ObservableCollection<ManageItem> __shipList;

        public ProductInfoWindow(ref ObservableCollection<ManageItem> shipList)
        {
            InitializeComponent();
            __shipList = shipList;
        }

        private void Btn_Add_Click(object sender, RoutedEventArgs e)
        {
            string productNo = TextBox_ProductNo.Text.Trim();
            if (productNo.Equals("") || __shipList.Any(w => w.ProductNo.Equals(productNo)))
            {
                MessageBox.Show("Enter a product number that is not on board yet.", "Add Product");
                return;
            }

            // Fields: type, number, title, scale, unit id (blank: the number), edition, state,
            // expiry, auto, on-board edition.
            string edition = TextBox_Edition.Text.Trim();
            ManageItem item = new ManageItem(string.Join("\t", TextBox_ProductType.Text.Trim(), productNo, TextBox_Title.Text.Trim(), "", "", edition, "", "", "N", edition));
            item.OnboardYN = "Y";
            item.UnitItems = new List<ManageItem> { item };
            __shipList.Add(item);

            FileHandlerClass.UpdateItems(Global.PATH_PAPERMANGEMENT, __shipList.Select(s => s.ToItemBuilder().ToString()));
            MainWindow main = Owner as MainWindow;
            if (main != null)
            {
                main.MessageSend("PAPER_PRODUCT");
            }
            TextBox_ProductNo.Clear();
            TextBox_Title.Clear();
            TextBox_Edition.Clear();
        }

        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
