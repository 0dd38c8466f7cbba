// Stand-in for Xamarin.Forms.Xaml: loads a page's XAML at run time into the stand-in's elements.
// Sets what has a property here, skips what is only layout, joins events to the page's methods by name.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    /// <summary>
    /// Builds a page from XAML text by reflection: LoadFromXaml parses it, Fill walks it, and
    /// Create makes each child by type name for Add or a property to take. Only Compile is defined,
    /// while Xamarin.Forms also has Skip.
    /// </summary>
    public enum XamlCompilationOptions { Compile = 2 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        /// <summary>
        /// The option is dropped, whereas Xamarin.Forms keeps it in the attribute's
        /// XamlCompilationOptions property.
        /// </summary>
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { }
    }

    public static class Extensions
    {
        static readonly XNamespace x = "http://schemas.microsoft.com/winfx/2009/xaml";

        public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml) where TXaml : Element
        {
            Fill(view, XElement.Parse(xaml), view, null);
            return view;
        }

        internal static object Create(XElement xml, Element root, object item)
        {
            var type = typeof(Element).Assembly.GetType("Xamarin.Forms." + xml.Name.LocalName)
                ?? throw new InvalidOperationException("Unknown element " + xml.Name.LocalName);
            if (type == typeof(DataTemplate)) return new DataTemplate(xml.Elements().First(), root);
            var obj = Activator.CreateInstance(type);
            Fill(obj, xml, root, item);
            return obj;
        }

        // root: the page that holds the handlers and names; item: the row's data inside a ListView template
        static void Fill(object obj, XElement xml, Element root, object item)
        {
            var type = obj.GetType();
            foreach (var attribute in xml.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                string name = attribute.Name.LocalName, value = attribute.Value;
                if (attribute.Name.Namespace == x)
                {
                    if (name == "Name") root.names[value] = obj;
                    continue;
                }
                // Attached properties such as Grid.Row are skipped here, but Xamarin.Forms applies
                // them.
                if (name.Contains('.')) continue;   // attached property: layout only
                var ev = type.GetEvent(name);
                if (ev != null)
                {
                    var handler = root.GetType().GetMethod(value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        ?? throw new InvalidOperationException("No method " + value + " for " + name + " in " + root.GetType().Name);
                    ev.AddEventHandler(obj, Delegate.CreateDelegate(ev.EventHandlerType, root, handler));
                    continue;
                }
                var property = type.GetProperty(name);
                if (property == null || !property.CanWrite) continue;   // layout only
                if (value.StartsWith("{Binding")) Bind(obj, property, value, item);
                else property.SetValue(obj, Convert(value, property.PropertyType));
            }
            foreach (var child in xml.Elements())
            {
                string name = child.Name.LocalName;
                if (!name.Contains('.'))
                {
                    Add(obj, Create(child, root, item));
                    continue;
                }
                var property = type.GetProperty(name.Substring(name.IndexOf('.') + 1));
                if (property == null) continue;   // layout or platform only
                foreach (var value in child.Elements().Select(e => Create(e, root, item)).ToList())
                    if (property.GetValue(obj) is IList list) list.Add(value);
                    else property.SetValue(obj, value);
            }
        }

        static void Add(object parent, object child)
        {
            var content = parent.GetType().GetCustomAttribute<ContentPropertyAttribute>();
            var property = content == null ? null : parent.GetType().GetProperty(content.Name);
            if (property == null) ((IList)parent).Add(child);
            else if (property.GetValue(parent) is IList list) list.Add(child);
            else property.SetValue(parent, child);
            if (child is Element element) element.Parent = parent as Element;
        }

        // {Binding Path} or {Binding Path, StringFormat='...'}; a Switch's IsToggled writes back to its item
        static void Bind(object target, PropertyInfo property, string markup, object item)
        {
            // Only Path and StringFormat are read, while Xamarin.Forms also takes Mode, Converter
            // and more.
            var match = Regex.Match(markup, @"\{Binding\s+(\w+)(?:\s*,\s*StringFormat='(.*)')?\s*\}");
            var source = item.GetType().GetProperty(match.Groups[1].Value);
            // The value is copied once, unlike Xamarin.Forms, where a binding follows later
            // PropertyChanged updates.
            object value = source.GetValue(item);
            if (match.Groups[2].Success) value = string.Format(match.Groups[2].Value, value);
            property.SetValue(target, property.PropertyType == typeof(string) ? value?.ToString() : value);
            if (target is Switch toggle && property.Name == nameof(Switch.IsToggled))
                toggle.Toggled += (sender, e) => source.SetValue(item, e.Value);
        }

        static object Convert(string value, Type type)
        {
            if (type == typeof(string)) return value;
            if (type == typeof(double))
                return char.IsLetter(value[0]) ? Device.GetNamedSize(Enum.Parse<NamedSize>(value), null) : double.Parse(value, CultureInfo.InvariantCulture);
            if (type.IsEnum) return Enum.Parse(type, value);
            if (type == typeof(Color)) return value.StartsWith("#") ? Color.FromHex(value) : Color.FromName(value);
            if (type == typeof(Thickness))
            {
                var v = value.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                // Exactly four values are required, while Xamarin.Forms also accepts one or two.
                return new Thickness(v[0], v[1], v[2], v[3]);
            }
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
