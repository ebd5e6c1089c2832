// Stand-in for the phone's camera: Windows.Devices.Enumeration (one video capture device, on the back
// panel), Windows.Media.Devices (its controller, with focus control supported) and
// Windows.Media.MediaProperties.
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Media.Devices;

namespace Windows.Devices.Enumeration
{
    public enum DeviceClass { All = 0, VideoCapture = 3 }

    public enum Panel { Unknown = 0, Front = 1, Back = 2 }

    public sealed class EnclosureLocation
    {
        public Panel Panel { get; internal set; }
    }

    public sealed class DeviceInformation
    {
        public string Id { get; private set; }
        public EnclosureLocation EnclosureLocation { get; private set; }

        /// <summary>
        /// Gives one fixed back-panel camera for VideoCapture and an empty list for any other
        /// class, where the platform enumerates the actual devices.
        /// </summary>
        public static Task<IReadOnlyList<DeviceInformation>> FindAllAsync(DeviceClass deviceClass)
            => Task.FromResult<IReadOnlyList<DeviceInformation>>(deviceClass == DeviceClass.VideoCapture
                ? new[] { new DeviceInformation { Id = "camera-back", EnclosureLocation = new EnclosureLocation { Panel = Panel.Back } } }
                : new DeviceInformation[0]);
    }
}

namespace Windows.Media.MediaProperties
{
    public sealed class VideoEncodingProperties
    {
        public uint Width { get; internal set; }
        public uint Height { get; internal set; }
    }
}

namespace Windows.Media.Devices
{
    public enum AutoFocusRange { FullRange = 0, Macro = 1, Normal = 2 }

    public enum FocusMode { Auto = 0, Single = 1, Continuous = 2, Manual = 3 }

    public sealed class FocusSettings
    {
        public AutoFocusRange? AutoFocusRange { get; set; }
        public FocusMode Mode { get; set; }
        public bool WaitForFocus { get; set; }
        public bool DisableDriverFallback { get; set; }
    }

    public sealed class FocusControl
    {
        public bool Supported => true;
        /// <summary>
        /// Ignores its settings here, and every focus call completes at once without focusing;
        /// Supported is always true.
        /// </summary>
        public void Configure(FocusSettings settings) { }
        public Task LockAsync() => Task.CompletedTask;
        public Task FocusAsync() => Task.CompletedTask;
        public Task UnlockAsync() => Task.CompletedTask;
    }

    public sealed class ExposureControl
    {
        public Task SetAutoAsync(bool value) => Task.CompletedTask;
    }

    public sealed class VideoDeviceController
    {
        public FocusControl FocusControl { get; } = new FocusControl();
        public ExposureControl ExposureControl { get; } = new ExposureControl();
    }
}
