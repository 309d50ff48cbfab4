// Stand-in for the maker's UI library: finds elements above or below an element in the visual tree.
using System.Windows;
using System.Windows.Media;

namespace Peldabex.UI.Controls
{
    public static class VisualTreeHelperEx
    {
        /// <summary>
        /// First visual ancestor of type T (the element itself is not tested).
        /// </summary>
        public static T GetParentObject<T>(DependencyObject obj) where T : FrameworkElement
        {
            return GetParentObject<T>(obj, null);
        }

        /// <summary>
        /// First visual ancestor of type T named name; a null or empty name matches any.
        /// </summary>
        public static T GetParentObject<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            DependencyObject parent = obj == null ? null : VisualTreeHelper.GetParent(obj);
            while (parent != null)
            {
                T element = parent as T;
                if (element != null && (string.IsNullOrEmpty(name) || element.Name == name))
                {
                    return element;
                }
                parent = VisualTreeHelper.GetParent(parent);
            }
            return null;
        }

        /// <summary>
        /// First visual descendant of type T, depth first.
        /// </summary>
        public static T GetChildObject<T>(DependencyObject obj) where T : FrameworkElement
        {
            return GetChildObject<T>(obj, null);
        }

        /// <summary>
        /// First visual descendant of type T named name, depth first; a null or empty name matches any.
        /// </summary>
        public static T GetChildObject<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            if (obj == null)
            {
                return null;
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                T element = child as T;
                if (element != null && (string.IsNullOrEmpty(name) || element.Name == name))
                {
                    return element;
                }
                T found = GetChildObject<T>(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
