// Stand-in for Windows.UI.Xaml and the namespaces below it: an object model with no rendering. Layout is
// one stand-in call, FrameworkElement.Layout; the Frame prints each page it shows.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel.Activation;
using Windows.Foundation;
using Windows.UI.Core;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Navigation;

namespace Windows.UI.Xaml
{
    public enum Visibility { Visible = 0, Collapsed = 1 }

    public class RoutedEventArgs : EventArgs { }

    public sealed class SizeChangedEventArgs : RoutedEventArgs { }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) { DefaultValue = defaultValue; }
        public object DefaultValue { get; }
    }

    public sealed class DependencyProperty
    {
        private DependencyProperty(PropertyMetadata metadata) { Metadata = metadata; }
        internal PropertyMetadata Metadata { get; }

        /// <summary>
        /// The name, property type and owner type are ignored here, and only the default metadata
        /// is kept; the platform registers the property under its name and owner.
        /// </summary>
        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
            => new DependencyProperty(defaultMetadata);
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty dp) => values.TryGetValue(dp, out var value) ? value : dp.Metadata?.DefaultValue;

        public void SetValue(DependencyProperty dp, object value) => values[dp] = value;
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public event TappedEventHandler Tapped;
    }

    public class FrameworkElement : UIElement
    {
        private bool loaded;

        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public double ActualWidth { get; private set; }
        public double ActualHeight { get; private set; }

        public event RoutedEventHandler Loaded;
        public event SizeChangedEventHandler SizeChanged;
        public event EventHandler<object> LayoutUpdated;

        /// <summary>
        /// Stand-in only: lays the element out at a size. The first layout loads it; then SizeChanged and
        /// LayoutUpdated are raised.
        /// </summary>
        public void Layout(double width, double height)
        {
            ActualWidth = width;
            ActualHeight = height;
            if (!loaded)
            {
                loaded = true;
                Loaded?.Invoke(this, new RoutedEventArgs());
            }
            SizeChanged?.Invoke(this, new SizeChangedEventArgs());
            LayoutUpdated?.Invoke(this, null);
        }
    }

    public class ResourceDictionary : Dictionary<object, object> { }

    public class Application
    {
        public Application() { Current = this; }

        public static Application Current { get; private set; }

        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        protected virtual void OnLaunched(LaunchActivatedEventArgs args) { }

        protected virtual void OnActivated(IActivatedEventArgs args) { }

        /// <summary>Stand-in only: the phone starts or activates the app.</summary>
        public void Activate(IActivatedEventArgs args)
        {
            if (args is LaunchActivatedEventArgs launch) OnLaunched(launch);
            else OnActivated(args);
        }
    }

    public sealed class Window
    {
        public static Window Current { get; } = new Window();

        public CoreDispatcher Dispatcher { get; } = new CoreDispatcher();

        public UIElement Content { get; set; }

        /// <summary>
        /// Empty in this stub; on the platform Activate brings the window to the foreground and
        /// gives it focus.
        /// </summary>
        public void Activate() { }
    }

    /// <summary>Ticks on the UI thread.</summary>
    public class DispatcherTimer
    {
        private Timer timer;

        public TimeSpan Interval { get; set; }

        public event EventHandler<object> Tick;

        public void Start()
        {
            var dispatcher = Window.Current.Dispatcher;
            timer ??= new Timer(_ => dispatcher.RunAsync(() => Tick?.Invoke(this, null)));
            timer.Change(Interval, Interval);
        }

        public void Stop() => timer?.Change(Timeout.Infinite, Timeout.Infinite);
    }

    public static class VisualStateManager
    {
        /// <summary>
        /// Always records the state and returns true here, whatever the name; the platform returns
        /// false when the control has no visual state of that name.
        /// </summary>
        public static bool GoToState(Control control, string stateName, bool useTransitions)
        {
            control.VisualState = stateName;
            return true;
        }
    }
}

namespace Windows.UI.Xaml.Controls
{
    public class Control : FrameworkElement
    {
        public object DefaultStyleKey { get; set; }

        /// <summary>Stand-in only: the state that VisualStateManager last went to.</summary>
        public string VisualState { get; internal set; }
    }

    public class UserControl : Control { }

    public class Page : UserControl
    {
        protected internal virtual void OnNavigatedTo(NavigationEventArgs e) { }

        protected internal virtual void OnNavigatedFrom(NavigationEventArgs e) { }
    }

