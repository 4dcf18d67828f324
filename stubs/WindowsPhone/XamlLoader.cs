// Stand-in for the Windows Phone SDK's XAML reader (what Application.LoadComponent does on the
// phone): it reads a view embedded by the XAML build step (Xaml.targets), creates its
// elements, sets plain and attached properties, wires events to the component's handlers and
// registers the names. Theme styles ({StaticResource Phone...}) are not drawn and are ignored.
// Not the phone's code.
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace WindowsPhone
{
    internal static class XamlLoader
    {
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private const string Language = "http://schemas.microsoft.com/winfx/2006/xaml";

        private static readonly string[] Ignored =
        {
            "http://schemas.openxmlformats.org/markup-compatibility/2006",
            "http://schemas.microsoft.com/expression/blend/2008"
        };

        private static readonly string[] PresentationNamespaces =
        {
            "System.Windows.Controls", "System.Windows.Controls.Primitives", "System.Windows.Shapes",
            "System.Windows", "System.Windows.Media", "System.Windows.Media.Imaging", "System.Windows.Documents"
        };

        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static void Load(object component, Uri resourceLocator)
        {
            string path;
            var assembly = AssemblyOf(resourceLocator, component, out path);
            using (var stream = assembly.GetManifestResourceStream(path))
            {
                if (stream == null)
                {
                    throw new XamlParseException("No XAML resource at " + resourceLocator.OriginalString);
                }
                var root = XDocument.Load(stream).Root;
                Populate(component, root, component);
            }
            // The elements are in their tree now: their bindings find the DataContext set above them.
            var tree = component as DependencyObject;
            if (tree != null)
            {
                DependencyObject.UpdateBindings(tree);
            }
        }

        /// <summary>The class of the XAML at a path ("Folder/Page.xaml") in any loaded assembly, or null.</summary>
        public static Type FindClass(string path)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                if (!assembly.GetManifestResourceNames().Contains(path))
                {
                    continue;
                }
                using (var stream = assembly.GetManifestResourceStream(path))
                {
                    var name = (string)XDocument.Load(stream).Root.Attribute(XName.Get("Class", Language));
                    return name == null ? null : assembly.GetType(name);
                }
            }
            return null;
        }

        private static Assembly AssemblyOf(Uri uri, object component, out string path)
        {
            path = uri.OriginalString;
            var marker = path.IndexOf(";component/", StringComparison.Ordinal);
            if (marker < 0)
            {
                path = path.TrimStart('/');
                return component.GetType().Assembly;
            }
            var name = path.Substring(0, marker).TrimStart('/');
            path = path.Substring(marker + ";component/".Length);
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name) ?? component.GetType().Assembly;
        }

        private static void Populate(object target, XElement element, object component)
        {
            foreach (var attribute in element.Attributes())
            {
                if (!attribute.IsNamespaceDeclaration)
                {
                    SetAttribute(target, element, attribute, component);
                }
            }
            // Only child elements are read. Text content, such as a TextBlock's text written
            // between its tags, is dropped here, whereas the phone's reader sets it.
            foreach (var child in element.Elements())
            {
                if (child.Name.LocalName.Contains('.'))
                {
                    SetPropertyElement(target, child, component);
                }
                else
                {
                    AddChild(target, Create(child, component));
                }
            }
        }

        private static object Create(XElement element, object component)
        {
            var type = ResolveType(element.Name.NamespaceName, element.Name.LocalName, component);
            var created = Activator.CreateInstance(type, true);
            Populate(created, element, component);
            return created;
        }

        private static void SetAttribute(object target, XElement element, XAttribute attribute, object component)
        {
            var ns = attribute.Name.NamespaceName;
            var name = attribute.Name.LocalName;
            if (Ignored.Contains(ns))
            {
                return;
            }
            if (ns == Language)
            {
                // x:Name is the only x: attribute used here. x:Key and the others are dropped,
                // whereas the phone's reader uses x:Key to key resource dictionary entries.
                if (name == "Name")
                {
                    SetName(target, attribute.Value, component);
                }
                return;
            }
            if (name.Contains('.'))
            {
                var dot = name.IndexOf('.');
                var owner = ResolveType(ns.Length > 0 ? ns : element.GetDefaultNamespace().NamespaceName, name.Substring(0, dot), component);
                var setter = owner.GetMethod("Set" + name.Substring(dot + 1), BindingFlags.Public | BindingFlags.Static);
                if (setter == null)
                {
                    throw new XamlParseException("Unknown attached property " + name);
                }
                var value = Value(attribute.Value, setter.GetParameters()[1].ParameterType);
                if (value != Skip)
                {
                    setter.Invoke(null, new[] { target, value });
                }
                return;
            }
            if (name == "Name")
            {
                SetName(target, attribute.Value, component);
            }
            var type = target.GetType();
            var eventInfo = type.GetEvent(name);
            if (eventInfo != null)
            {
                eventInfo.AddEventHandler(target, Handler(eventInfo.EventHandlerType, attribute.Value, component));
                return;
            }
            var property = Property(type, name);
            if (property == null || !property.CanWrite)
            {
                throw new XamlParseException("Unknown member " + name + " on " + type.Name);
            }
            // Everything after the word Binding, with a leading Path= taken off, becomes the path,
            // and this is done only for plain properties. The phone's reader parses the other
            // Binding settings, such as Mode and Converter, on their own.
            var binding = attribute.Value.StartsWith("{Binding", StringComparison.Ordinal) ? attribute.Value.Trim('{', '}').Substring("Binding".Length).Trim() : null;
            if (binding != null && target is DependencyObject)
            {
                ((DependencyObject)target).AddBinding(property, binding.StartsWith("Path=", StringComparison.Ordinal) ? binding.Substring(5) : binding);
                return;
            }
            var converted = Value(attribute.Value, property.PropertyType);
            if (converted != Skip)
            {
                property.SetValue(target, converted);
            }
        }

        private static void SetName(object target, string name, object component)
        {
            var element = target as FrameworkElement;
            if (element != null)
            {
                element.Name = name;
            }
            var scope = component as FrameworkElement;
            if (scope != null)
            {
                scope.RegisterName(name, target);
            }
        }

        private static void SetPropertyElement(object target, XElement element, object component)
        {
            var name = element.Name.LocalName;
            var property = Property(target.GetType(), name.Substring(name.IndexOf('.') + 1));
            if (property == null)
            {
                throw new XamlParseException("Unknown member " + name);
            }
            var children = element.Elements().Select(e => Create(e, component)).ToList();
            var list = property.GetValue(target) as IList;
            if (list != null && !(property.CanWrite && children.Count == 1 && property.PropertyType.IsInstanceOfType(children[0])))
            {
                foreach (var child in children)
                {
                    list.Add(child);
                }
                return;
            }
            property.SetValue(target, children.Single());
        }

        private static void AddChild(object parent, object child)
        {
            // The way a child is added depends on the parent's class, not on the ContentProperty
            // attribute that the phone's reader follows. So any parent that is none of these four
            // classes throws.
            var panel = parent as Panel;
            if (panel != null)
            {
                panel.Children.Add((UIElement)child);
                return;
            }
            var items = parent as ItemsControl;
            if (items != null)
            {
                items.Items.Add(child);
                DependencyObject.Adopt(items, child);
                return;
            }
            var content = parent as ContentControl;
            if (content != null)
            {
                content.Content = child;
                return;
            }
            var user = parent as UserControl;
            if (user != null)
            {
                user.Content = (UIElement)child;
                return;
            }
            throw new XamlParseException(parent.GetType().Name + " takes no child element");
        }

        private static PropertyInfo Property(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperty(name, Members);
                if (property != null && (property.GetMethod ?? property.SetMethod).IsPublic)
                {
                    return property;
                }
            }
            return null;
        }

        private static Delegate Handler(Type delegateType, string methodName, object component)
        {
            for (var t = component.GetType(); t != null; t = t.BaseType)
            {
                foreach (var method in t.GetMethods(Members).Where(m => m.Name == methodName))
                {
                    var handler = Delegate.CreateDelegate(delegateType, component, method, false);
                    if (handler != null)
                    {
                        return handler;
                    }
                }
            }
            throw new XamlParseException("No handler " + methodName + " on " + component.GetType().Name);
        }

        private static Type ResolveType(string ns, string name, object component)
        {
            var platform = typeof(DependencyObject).Assembly;
            if (ns == Presentation)
            {
                foreach (var candidate in PresentationNamespaces)
                {
                    var type = platform.GetType(candidate + "." + name);
                    if (type != null)
                    {
                        return type;
                    }
                }
            }
            else if (ns.StartsWith("clr-namespace:", StringComparison.Ordinal))
            {
                var clr = ns.Substring("clr-namespace:".Length).Split(';')[0];
                var assemblies = new[] { component.GetType().Assembly, platform }.Concat(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic));
                foreach (var assembly in assemblies)
                {
                    var type = assembly.GetType(clr + "." + name);
                    if (type != null)
                    {
                        return type;
                    }
                }
            }
            throw new XamlParseException("Unknown element " + name + " in " + ns);
        }

        private static readonly object Skip = new object();

        private static object Value(string text, Type type)
        {
            if (text.StartsWith("{", StringComparison.Ordinal))
            {
                return Extension(text.Trim('{', '}').Trim());
            }
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            if (type == typeof(Thickness))
            {
                // Only four comma-separated values are read here. The phone also accepts one or
                // two values, as in "12" or "12,6".
                var parts = text.Split(',').Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray();
                return new Thickness(parts[0], parts[1], parts[2], parts[3]);
            }
            if (type == typeof(GridLength))
            {
                if (text == "Auto")
                {
                    return GridLength.Auto;
                }
                var factor = text.TrimEnd('*');
                return new GridLength(factor.Length == 0 ? 1 : double.Parse(factor, CultureInfo.InvariantCulture), text.EndsWith("*", StringComparison.Ordinal) ? GridUnitType.Star : GridUnitType.Pixel);
            }
            if (type == typeof(InputScope))
            {
                var scope = new InputScope();
                scope.Names.Add(new InputScopeName { NameValue = (InputScopeNameValue)Enum.Parse(typeof(InputScopeNameValue), text) });
                return scope;
            }
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }

        private static object Extension(string text)
        {
            var parts = text.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts[0] == "StaticResource" && parts.Length == 2)
            {
                var key = parts[1].Trim();
                object value;
                // Only the application's resources are searched here. The phone's reader first
                // looks in the resources of the elements that enclose the one being read.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                {
                    return value;
                }
                if (key.StartsWith("Phone", StringComparison.Ordinal))
                {
                    // A phone theme resource: the theme is not drawn here.
                    return Skip;
                }
                throw new XamlParseException("No resource " + key);
            }
            // Other extensions, such as TemplateBinding, throw here, whereas the phone's reader
            // supports them.
            throw new XamlParseException("Unsupported markup extension {" + text + "}");
        }
    }
}
