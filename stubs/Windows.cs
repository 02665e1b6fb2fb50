// Stands in for the Windows Phone 8 Silverlight runtime, which can't be had here: only what the
// app calls, with no drawing and no layout.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Xml.Linq;
using Microsoft.Phone.Controls;

namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; private set; }

        public Application()
        {
            Current = this;
        }

        public SilverlightHost Host { get; } = new SilverlightHost();

        /// <summary>
        /// Can be set any number of times here, whereas Silverlight lets RootVisual be set only
        /// once.
        /// </summary>
        public UIElement RootVisual { get; set; }

        public IList ApplicationLifetimeObjects { get; } = new List<object>();

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal void RaiseUnhandledException(ApplicationUnhandledExceptionEventArgs e)
        {
            UnhandledException?.Invoke(this, e);
        }

        /// <summary>
        /// Applies the XAML at "/Assembly;component/Path.xaml", read from that assembly's resources,
        /// to component.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            Xaml.Apply(Xaml.Read(Assembly.Load(parts[0]), parts[1]), component, component);
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception exceptionObject)
        {
            ExceptionObject = exceptionObject;
        }

        public Exception ExceptionObject { get; }

        public bool Handled { get; set; }
    }

    public static class MessageBox
    {
        /// <summary>Writes the text as a line on standard output and returns as if OK were pressed.</summary>
        public static void Show(string messageBoxText)
        {
            // Nothing is shown and nothing waits, and this Show returns void, unlike
            // Silverlight's, which shows a dialog, blocks until it is closed and returns a
            // MessageBoxResult.
            Console.WriteLine(messageBoxText);
        }
    }

    public enum Visibility { Visible, Collapsed }

    public enum VerticalAlignment { Top }

    public enum HorizontalAlignment { Left }

    public struct Thickness
    {
        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>
        /// These properties are read-only here, unlike Silverlight's Thickness, whose Left, Top,
        /// Right and Bottom can be set.
        /// </summary>
        public double Left { get; }
        public double Top { get; }
        public double Right { get; }
        public double Bottom { get; }
    }

    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }

    public class DependencyProperty
    {
    }

    public class PropertyPath
    {
        public PropertyPath(object parameter)
        {
            Path = parameter;
        }

        internal object Path { get; }
    }

    public class UIElement
    {
        /// <summary>Values that running or held animations give to this element's properties.</summary>
        internal readonly Dictionary<DependencyProperty, double> Animated = new Dictionary<DependencyProperty, double>();

        public Visibility Visibility { get; set; }

        public event EventHandler<GestureEventArgs> Tap;

        internal void RaiseTap(GestureEventArgs e)
        {
            Tap?.Invoke(this, e);
        }

        /// <summary>The elements drawn inside this one, the last on top.</summary>
        internal virtual IEnumerable<UIElement> Kids => new UIElement[0];
    }

    public class FrameworkElement : UIElement
    {
        internal readonly Dictionary<string, object> Names = new Dictionary<string, object>();

        public Thickness Margin { get; set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public VerticalAlignment VerticalAlignment { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public object Tag { get; set; }

        public object FindName(string name)
        {
            return Names.TryGetValue(name, out object element) ? element : null;
        }
    }

    /// <summary>
    /// Reads XAML: tags name classes of this runtime, x:Name registers with the component, an
    /// attribute naming an event hooks the component's method, and other attributes only concern
    /// drawing.
    /// </summary>
    internal static class Xaml
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        internal static XElement Read(Assembly assembly, string path)
        {
            using (var stream = assembly.GetManifestResourceStream(path.TrimStart('/')))
                return stream == null ? null : XElement.Load(stream);
        }

        internal static void Apply(XElement xml, object target, object component)
        {
            foreach (XAttribute attribute in xml.Attributes())
            {
                if (attribute.Name == X + "Name")
                    ((FrameworkElement)component).Names[attribute.Value] = target;
                EventInfo e = attribute.Name.Namespace == XNamespace.None ? target.GetType().GetEvent(attribute.Name.LocalName) : null;
                if (e != null)
                    e.AddEventHandler(target, Delegate.CreateDelegate(e.EventHandlerType, component, component.GetType().GetMethod(
                        attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)));
            }
            foreach (XElement child in xml.Elements())
            {
                int dot = child.Name.LocalName.IndexOf('.');
                if (dot > 0)
                {
                    var list = (IList)target.GetType().GetProperty(child.Name.LocalName.Substring(dot + 1)).GetValue(target);
                    foreach (XElement item in child.Elements())
                        list.Add(Create(item, component));
                }
                else if (target is Panel panel)
                    panel.Children.Add((UIElement)Create(child, component));
                else
                    ((PhoneApplicationPage)target).Content = (UIElement)Create(child, component);
            }
        }

        static object Create(XElement xml, object component)
        {
            string ns = xml.Name.NamespaceName;
            ns = ns.StartsWith("clr-namespace:") ? ns.Substring(14).Split(';')[0] : "System.Windows.Controls";
            object created = Activator.CreateInstance(typeof(Xaml).Assembly.GetType(ns + "." + xml.Name.LocalName, true));
            Apply(xml, created, component);
            return created;
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}
