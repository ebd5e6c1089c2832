/*
 * Draws a scanning frame: a dark backdrop covering the control with a square highlight centered
 * inside it, sized 300 in portrait and 250 otherwise. Loading and every size change call
 * RedrawGeometryGroup, which waits for layout and then recomputes the rectangles, the canvas size
 * and the RectSideLength dependency property. Only the load path starts the "Animate" visual
 * state.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Graphics.Display;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using SmartAccessKey.Common;
using SmartAccessKey.Helpers;
using Windows.UI.Xaml.Shapes;

namespace SmartAccessKey.Views.UserControls
{
    public sealed partial class ControlFrame : UserControl
    {
        /// <summary>
        /// Loadly is the first draw and also starts the animation; Forcely only redraws the
        /// geometry.
        /// </summary>
        public enum RedrawMode { Loadly, Forcely }

        public ControlFrame()
        {
            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e) => RedrawGeometryGroup(RedrawMode.Loadly);

        public double RectSideLength
        {
            get { return (double)GetValue(RectSideLengthProp); }
            set { SetValue(RectSideLengthProp, value); }
        }

        public Visibility LiveLineVisibility
        {
            get { return (Visibility)GetValue(LiveLineVisibilityProp); }
            set { SetValue(LiveLineVisibilityProp, value); }
        }
        /// <summary>
        /// The default is read from the orientation once, when the static field is initialized;
        /// later rotations reach the property only through RedrawGeometryGroup.
        /// </summary>
        public static readonly DependencyProperty RectSideLengthProp =
            DependencyProperty.RegisterAttached("RectSideLength", typeof(double),
                typeof(ControlFrame), new PropertyMetadata(GetHighlightRectSizeDependsOnOrientation.Height));

        public static readonly DependencyProperty LiveLineVisibilityProp =
            DependencyProperty.RegisterAttached("LiveLineVisibility", typeof(Visibility),
                typeof(ControlFrame), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Evaluated on every access; only exactly Portrait yields 300, so PortraitFlipped and
        /// landscape orientations get 250.
        /// </summary>
        private static Size GetHighlightRectSizeDependsOnOrientation
            =>
                (DisplayInformation.GetForCurrentView().CurrentOrientation == DisplayOrientations.Portrait)
                    ? new Size(300, 300)
                    : new Size(250, 250);

        public async void RedrawGeometryGroup(RedrawMode redrawMode)
        {
            // Waiting for layout gives ActualWidth and ActualHeight their final values before they
            // are used below.
            await FrameworkElementExtensions.WaitForLayoutUpdateAsync(this);
            var heightWidth = GetHighlightRectSizeDependsOnOrientation.Height;
            RectSideLength = heightWidth;
            // Centers the square, e.g. a width of 400 with a side of 300 gives a left edge of 50.
            var highlightLeft = (ActualWidth - heightWidth) / 2;
            var highlightTop = (ActualHeight - heightWidth) / 2;
            ProgressRing.IsActive = false;
            HighlightRectangle.Rect = new Rect(new Point(highlightLeft, highlightTop), GetHighlightRectSizeDependsOnOrientation);
            DarkBackground.Rect = new Rect(new Point(), new Size(ActualWidth, ActualHeight));
            QRCanvas.Width = QRCanvas.Height = heightWidth;
            // Resizes skip this, so the animation is not replayed.
            if (redrawMode == RedrawMode.Loadly)
                VisualStateManager.GoToState(this, "Animate", false);
        }
        
        private void OnSizeChanged(object sender, SizeChangedEventArgs e) => RedrawGeometryGroup(RedrawMode.Forcely);
    }
}
