/*
 * Searches the WPF visual tree: GetChildObjects and GetChildObject search down depth-first from an
 * element, and GetParentObject searches up from it. Elements are matched by type, and
 * GetChildObject and GetParentObject also match by name, where an empty or null name accepts any
 * element of type T.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Android_Data_Recovery.Helper
{
    public class VisualTreeHelper
    {

        /// <summary>
        /// Collects matches at every depth in depth-first order. The runtime type must equal
        /// typename exactly, so subclasses of it are skipped even when they are a T.
        /// </summary>
        public static System.Collections.Generic.List<T> GetChildObjects<T>(DependencyObject obj, Type typename) where T : FrameworkElement
        {
            DependencyObject child = null;
            System.Collections.Generic.List<T> childList = new System.Collections.Generic.List<T>();

            for (int i = 0; i <= System.Windows.Media.VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = System.Windows.Media.VisualTreeHelper.GetChild(obj, i);

                if (child is T && (child.GetType() == typename))
                {
                    childList.Add((T)child);
                }
                childList.AddRange(GetChildObjects<T>(child, typename));
            }
            return childList;
        }

        //获得对象的，子对象
        public static T GetChildObject<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            DependencyObject child = null;
            T grandChild = null;

            for (int i = 0; i <= System.Windows.Media.VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = System.Windows.Media.VisualTreeHelper.GetChild(obj, i);

                // Each child is checked before its subtree and the subtree before the next
                // sibling, so the first match in that order wins.
                if (child is T && (((T)child).Name == name | string.IsNullOrEmpty(name)))
                {
                    return (T)child;
                }

                grandChild = GetChildObject<T>(child, name);
                if (grandChild != null) return grandChild;
            }
            return null;
        }

        public static T GetParentObject<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            // The walk starts at the parent, so obj itself is never returned. The nearest matching
            // ancestor is returned, or null once the root is passed.
            DependencyObject parent = System.Windows.Media.VisualTreeHelper.GetParent(obj);

            while (parent != null)
            {
                if (parent is T && (((T)parent).Name == name | string.IsNullOrEmpty(name)))
                {
                    return (T)parent;
                }
                parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
            }
            return null;
        }
    }
}
