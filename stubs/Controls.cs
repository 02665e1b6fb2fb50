// Stands in for the Windows Phone 8 Silverlight runtime, which can't be had here: only what the
// app calls, with no drawing and no layout.
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public Brush Background { get; set; }
        public Brush BorderBrush { get; set; }
        public Thickness Padding { get; set; }
    }

    public class Button : Control
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
        public Thickness Padding { get; set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();

        internal override IEnumerable<UIElement> Kids => Children;
    }

    public class Grid : Panel
    {
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty TopProperty = new DependencyProperty();

        /// <summary>The element's Canvas.Top: only animations set it here.</summary>
        public static double GetTop(UIElement element)
        {
            return element.Animated.TryGetValue(TopProperty, out double top) ? top : 0;
        }
    }
}

namespace System.Windows.Media
{
    public abstract class Brush
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }
    }

    public abstract class ImageSource
    {
    }

    public struct Color
    {
        public byte A, R, G, B;

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; set; }
    }
}

namespace System.Windows.Input
{
    /// <summary>
    /// Has no Handled flag in this stub, so a tap always reaches every parent; the phone's
    /// GestureEventArgs has Handled, which stops the bubbling once it is set.
    /// </summary>
    public class GestureEventArgs : EventArgs
    {
        readonly Point position;

        internal GestureEventArgs(Point position)
        {
            this.position = position;
        }

        /// <summary>The point in the page's coordinates, where every panel of the app starts.</summary>
        public Point GetPosition(UIElement relativeTo)
        {
            // relativeTo is ignored here, unlike the phone, which gives the point relative to the
            // element passed.
            return position;
        }
    }
}
