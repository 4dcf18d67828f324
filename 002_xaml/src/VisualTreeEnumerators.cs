/*
 * Extends a sequence of DependencyObjects with one-step tree walks. Each public method hands a
 * per-item selector built on VisualTreeHelperEx to Flatten or Flatten<T>, which join the
 * selector's results for every item in turn. Enumeration is deferred, so nothing is walked until
 * the result is iterated, and iterating twice walks again.
 */
using System;
using System.Collections.Generic;
using System.Windows;

static class VisualTreeEnumerators
{
    /// <summary>
    /// Results come grouped by source item, in source order, and nothing is de-duplicated:
    /// Ancestors over two siblings yields their shared parent once for each sibling. A null items
    /// argument or null selector result throws only once the sequence is enumerated, not at the
    /// call.
    /// </summary>
    private static IEnumerable<DependencyObject> Flatten(this IEnumerable<DependencyObject> items, Func<DependencyObject, IEnumerable<DependencyObject>> selector)
    {
        foreach (DependencyObject item in items)
            foreach (DependencyObject child in selector(item))
                yield return child;
    }

    /// <summary>
    /// Does the same walk but keeps a child only when it is a T. The results stay typed as
    /// DependencyObject, so a caller that needs T members still casts each one.
    /// </summary>
    public static IEnumerable<DependencyObject> Flatten<T>(this IEnumerable<DependencyObject> items, Func<DependencyObject, IEnumerable<DependencyObject>> selector) where T : DependencyObject
    {
        foreach (DependencyObject item in items)
            foreach (DependencyObject child in selector(item))
                if (child is T)
                    yield return child;
    }

    /// <summary>
    /// The non-generic methods apply no type filter. Every item the helper returns for each source
    /// is passed through, whatever the method's name says.
    /// </summary>
    public static IEnumerable<DependencyObject> Children(this IEnumerable<DependencyObject> items)
    {
        return Flatten(items, item => VisualTreeHelperEx.Children(item));
    }

    public static IEnumerable<DependencyObject> ChildrenOfType(this IEnumerable<DependencyObject> items)
    {
        return Flatten(items, item => VisualTreeHelperEx.Children(item));
    }

    public static IEnumerable<DependencyObject> Ancestors(this IEnumerable<DependencyObject> items)
    {
        return Flatten(items, item => VisualTreeHelperEx.Ancestors(item));
    }

    public static IEnumerable<DependencyObject> AncestorsOfType(this IEnumerable<DependencyObject> items)
    {
        return Flatten(items, item => VisualTreeHelperEx.Ancestors(item));
    }

    public static IEnumerable<DependencyObject> SiblingsOfType(this IEnumerable<DependencyObject> items)
    {
        return Flatten(items, item => VisualTreeHelperEx.Siblings(item));
    }

    public static IEnumerable<DependencyObject> LogicalChildren(this IEnumerable<DependencyObject> items)
    {
        return Flatten(items, item => VisualTreeHelperEx.Children(item));
    }

    /// <summary>
    /// The generic overloads take the walk their names give, filtered to T through
    /// Flatten&lt;T&gt;.
    /// </summary>
    public static IEnumerable<DependencyObject> ChildrenOfType<T>(this IEnumerable<DependencyObject> items) where T : DependencyObject
    {
        return Flatten<T>(items, item => VisualTreeHelperEx.Children(item));
    }

    public static IEnumerable<DependencyObject> Ancestors<T>(this IEnumerable<DependencyObject> items) where T : DependencyObject
    {
        return Flatten<T>(items, item => VisualTreeHelperEx.Ancestors(item));
    }

    public static IEnumerable<DependencyObject> AncestorsOfType<T>(this IEnumerable<DependencyObject> items) where T : DependencyObject
    {
        return Flatten<T>(items, item => VisualTreeHelperEx.Ancestors(item));
    }

    public static IEnumerable<DependencyObject> SiblingsOfType<T>(this IEnumerable<DependencyObject> items) where T : DependencyObject
    {
        return Flatten<T>(items, item => VisualTreeHelperEx.Siblings(item));
    }

    public static IEnumerable<DependencyObject> LogicalChildren<T>(this IEnumerable<DependencyObject> items) where T : DependencyObject
    {
        return Flatten<T>(items, item => VisualTreeHelperEx.Children(item));
    }

    public static IEnumerable<DependencyObject> LogicalChildrenOfType<T>(this IEnumerable<DependencyObject> items) where T : DependencyObject
    {
        return Flatten<T>(items, item => VisualTreeHelperEx.Children(item));
    }
}
