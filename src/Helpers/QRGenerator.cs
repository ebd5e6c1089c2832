/*
 * Turns a text string into a displayable QR code image: QRCoder encodes the text at
 * error-correction level M and renders it as bitmap bytes, which are copied into an in-memory
 * stream and decoded into a BitmapImage.
 */
using QRCoder;
using System.Threading.Tasks;
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Storage.Streams;
using Windows.UI.Xaml.Media.Imaging;
using SmartAccessKey.Common.Attributes;

namespace SmartAccessKey.Helpers
{
    [NullGuard(ValidationFlags.Arguments)]
    public static class QRGenerator
    {
        public static async Task<BitmapImage> CreateQRCodeByContentAsync(string contentString)
        {
            var bitmapImage = new BitmapImage();

            var qrGenerator = new QRCodeGenerator();

            var content = qrGenerator.CreateQrCode(contentString, QRCodeGenerator.ECCLevel.M);

            var qrCodeBitMap = new BitmapByteQRCode(content);

            // Each QR module is drawn 20 pixels wide, so the image grows with the module count the
            // content needs.
            var bitmapBytes = qrCodeBitMap.GetGraphic(20);

            using (var ms = new InMemoryRandomAccessStream())
            {
                using (var dataWriter = new DataWriter(ms.GetOutputStreamAt(0)))
                {
                    dataWriter.WriteBytes(bitmapBytes);

                    // The bytes are committed to the stream here, before the writer is disposed
                    // and the image reads them.
                    await dataWriter.StoreAsync();
                }

                await bitmapImage.SetSourceAsync(ms);
            }
            return bitmapImage;
        }
    }
}
