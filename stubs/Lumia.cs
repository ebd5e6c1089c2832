// Stand-in for Lumia.Imaging (the camera pipeline, not served here). While previewing, the camera source
// announces a frame every 200 ms when the camera sees a picture (Scene); the renderer draws that picture,
// scaled to fit and centred on white, into the WriteableBitmap's BGRA pixels.
using System;
using System.Threading;
using System.Threading.Tasks;
using StandIn;
using Windows.Media.Devices;
using Windows.Media.MediaProperties;
using Windows.UI.Xaml.Media.Imaging;

namespace Lumia.Imaging
{
    public interface IImageSize { }

    public sealed class CameraPreviewImageSource : IImageSize, IDisposable
    {
        private Timer frames;

        /// <summary>Stand-in only: what the back camera sees, or null.</summary>
        public static Bitmap Scene { get; set; }

        public event Action<IImageSize> PreviewFrameAvailable;

        public object VideoDeviceController { get; private set; }

        /// <summary>
        /// The camera id is ignored here, unlike Lumia.Imaging, which opens that camera.
        /// </summary>
        public Task InitializeAsync(string cameraId)
        {
            VideoDeviceController = new VideoDeviceController();
            return Task.CompletedTask;
        }

        public Task<VideoEncodingProperties> StartPreviewAsync()
        {
            frames = new Timer(_ =>
            {
                if (Scene != null)
                    PreviewFrameAvailable?.Invoke(this);
            }, null, 200, 200);
            // This stub always reports 1280 by 720; Lumia.Imaging reports the camera's own preview
            // format.
            return Task.FromResult(new VideoEncodingProperties { Width = 1280, Height = 720 });
        }

        public Task StopPreviewAsync()
        {
            frames?.Dispose();
            frames = null;
            return Task.CompletedTask;
        }

        public void Dispose() => StopPreviewAsync();
    }

    public sealed class WriteableBitmapRenderer
    {
        private readonly WriteableBitmap bitmap;

        /// <summary>
        /// The source is ignored: this stub draws the static Scene, while Lumia.Imaging renders the
        /// given source.
        /// </summary>
        public WriteableBitmapRenderer(CameraPreviewImageSource source, WriteableBitmap writeableBitmap) { bitmap = writeableBitmap; }

        public Task<WriteableBitmap> RenderAsync()
        {
            var scene = CameraPreviewImageSource.Scene;
            int width = bitmap.PixelWidth, height = bitmap.PixelHeight;
            var scale = Math.Min((double) width / scene.Width, (double) height / scene.Height);
            int left = (int) ((width - scene.Width * scale) / 2), top = (int) ((height - scene.Height * scale) / 2);
            for (var y = 0; y < height; y++)
            for (var x = 0; x < width; x++)
            {
                int sx = (int) ((x - left) / scale), sy = (int) ((y - top) / scale), to = (y * width + x) * 4;
                if (x >= left && y >= top && sx < scene.Width && sy < scene.Height)
                    Array.Copy(scene.Pixels, (sy * scene.Width + sx) * 4, bitmap.Pixels, to, 4);
                else
                    bitmap.Pixels[to] = bitmap.Pixels[to + 1] = bitmap.Pixels[to + 2] = bitmap.Pixels[to + 3] = 255;
            }
            return Task.FromResult(bitmap);
        }
    }
}
