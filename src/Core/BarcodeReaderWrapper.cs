/*
 * Shows a live back-camera preview inside an Image element and decodes barcodes from its frames.
 * When the element is attached, InitScanningProcess finds a back-panel camera and starts its
 * preview. Each preview frame goes to OnPreviewFrameAvailable, which renders it into a
 * WriteableBitmap shown by the Image and hands a pixel copy to Decode. Decode runs the ZXing
 * reader on a worker thread and raises ValueChanged for non-blank text. Focus is requested by a
 * one-second timer and by taps, but only once initialization completes. Removing the element runs
 * Clean, which detaches handlers, stops the preview and resets state.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;
using System.Threading.Tasks;
using Windows.Devices.Enumeration;
using Windows.Foundation;
using Windows.Media.Devices;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media.Imaging;
using GalaSoft.MvvmLight.Threading;
using Lumia.Imaging;
using SmartAccessKey.Core.ElementWrapper;
using SmartAccessKey.Models;
using ZXing;
using ZXing.Common;

namespace SmartAccessKey.Core
{
    public class BarcodeReaderWrapper : ControlWrapperBase<Image>
    {
        /// <summary>
        /// Shared by every Decode call; the decoding flag lets only one call use it at a time.
        /// </summary>
        private readonly BarcodeReader reader;
        private Image previewImage;
        private DispatcherTimer timer;
        private VideoDeviceController videoDevice;

        private CameraPreviewImageSource cameraPreviewImageSource;
        /// <summary>
        /// Holds 0 or 1 and is swapped atomically in Decode. A frame that arrives while another is
        /// decoding is skipped, not queued.
        /// </summary>
        private int decoding;
        private bool focusing;
        /// <summary>
        /// Set only at the end of InitScanningProcess, after focus and exposure are configured.
        /// Focus does nothing before then, and Clean clears it again.
        /// </summary>
        private bool initialized;
        private bool isRendering;
        /// <summary>
        /// Size of the bitmap that frames are rendered into, and the dimensions passed to the
        /// decoder. Width is fixed at 640 and height follows the preview's aspect ratio.
        /// </summary>
        private double height;
        private double width;

        private WriteableBitmap writeableBitmap;
        private WriteableBitmapRenderer writeableBitmapRenderer;

        /// <summary>
        /// Raised with a null sender on the worker thread that ran the decode, not on the UI
        /// thread.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs<string>> ValueChanged;

        public BarcodeReaderWrapper()
        {
            reader = new BarcodeReader
            {
                AutoRotate = true,
                Options = new DecodingOptions {TryHarder = true}
            };
        }

        protected override void OnElementAdded(Image element)
        {
            base.OnElementAdded(element);

            previewImage = element;

            // InitScanningProcess is async void, so this returns before the camera is ready. The
            // bitmap, the frame handler and the tap handler are attached later, as its awaits
            // complete.
            InitScanningProcess();
        }

        protected override void OnElementRemoved(Image element)
        {
            base.OnElementRemoved(element);

            // Clean is async void too, so the preview may still be stopping when this returns.
            Clean();
        }

        private void OnValueChanged(string value)
        {
            ValueChanged?.Invoke(null, new ValueChangedEventArgs<string>(value));
        }

        private void TimerOnTick(object sender, object o)
        {
            Focus();
        }

        private async void OnPreviewFrameAvailable(IImageSize args)
        {
            // Frames that arrive while one is rendered and decoded are dropped, so renders never
            // overlap.
            if (isRendering)
                return;

            isRendering = true;
            try
            {
                // Each frame is rendered into the shared WriteableBitmap, shown by invalidating it on
                // the UI thread, and copied out, so decoding works on a snapshot rather than the live
                // bitmap.
                var bitmap = await writeableBitmapRenderer.RenderAsync();
                await DispatcherHelper.RunAsync(bitmap.Invalidate);
                var rawRgb = bitmap.PixelBuffer.ToArray();
                await Decode(rawRgb, BitmapFormat.Unknown);
            }
            catch
            {
                // ignored
            }
            finally
            {
                isRendering = false;
            }
        }

        private async Task Decode(byte[] rawRgb, BitmapFormat bitmapFormat)
        {
            await Task.Run(() =>
            {
                // Exchange both claims the flag and reports whether it was already held. If
                // another decode holds it, this frame is dropped.
                if (Interlocked.Exchange(ref decoding, 1) == 1)
                    return;

                // The dimensions must match the bitmap the bytes were copied from, which
                // InitScanningProcess sized to width by height.
                var result = reader.Decode(rawRgb, (int) width, (int) height, bitmapFormat);
                // A null result or blank text raises nothing.
                if (!string.IsNullOrWhiteSpace(result?.Text))
                    OnValueChanged(result.Text);

                decoding = 0;
            });
        }

        private async void Focus()
        {
            // The focusing flag keeps timer ticks and taps from starting overlapping focus
            // sequences.
            if (focusing || !initialized || videoDevice == null || !videoDevice.FocusControl.Supported)
                return;

            try
            {
                focusing = true;
                await videoDevice.FocusControl.LockAsync();
                await videoDevice.FocusControl.FocusAsync();
                await videoDevice.FocusControl.UnlockAsync();
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                // Reset even when Clean disposed the camera mid-sequence and the exception was
                // swallowed, so later requests are not blocked.
                focusing = false;
            }
        }

        private void OnPreviewImageTapped(object sender, TappedRoutedEventArgs e)
        {
            Focus();
        }

        private async void InitScanningProcess()
        {
            // Picks the first camera reporting a back panel; without one there is nothing to scan
            // with, and the preview stays empty.
            var camera = (await DeviceInformation.FindAllAsync(DeviceClass.VideoCapture))
                .FirstOrDefault(x => x.EnclosureLocation != null &&
                                     x.EnclosureLocation.Panel == Windows.Devices.Enumeration.Panel.Back)?.Id;
            if (camera == null)
                return;

            cameraPreviewImageSource = new CameraPreviewImageSource();
            await cameraPreviewImageSource.InitializeAsync(camera);
            var previewVideoEncodingProperties = await cameraPreviewImageSource.StartPreviewAsync();
            width = 640;
            // Keeps the preview's aspect ratio. For example, a 1280x720 preview gives 640/1280 =
            // 0.5, and 0.5 * 720 = 360, so frames are 640x360.
            height = (width/previewVideoEncodingProperties.Width)*previewVideoEncodingProperties.Height;
            writeableBitmap = new WriteableBitmap((int) width, (int) height);
            previewImage.Tapped += OnPreviewImageTapped;
            previewImage.Source = writeableBitmap;
            writeableBitmapRenderer = new WriteableBitmapRenderer(cameraPreviewImageSource, writeableBitmap);
            cameraPreviewImageSource.PreviewFrameAvailable += OnPreviewFrameAvailable;

            videoDevice = (VideoDeviceController) cameraPreviewImageSource.VideoDeviceController;
            // The timer starts only when focus is supported. Without it, focusing happens only on
            // taps, which Focus rejects by its own Supported check.
            if (videoDevice.FocusControl.Supported)
            {
                var settings = new FocusSettings
                {
                    AutoFocusRange = AutoFocusRange.Macro,
                    Mode = FocusMode.Auto,
                    WaitForFocus = false,
                    DisableDriverFallback = false
                };
                
                videoDevice.FocusControl.Configure(settings);
                InitTimer();
            }

            await videoDevice.ExposureControl.SetAutoAsync(true);
            initialized = true;
        }

        private void InitTimer()
        {
            timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(1)
            };

            timer.Tick += TimerOnTick;
            timer.Start();
        }

        private async void Clean()
        {
            if (timer != null)
            {
                timer.Tick -= TimerOnTick;
                timer.Stop();
            }

            if (cameraPreviewImageSource != null)
            {
                // Unsubscribing first stops new frames from being rendered into the bitmap that is
                // about to be released.
                cameraPreviewImageSource.PreviewFrameAvailable -= OnPreviewFrameAvailable;
            }

            if (previewImage != null)
            {
                previewImage.Tapped -= OnPreviewImageTapped;
                previewImage.Source = null;
            }

            if (cameraPreviewImageSource != null)
            {
                await cameraPreviewImageSource.StopPreviewAsync();
                cameraPreviewImageSource.Dispose();
                // Nulling the source lets a repeated Clean skip the stop and dispose.
                cameraPreviewImageSource = null;
            }
            writeableBitmap = null;
            initialized = false;
        }

        private async void DecodeCurrentFrame()
        {
            // Decodes whatever the shared bitmap last held, and so needs InitScanningProcess to
            // have created it.
            var rawRgb = writeableBitmap.PixelBuffer.ToArray();
            await Decode(rawRgb, BitmapFormat.Unknown);
        }
    }
}
