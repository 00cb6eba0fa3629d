// Stand-in for Xceed.Wpf.AvalonDock.Controls.Extentions (Xceed AvalonDock; the name's spelling is the
// library's): FindLogicalAncestor walks up from an element to the nearest ancestor of type T. Where an
// element has no logical parent (the root of a control template, e.g. inside a ComboBox's popup) it
// goes on through the templated parent, and then through the visual parent.
using System.Windows;
using System.Windows.Media;

namespace Xceed.Wpf.AvalonDock.Controls
{
    public static class Extentions
    {
        public static T FindLogicalAncestor<T>(this DependencyObject dependencyObject) where T : class
        {
            DependencyObject current = dependencyObject;
            while (current != null)
            {
                DependencyObject parent = LogicalTreeHelper.GetParent(current);
                if (parent == null && current is FrameworkElement element)
                    parent = element.TemplatedParent;
                if (parent == null && (current is Visual || current is System.Windows.Media.Media3D.Visual3D))
                    parent = VisualTreeHelper.GetParent(current);
                if (parent is T found)
                    return found;
                current = parent;
            }
            return null;
        }
    }
}
