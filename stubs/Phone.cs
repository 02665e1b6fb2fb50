// Stands in for the Windows Phone 8 Silverlight runtime, which can't be had here: the frame, the
// pages, the application service, and the phone itself (start, taps, time passing, Back).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : FrameworkElement
    {
        public UIElement Content { get; internal set; }

        public NavigationService NavigationService { get; internal set; }

        public NavigationContext NavigationContext { get; } = new NavigationContext();

        internal override IEnumerable<UIElement> Kids => new[] { Content };

        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        internal void NavigatedTo(NavigationEventArgs e) => OnNavigatedTo(e);

        internal void NavigatedFrom(NavigationEventArgs e) => OnNavigatedFrom(e);
    }

    public class PhoneApplicationFrame : UIElement
    {
        readonly Stack<(PhoneApplicationPage, Uri)> backStack = new Stack<(PhoneApplicationPage, Uri)>();
        Uri source;

        public PhoneApplicationPage Content { get; private set; }

        public event EventHandler<NavigationEventArgs> Navigated;

        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        internal override IEnumerable<UIElement> Kids => new[] { Content };

        internal bool CanGoBack => backStack.Count > 0;

        /// <summary>Shows a new page of the app's "/Page.xaml?key=value&amp;..." and keeps the one shown.</summary>
        public bool Navigate(Uri source)
        {
            string[] parts = source.OriginalString.Split('?');
            var assembly = Application.Current.GetType().Assembly;
            var xaml = Xaml.Read(assembly, parts[0]);
            if (xaml == null)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs(source));
                return false;
            }
            var page = (PhoneApplicationPage)Activator.CreateInstance(assembly.GetType((string)xaml.Attribute(Xaml.X + "Class"), true));
            foreach (string[] pair in parts.Skip(1).SelectMany(query => query.Split('&')).Select(pair => pair.Split('=')))
                page.NavigationContext.QueryString[pair[0]] = pair[1];
            page.NavigationService = new NavigationService(this);
            if (Content != null)
                backStack.Push((Content, this.source));
            // Show runs within this call, so the old page's OnNavigatedFrom, the new page's
            // OnNavigatedTo and Navigated all happen before Navigate returns; the phone's frame
            // navigates asynchronously and returns first.
            Show(page, source);
            return true;
        }

        internal void GoBack()
        {
            var (page, uri) = backStack.Pop();
            Show(page, uri);
        }

        void Show(PhoneApplicationPage page, Uri uri)
        {
            var e = new NavigationEventArgs(uri);
            Content?.NavigatedFrom(e);
            Content = page;
            source = uri;
            page.NavigatedTo(e);
            Navigated?.Invoke(this, e);
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public class PhoneApplicationService
    {
        public static PhoneApplicationService Current { get; private set; }

        public PhoneApplicationService()
        {
            Current = this;
        }

        /// <summary>
        /// Setting this has no effect in this stub, whereas on the phone Disabled keeps the screen
        /// from locking while the user is idle.
        /// </summary>
        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        /// <summary>
        /// Activated and Deactivated are never raised by this stub, unlike the phone, which raises
        /// them when the app is sent away and brought back.
        /// </summary>
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        internal void Launch() => Launching?.Invoke(this, new LaunchingEventArgs());

        internal void Close() => Closing?.Invoke(this, new ClosingEventArgs());
    }

    public enum IdleDetectionMode { Enabled, Disabled }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }
}

namespace System.Windows.Navigation
{
    public class NavigationService
    {
        readonly PhoneApplicationFrame frame;

        internal NavigationService(PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool Navigate(Uri source) => frame.Navigate(source);
    }

    public class NavigationContext
    {
        public IDictionary<string, string> QueryString { get; } = new Dictionary<string, string>();
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; }
    }
}

namespace PhoneRuntime
{
    /// <summary>
    /// Does the phone's part: starts the app, taps the screen, lets time pass on its one clock and
    /// presses Back. An exception from any of them raises Application.UnhandledException.
    /// </summary>
    public static class Phone
    {
        class Pending
        {
            internal long At;
            internal Action Run;
        }

        static readonly List<Pending> queue = new List<Pending>();
        static long now;
        static PhoneApplicationFrame frame;

        internal static object Schedule(double seconds, Action run)
        {
            var pending = new Pending { At = now + Ticks(seconds), Run = run };
            queue.Add(pending);
            return pending;
        }

        internal static void Cancel(object pending) => queue.Remove((Pending)pending);

        /// <summary>A fresh start: Launching, then the first page that the app's manifest names.</summary>
        public static void Start(PhoneApplicationFrame rootFrame)
        {
            queue.Clear();
            now = 0;
            frame = rootFrame;
            Guard(() =>
            {
                PhoneApplicationService.Current.Launch();
                frame.Navigate(new Uri("/MainMenu.xaml", UriKind.Relative));
            });
        }

        /// <summary>Raises Tap on the topmost element at the point and on each of its parents.</summary>
        public static void Tap(double x, double y)
        {
            var point = new Point(x, y);
            var e = new GestureEventArgs(point);
            Guard(() =>
            {
                foreach (UIElement element in Hit(Application.Current.RootVisual, point) ?? new List<UIElement>())
                    element.RaiseTap(e);
            });
        }

        /// <summary>Runs every tick and completion due in the time, in time order.</summary>
        public static void Wait(double seconds)
        {
            long end = now + Ticks(seconds);
            Pending next;
            while ((next = queue.Where(pending => pending.At <= end).OrderBy(pending => pending.At).FirstOrDefault()) != null)
            {
                queue.Remove(next);
                now = next.At;
                Guard(next.Run);
            }
            now = end;
        }

        /// <summary>Returns to the page before, or closes the app on its first page and returns false.</summary>
        public static bool Back()
        {
            if (frame.CanGoBack)
            {
                Guard(frame.GoBack);
                return true;
            }
            Guard(PhoneApplicationService.Current.Close);
            queue.Clear();
            return false;
        }

        static long Ticks(double seconds) => (long)Math.Round(seconds * TimeSpan.TicksPerSecond);

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                var e = new ApplicationUnhandledExceptionEventArgs(exception);
                Application.Current.RaiseUnhandledException(e);
                if (!e.Handled)
                    throw;
            }
        }

        /// <summary>The path from the element hit at the point up to element, or null.</summary>
        static List<UIElement> Hit(UIElement element, Point point)
        {
            if (element == null || element.Visibility != Visibility.Visible)
                return null;
            foreach (UIElement kid in element.Kids.Reverse())
            {
                var path = Hit(kid, point);
                if (path != null)
                {
                    path.Add(element);
                    return path;
                }
            }
            // An element without Width and Height, such as a panel or a text, is hit through its kids alone.
            if (element is FrameworkElement area)
            {
                double top = area.Margin.Top + Canvas.GetTop(element);
                if (point.X >= area.Margin.Left && point.X < area.Margin.Left + area.Width && point.Y >= top && point.Y < top + area.Height)
                    return new List<UIElement> { element };
            }
            return null;
        }
    }
}
