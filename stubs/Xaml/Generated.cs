// Stands in for what the XAML compiler generates from each .xaml file: InitializeComponent, which creates
// the named elements that code-behind uses and hooks the handlers that the markup names, and App's Main,
// which starts the stand-in phone.
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace SmartAccessKey
{
    partial class App
    {
        public static void Main(string[] args) => StandIn.Phone.Main(args, () => new App());

        public void InitializeComponent() { }
    }
}

namespace SmartAccessKey.Views
{
    partial class MainView
    {
        public void InitializeComponent() { }
    }

    partial class ProgressView
    {
        public void InitializeComponent() { }
    }

    partial class ScanQRCodeView
    {
        internal Image PreviewImage;
        internal Image GeneratedImage;

        public void InitializeComponent()
        {
            PreviewImage = new Image();
            GeneratedImage = new Image();
        }
    }
}

namespace SmartAccessKey.Views.UserControls
{
    partial class ControlFrame
    {
        internal RectangleGeometry DarkBackground;
        internal RectangleGeometry HighlightRectangle;
        internal Canvas QRCanvas;
        internal ProgressRing ProgressRing;

        public void InitializeComponent()
        {
            DarkBackground = new RectangleGeometry();
            HighlightRectangle = new RectangleGeometry();
            QRCanvas = new Canvas();
            ProgressRing = new ProgressRing { IsActive = true };
            Loaded += OnLoaded;
            SizeChanged += OnSizeChanged;
        }
    }
}
