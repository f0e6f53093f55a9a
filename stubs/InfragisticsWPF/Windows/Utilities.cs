// Stand-in for Infragistics.Windows.Utilities: walks the visual and logical trees to find ancestors and descendants.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Infragistics.Windows
{
    public static partial class Utilities
    {
        /// <summary>The visual parent, or the logical parent when the element has no visual parent.</summary>
        internal static DependencyObject GetParent(DependencyObject element)
        {
            if (element == null)
            {
                return null;
            }

            DependencyObject parent = null;
            if (element is Visual || element is Visual3D)
            {
                parent = VisualTreeHelper.GetParent(element);
            }

            if (parent == null)
            {
                parent = LogicalTreeHelper.GetParent(element);
            }

            if (parent == null && element is FrameworkContentElement fce)
            {
                parent = fce.Parent;
            }

            return parent;
        }

        /// <summary>The children of an element: its visual children, else its logical children.</summary>
        internal static IEnumerable<DependencyObject> GetChildren(DependencyObject element)
        {
            int count = 0;
            if (element is Visual || element is Visual3D)
            {
                count = VisualTreeHelper.GetChildrenCount(element);
                for (int i = 0; i < count; i++)
                {
                    yield return VisualTreeHelper.GetChild(element, i);
                }
            }

            if (count == 0)
            {
                foreach (object child in LogicalTreeHelper.GetChildren(element))
                {
                    if (child is DependencyObject d)
                    {
                        yield return d;
                    }
                }
            }
        }

        private static bool Matches(DependencyObject element, Type type, bool allowSubclass)
        {
            if (element == null || type == null)
            {
                return false;
            }

            return allowSubclass ? type.IsInstanceOfType(element) : element.GetType() == type;
        }

        /// <summary>
        /// Returns the nearest ancestor (not the element itself) of the given type, or null.
        /// </summary>
        public static DependencyObject GetAncestorFromType(DependencyObject descendant, Type type, bool allowSubclass)
        {
            return GetAncestorFromType(descendant, type, allowSubclass, null);
        }

        /// <summary>
        /// Returns the nearest ancestor of the given type, stopping (with null) when <paramref name="stopAtVisual"/> is reached.
        /// </summary>
        public static DependencyObject GetAncestorFromType(DependencyObject descendant, Type type, bool allowSubclass, DependencyObject stopAtVisual)
        {
            DependencyObject current = GetParent(descendant);
            while (current != null)
            {
                if (Matches(current, type, allowSubclass))
                {
                    return current;
                }

                if (current == stopAtVisual)
                {
                    return null;
                }

                current = GetParent(current);
            }

            return null;
        }

        /// <summary>
        /// Depth-first search below <paramref name="parent"/> for the first element of the given type.
        /// </summary>
        public static DependencyObject GetDescendantFromType(DependencyObject parent, Type type, bool allowSubclass)
        {
            if (parent == null)
            {
                return null;
            }

            foreach (DependencyObject child in GetChildren(parent))
            {
                if (Matches(child, type, allowSubclass))
                {
                    return child;
                }

                DependencyObject found = GetDescendantFromType(child, type, allowSubclass);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// Depth-first search below <paramref name="parent"/> for elements of type T. Each match is passed to
        /// <paramref name="callback"/>; the first match for which the callback answers true (or the first match
        /// when there is no callback) is returned. Null when none is accepted.
        /// </summary>
        public static T GetDescendantFromType<T>(DependencyObject parent, bool allowSubclass, Func<T, bool> callback) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }

            foreach (DependencyObject child in GetChildren(parent))
            {
                if (Matches(child, typeof(T), allowSubclass))
                {
                    T match = (T)child;
                    if (callback == null || callback(match))
                    {
                        return match;
                    }
                }

                T found = GetDescendantFromType<T>(child, allowSubclass, callback);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// Depth-first search below <paramref name="parent"/> for the first FrameworkElement with the given Name.
        /// </summary>
        public static FrameworkElement GetDescendantFromName(DependencyObject parent, string name)
        {
            if (parent == null || string.IsNullOrEmpty(name))
            {
                return null;
            }

            foreach (DependencyObject child in GetChildren(parent))
            {
                if (child is FrameworkElement fe && fe.Name == name)
                {
                    return fe;
                }

                FrameworkElement found = GetDescendantFromName(child, name);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// True when <paramref name="descendant"/> is <paramref name="ancestor"/> or lies below it.
        /// </summary>
        public static bool IsDescendantOf(DependencyObject ancestor, DependencyObject descendant)
        {
            if (ancestor == null || descendant == null)
            {
                return false;
            }

            DependencyObject current = descendant;
            while (current != null)
            {
                if (current == ancestor)
                {
                    return true;
                }

                current = GetParent(current);
            }

            return false;
        }
    }
}