    /// <summary>Shows one page at a time and keeps the pages before it; prints "page: Name" for each shown.</summary>
    public class Frame : Control
    {
        private readonly Stack<Type> backStack = new Stack<Type>();

        public object Content { get; private set; }

        public bool CanGoBack => backStack.Count > 0;

        /// <summary>
        /// The parameter is ignored and true is always returned; on the platform the parameter
        /// reaches the page through NavigationEventArgs.Parameter.
        /// </summary>
        public bool Navigate(Type sourcePageType, object parameter = null)
        {
            if (Content != null)
                backStack.Push(Content.GetType());
            Show(sourcePageType);
            return true;
        }

        public void GoBack()
        {
            if (CanGoBack)
                Show(backStack.Pop());
        }

        private void Show(Type sourcePageType)
        {
            var page = (Page) Activator.CreateInstance(sourcePageType);
            var e = new NavigationEventArgs();
            (Content as Page)?.OnNavigatedFrom(e);
            Content = page;
            Console.WriteLine($"page: {sourcePageType.Name}");
            page.OnNavigatedTo(e);
        }
    }

    public class Image : FrameworkElement
    {
        public Windows.UI.Xaml.Media.ImageSource Source { get; set; }
    }

    public class ProgressRing : Control
    {
        public bool IsActive { get; set; }
    }

    public class Canvas : FrameworkElement { }
}

namespace Windows.UI.Xaml.Controls.Primitives
{
    /// <summary>Named by a using only.</summary>
    public class Popup : FrameworkElement { }
}

namespace Windows.UI.Xaml.Data
{
    /// <summary>Named by a using only.</summary>
    public class Binding { }
}

namespace Windows.UI.Xaml.Shapes
{
    /// <summary>Named by a using only.</summary>
    public class Rectangle : FrameworkElement { }
}

namespace Windows.UI.Xaml.Media.Animation
{
    /// <summary>Named by a using only.</summary>
    public class Storyboard { }
}

namespace Windows.UI.Xaml.Input
{
    public sealed class TappedRoutedEventArgs : RoutedEventArgs { }

    public delegate void TappedEventHandler(object sender, TappedRoutedEventArgs e);
}

namespace Windows.UI.Xaml.Navigation
{
    /// <summary>
    /// Carries nothing in this stub, while the platform's arguments give the page type, the
    /// parameter and the navigation mode.
    /// </summary>
    public sealed class NavigationEventArgs : EventArgs { }
}

namespace Windows.UI.Xaml.Media
{
    public class ImageSource : DependencyObject { }

    public sealed class RectangleGeometry : DependencyObject
    {
        public Rect Rect { get; set; }
    }
}

namespace Windows.UI.Xaml.Media.Imaging
{
    /// <summary>Pixels are kept as BGRA bytes, four a pixel, row by row from the top.</summary>
    public class BitmapSource : ImageSource
    {
        public int PixelWidth { get; protected set; }
        public int PixelHeight { get; protected set; }

        /// <summary>Stand-in only: the pixels.</summary>
        public byte[] Pixels { get; protected set; }
    }

    public sealed class BitmapImage : BitmapSource
    {
        /// <summary>Decodes the BMP that the stream holds.</summary>
        public Task SetSourceAsync(Windows.Storage.Streams.InMemoryRandomAccessStream streamSource)
        {
            var bitmap = StandIn.Bitmap.Read(streamSource.Data.ToArray());
            (PixelWidth, PixelHeight, Pixels) = (bitmap.Width, bitmap.Height, bitmap.Pixels);
            return Task.CompletedTask;
        }
    }

    public sealed class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            (PixelWidth, PixelHeight, Pixels) = (pixelWidth, pixelHeight, new byte[pixelWidth * pixelHeight * 4]);
        }

        public Windows.Storage.Streams.IBuffer PixelBuffer => System.Runtime.InteropServices.WindowsRuntime.WindowsRuntimeBufferExtensions.AsBuffer(Pixels);

        /// <summary>Stand-in only: the pixels on screen, as they were at the last Invalidate.</summary>
        public byte[] Shown { get; private set; }

        /// <summary>Puts the pixels on screen; like the platform, only on the UI thread.</summary>
        public void Invalidate()
        {
            if (!Window.Current.Dispatcher.HasThreadAccess)
                throw new InvalidOperationException("The application called an interface that was marshalled for a different thread.");
            Shown = (byte[]) Pixels.Clone();
        }
    }
}
