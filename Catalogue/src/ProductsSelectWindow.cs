using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Catalogue;

namespace Catalog
{
    /// <summary>
    /// Asks which product families of the current tab a route goes to the basket for. The chart
    /// on view is ticked at the start; OK hands back the ticked family names.
    /// </summary>
    public class ProductsSelectWindow : Window
    {
        private static readonly string[] __digitalProducts = { "AVCS", "ARCS", "E_NP", "ADP_TT", "ADP_LIGHTS", "ADRS1345", "ADRS2", "ADRS6" };
        private static readonly string[] __paperProducts = { "KOREA", "ADMIRALTY", "JAPAN", "AUSTRALIA", "US", "ASD", "ATT", "ALL", "ALRS" };

        private readonly StackPanel __products = new StackPanel();

        public MainWindow.TabMode CurrentTabMode { get; set; }
        public string CurrentChart { get; set; }
        public List<string> SelectedProducts { get; set; } = new List<string>();

        public ProductsSelectWindow()
        {
            Title = "Select Products";
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            Button ok = new Button { Content = "OK", Width = 75, IsDefault = true };
            ok.Click += (sender, e) =>
            {
                SelectedProducts = __products.Children.OfType<CheckBox>().Where(w => w.IsChecked == true).Select(s => s.Content.ToString()).ToList();
                DialogResult = true;
            };
            Button cancel = new Button { Content = "Cancel", Width = 75, IsCancel = true };

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);

            StackPanel panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(__products);
            panel.Children.Add(buttons);
            Content = panel;

            Loaded += (sender, e) =>
            {
                foreach (string product in CurrentTabMode == MainWindow.TabMode.Paper ? __paperProducts : __digitalProducts)
                    __products.Children.Add(new CheckBox { Content = product, IsChecked = product.Equals(CurrentChart) });
            };
        }
    }
}
