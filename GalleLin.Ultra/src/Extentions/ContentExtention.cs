/*
 * Searches the WPF element tree in both directions. FindChildren lazily walks down through visual
 * and logical children, and the FindChild and TryFindChild overloads take the first match of that
 * walk. FindParentInterface climbs visual parents, while FindParent climbs logical Parent links.
 * RemoveLastSymbol is a separate string helper that drops the final character.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace GalleLin.Ultra.Extentions
{
    public static class ContentExtention
    {
        public static string RemoveLastSymbol(string source)
        {
            // A one-character string is returned unchanged rather than emptied, so "abc" gives
            // "ab" but "a" stays "a".
            if(source.Length > 1)
            {
                return source.Remove(source.Length - 1);
            }

            return source;
        }

        public static T FindChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            return FindChild<T>(parent, (T child) => true);
        }

        public static T FindChild<T>(this DependencyObject parent, Func<T, bool> predicate) where T : DependencyObject
        {
            // First throws InvalidOperationException when no descendant matches; use TryFindChild
            // when absence is expected.
            return FindChildren<T>(parent, predicate).First();
        }

        public static bool TryFindChild<T>(this DependencyObject parent, out T foundChild) where T : DependencyObject
        {
            return parent.TryFindChild<T>((T child) => true, out foundChild);
        }

        public static bool TryFindChild<T>(this DependencyObject parent, Func<T, bool> predicate, out T foundChild) where T : DependencyObject
        {
            foundChild = default(T);
            IEnumerable<T> foundChildren = parent.FindChildren(predicate);
            // An empty result returns false, with foundChild left at default, which is null for
            // these reference types.
            if (foundChildren.Count() == 0)
            {
                return false;
            }

            foundChild = foundChildren.First();
            return true;
        }

        public static IEnumerable<T> FindChildren<T>(this DependencyObject parent, Func<T, bool> predicate) where T : DependencyObject
        {
            // Visual children come first, then any logical children not already in the list, so an
            // element that is both kind of child is visited once at this level.
            var children = new List<DependencyObject>();
            // Only a Visual parent is asked for visual children; any other object is searched
            // through the logical tree alone.
            if (parent is Visual)
            {
                int childCount = VisualTreeHelper.GetChildrenCount(parent);
                for (int i = 0; i < childCount; i++)
                {
                    children.Add(VisualTreeHelper.GetChild(parent, i));
                }
            }


            foreach (DependencyObject c in LogicalTreeHelper.GetChildren(parent).OfType<DependencyObject>())
            {
                if (!children.Contains(c))
                {
                    children.Add(c);
                }
            }

            // Depth-first and pre-order: each child is yielded before its own descendants, and
            // because of yield return the walk goes only as far as the caller enumerates.
            foreach (DependencyObject child in children)
            {
                if (child is T child2 && predicate.Invoke(child2))
                {
                    yield return child2;
                }

                foreach (T foundChild in child.FindChildren(predicate))
                {
                    yield return foundChild;
                }
            }
        }

        public static DependencyObject FindParentInterface(this DependencyObject child, Type interfaceType)
        {
            if (child == null)
            {
                return null;
            }

            try
            {
                DependencyObject parentDP = null;
                // Returns the nearest visual ancestor whose type implements or derives from
                // interfaceType, or null once the root is passed.
                for (DependencyObject parent = VisualTreeHelper.GetParent(child); parent != null; parent = VisualTreeHelper.GetParent(parent))
                {
                    if (interfaceType.IsAssignableFrom(parent?.GetType()))
                    {
                        parentDP = parent;
                        break;
                    }
                }

                return parentDP;
            }
            catch
            {
                // VisualTreeHelper.GetParent throws for an object that is not a Visual or
                // Visual3D; that case, and any other failure during the climb, gives null.
                return null;
            }
        }

        public static T FindParent<T>(this FrameworkElement owner) where T : class
        {
            if (owner == null)
            {
                return null;
            }

            // The search starts at owner's parent, so owner itself is never returned. It stops
            // with null as soon as a parent is not a FrameworkElement, even if a T lies higher up.
            FrameworkElement parent = owner.Parent as FrameworkElement;
            while (parent != null)
            {
                if (parent is T)
                {
                    return parent as T;
                }

                parent = parent.Parent as FrameworkElement;
            }

            return null;
        }
    }
}
