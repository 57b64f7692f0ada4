// A stand-in for the Windows Runtime's XAML parser: it builds a page's or control's XAML into
// objects of this stand-in, as Application.LoadComponent does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Windows.UI.Xaml.Controls;

namespace Windows.UI.Xaml
{
    /// <summary>
    /// Creates each element whose type exists (an unknown one is left out with its content, and so is
    /// a DataTemplate's content), registers x:Name for FindName and x:Key into the enclosing
    /// Resources, sets the attributes that name a property, hooks those that name an event to the
    /// component's method of that name, and adds children to their parent. Markup extensions
    /// ({Binding}, {StaticResource}, {ThemeResource}) are left unset.
    /// </summary>
    internal static class XamlLoader
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly Dictionary<string, Type> xamlTypes = typeof(XamlLoader).Assembly.GetTypes()
            .Where(t => t.IsPublic && t.Namespace.StartsWith("Windows.UI.Xaml"))
            .GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());

        internal static void Load(object component, Uri resourceLocator)
        {
            XElement root = XDocument.Load(Path.Combine(AppContext.BaseDirectory, resourceLocator.AbsolutePath.TrimStart('/'))).Root;
            var names = new Dictionary<string, object>();
            var scope = component as FrameworkElement;
            if (scope != null)
                scope.NameScope = names;
            Fill(component, root, component, names);
        }

        private static void Fill(object target, XElement element, object component, Dictionary<string, object> names)
        {
            string name = (string)element.Attribute(X + "Name");
            if (name != null)
                names[name] = target;
            foreach (XAttribute attribute in element.Attributes())
            {
                string member = attribute.Name.LocalName;
                // Attached properties such as Grid.Row, and attributes in another namespace such
                // as x:Class, are skipped. Layout set through attached properties therefore has no
                // effect here, though the real parser applies it.
                if (attribute.IsNamespaceDeclaration || attribute.Name.Namespace != XNamespace.None || member.Contains('.') || attribute.Value.StartsWith("{"))
                    continue;
                EventInfo handler = target.GetType().GetEvent(member);
                PropertyInfo property = target.GetType().GetProperty(member);
                object value;
                if (handler != null)
                {
                    MethodInfo method = component.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, component, method));
                }
                else if (property != null && property.CanWrite && TryConvert(attribute.Value, property.PropertyType, out value))
                {
                    property.SetValue(target, value);
                }
            }
            foreach (XElement child in element.Elements())
            {
                string local = child.Name.LocalName;
                if (!local.Contains('.'))
                {
                    object created = Create(child, component, names);
                    if (created != null)
                        AddChild(target, created);
                    continue;
                }
                // A property element, such as Page.Resources or Page.BottomAppBar.
                string propertyName = local.Substring(local.IndexOf('.') + 1);
                PropertyInfo property = target.GetType().GetProperty(propertyName);
                foreach (XElement item in child.Elements())
                {
                    object value = Create(item, component, names);
                    if (value == null)
                        continue;
                    if (propertyName == "Resources")
                        ((ResourceDictionary)property.GetValue(target))[(string)item.Attribute(X + "Key") ?? (string)item.Attribute(X + "Name")] = value;
                    else if (property != null && property.CanWrite && property.PropertyType.IsInstanceOfType(value))
                        property.SetValue(target, value);
                }
            }
        }

        private static object Create(XElement element, object component, Dictionary<string, object> names)
        {
            Type type = null;
            string ns = element.Name.NamespaceName;
            if (ns == Presentation)
                xamlTypes.TryGetValue(element.Name.LocalName, out type);
            else if (ns.StartsWith("using:"))
            {
                string fullName = ns.Substring("using:".Length) + "." + element.Name.LocalName;
                type = component.GetType().Assembly.GetType(fullName)
                    ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);
            }
            // An element whose type is not found gives null, and its whole subtree is dropped. The
            // real parser would fail to load the XAML instead.
            if (type == null)
                return null;
            object value = Activator.CreateInstance(type);
            Fill(value, element, component, names);
            return value;
        }

        private static void AddChild(object parent, object child)
        {
            var element = child as FrameworkElement;
            if (element != null)
                element.Parent = parent as DependencyObject;
            if (parent is Panel)
                ((Panel)parent).Children.Add((UIElement)child);
            else if (parent is CommandBar)
                ((CommandBar)parent).PrimaryCommands.Add(child);
            else if (parent is ItemsControl)
                ((ItemsControl)parent).Items.Add(child);
            else if (parent is Border)
                ((Border)parent).Child = (UIElement)child;
            else if (parent is UserControl)
                ((UserControl)parent).Content = (UIElement)child;
            else if (parent is ContentControl)
                ((ContentControl)parent).Content = child;
        }

        private static bool TryConvert(string text, Type type, out object value)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                if (type == typeof(string) || type == typeof(object))
                    value = text;
                else if (type.IsEnum)
                    value = Enum.Parse(type, text);
                else if (type == typeof(Thickness))
                {
                    double[] parts = text.Split(',').Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray();
                    value = parts.Length == 1 ? new Thickness(parts[0]) : new Thickness(parts[0], parts[1], parts[2], parts[3]);
                }
                else
                    value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
                // A value this stand-in does not model, such as "Auto" for a length.
                value = null;
                // An attribute value that cannot be converted is skipped silently. The real parser
                // raises a XamlParseException for a value it cannot read.
                return false;
            }
        }
    }
}
