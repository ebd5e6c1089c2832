// ZXing's Windows Runtime names, handing on to the served ZXing.Net.
namespace ZXing
{
    public enum BitmapFormat { Unknown = 0 }

    public class BarcodeReader : BarcodeReaderGeneric
    {
        public Result Decode(byte[] rawRGB, int width, int height, BitmapFormat format)
            => base.Decode(rawRGB, width, height, (RGBLuminanceSource.BitmapFormat) format);
    }
}
