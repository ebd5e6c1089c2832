// Stand-in for the phone's shell: Windows.Phone.UI.Input (the hardware back button),
// Windows.Graphics.Display (orientation, portrait unless set) and Windows.UI.ViewManagement.
using System;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.Phone.UI.Input
{
    public sealed class BackPressedEventArgs
    {
        public bool Handled { get; set; }
    }

    public static class HardwareButtons
    {
        public static event EventHandler<BackPressedEventArgs> BackPressed;

        /// <summary>Stand-in only: the user presses back.</summary>
        public static void PressBack() => BackPressed?.Invoke(null, new BackPressedEventArgs());
    }
}

namespace Windows.Graphics.Display
{
    [Flags]
    public enum DisplayOrientations { None = 0, Landscape = 1, Portrait = 2, LandscapeFlipped = 4, PortraitFlipped = 8 }

    public sealed class DisplayInformation
    {
        private static readonly DisplayInformation Current = new DisplayInformation();

        public static DisplayOrientations AutoRotationPreferences { get; set; }

        /// <summary>Settable here: the stand-in phone is turned.</summary>
        public DisplayOrientations CurrentOrientation { get; set; } = DisplayOrientations.Portrait;

        public static DisplayInformation GetForCurrentView() => Current;
    }
}

namespace Windows.UI.ViewManagement
{
    public sealed class ApplicationView
    {
        private static readonly ApplicationView Current = new ApplicationView();

        /// <summary>
        /// Never raised in this stub, while the platform raises it when the window's visible bounds
        /// change.
        /// </summary>
        public event TypedEventHandler<ApplicationView, object> VisibleBoundsChanged;

        public static ApplicationView GetForCurrentView() => Current;
    }

    public sealed class StatusBar
    {
        private static readonly StatusBar Current = new StatusBar();

        public static StatusBar GetForCurrentView() => Current;

        /// <summary>
        /// Completes at once and hides nothing.
        /// </summary>
        public Task HideAsync() => Task.CompletedTask;
    }
}
