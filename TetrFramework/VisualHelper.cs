/*
 * Extension helpers that search the WPF element tree in both directions. FindVisualChildByName
 * filters the lazy depth-first walk of FindVisualChildren. FindParent climbs through GetParent,
 * which uses the logical tree wherever the visual tree gives no parent.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace TetrFramework
{
    /// <summary>Walks the WPF visual tree.</summary>
    public static class TetrVisualHelper
    {
        /// <summary>Nearest ancestor of type T, or null.</summary>
        public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            // The climb starts at the parent, so the child itself is never returned, even when it
            // is a T.
            var parent = GetParent(child);
            while (parent != null && !(parent is T)) parent = GetParent(parent);
            return parent as T;
        }

        /// <summary>Every descendant of type T, depth first.</summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject parent) where T : DependencyObject
        {
            // Only a Visual or Visual3D is passed to VisualTreeHelper. Any other object ends the
            // walk with no results.
            if (parent == null || !(parent is Visual || parent is System.Windows.Media.Media3D.Visual3D)) yield break;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T t) yield return t;
                // Each tree level adds one nested iterator. A matching child is yielded before its
                // own descendants.
                foreach (var grandChild in FindVisualChildren<T>(child)) yield return grandChild;
            }
        }

        /// <summary>First descendant of type T with the given Name, or null.</summary>
        public static T FindVisualChildByName<T>(this DependencyObject parent, string name) where T : FrameworkElement
        {
            foreach (var child in FindVisualChildren<T>(parent))
                if (child.Name == name) return child;
            return null;
        }

        private static DependencyObject GetParent(DependencyObject child)
        {
            if (child == null) return null;
            if (child is Visual || child is System.Windows.Media.Media3D.Visual3D)
                return VisualTreeHelper.GetParent(child) ?? LogicalTreeHelper.GetParent(child);
            if (child is FrameworkContentElement fce) return fce.Parent;
            return LogicalTreeHelper.GetParent(child);
        }
    }
}
