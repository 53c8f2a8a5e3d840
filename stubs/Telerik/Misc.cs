// A stand-in for the smaller Telerik WPF types Catalogue uses: the progress bar, the masked input's
// text box, and the ParentOfType helper, each handed on to WPF's own types.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    public class RadProgressBar : ProgressBar
    {
    }

    public static class ParentOfTypeExtensions
    {
        /// <summary>The nearest ancestor of type T in the visual tree, or null.</summary>
        public static T ParentOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            DependencyObject parent = element == null ? null : VisualTreeHelper.GetParent(element);
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as T;
        }
    }
}

namespace Telerik.Windows.Controls.MaskedInput
{
    public class PreviewInputTextBox : TextBox
    {
    }
}
