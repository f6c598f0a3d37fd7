// Stand-in for Silverlight's XAML parser: builds a page's tree of stand-in elements from its embedded XAML.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlLoader
    {
        static readonly XName NameAttribute = XName.Get("Name", "http://schemas.microsoft.com/winfx/2006/xaml");

        internal static void Load(object component, Uri resourceLocator)
        {
            using (var stream = component.GetType().Assembly.GetManifestResourceStream(resourceLocator.OriginalString))
            {
                Fill(component, XElement.Load(stream), component, new Dictionary<string, object>());
            }
        }

        static object Create(XElement element, object page, Dictionary<string, object> names)
        {
            // Matched by local name among this assembly's public types, ignoring the XML
            // namespace, which Silverlight's parser maps to an assembly and namespace.
            var type = typeof(XamlLoader).Assembly.GetTypes().First(t => t.IsPublic && t.Name == element.Name.LocalName);
            object created = Activator.CreateInstance(type);
            Fill(created, element, page, names);
            return created;
        }

        static void Fill(object target, XElement element, object page, Dictionary<string, object> names)
        {
            var type = target.GetType();
            if (target is DependencyObject d) d.Names = names;
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                if (attribute.Name == NameAttribute) names[attribute.Value] = target;
                // An attached property such as Storyboard.TargetName is taken as the element's own.
                string name = attribute.Name.LocalName.Substring(attribute.Name.LocalName.LastIndexOf('.') + 1);
                var property = type.GetProperty(name);
                var ev = type.GetEvent(name);
                if (ev != null) ev.AddEventHandler(target, Delegate.CreateDelegate(ev.EventHandlerType, page, attribute.Value));
                else if (property != null) property.SetValue(target, Convert(attribute.Value, property.PropertyType));
            }
            foreach (var child in element.Elements())
            {
                int dot = child.Name.LocalName.IndexOf('.');
                if (dot >= 0)
                {
                    // A property element is filled only when its property holds a list; any other
                    // is skipped, where Silverlight's parser would set the property to its
                    // content.
                    if (type.GetProperty(child.Name.LocalName.Substring(dot + 1))?.GetValue(target) is IList resources)
                    {
                        foreach (var resource in child.Elements()) resources.Add(Create(resource, page, names));
                    }
                    continue;
                }
                object created = Create(child, page, names);
                if (created is FrameworkElement f) f.Parent = (DependencyObject)target;
                if (type.GetProperty("Children")?.GetValue(target) is IList children) children.Add(created);
                else type.GetProperty("Content").SetValue(target, created);
            }
        }

        static object Convert(string text, Type type)
        {
            if (type == typeof(object)) return text;
            if (type == typeof(Brush)) return new SolidColorBrush((Color)typeof(Colors).GetProperty(text).GetValue(null));
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }
    }
}
