// Stand-in for Windows.Phone.Devices.Notification (each vibration is printed) and Windows.UI.Popups
// (a dialog prints its text and returns as dismissed).
using System;
using System.Threading.Tasks;

namespace Windows.Phone.Devices.Notification
{
    public sealed class VibrationDevice
    {
        private static readonly VibrationDevice Default = new VibrationDevice();

        public static VibrationDevice GetDefault() => Default;

        public void Vibrate(TimeSpan duration) => Console.WriteLine($"vibrate: {duration.TotalMilliseconds} ms");
    }
}

namespace Windows.UI.Popups
{
    public sealed class MessageDialog
    {
        private readonly string content;

        public MessageDialog(string content) { this.content = content; }

        public Task ShowAsync()
        {
            Console.WriteLine($"dialog: {content}");
            return Task.CompletedTask;
        }
    }
}
