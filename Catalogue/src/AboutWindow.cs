using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Catalog
{
    /// <summary>
    /// Program name and version. Named "About" so the main window finds an open one instead of
    /// opening a second.
    /// </summary>
    public class AboutWindow : Window
    {
        public AboutWindow()
        {
            Name = "About";
            Title = "About";
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            Button close = new Button { Content = "Close", Width = 75 };
            close.Click += (sender, e) => Close();

            StackPanel panel = new StackPanel { Margin = new Thickness(20) };
            panel.Children.Add(new TextBlock { Text = "Catalogue" });
            panel.Children.Add(new TextBlock { Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version });
            panel.Children.Add(close);
            Content = panel;
        }
    }
}
