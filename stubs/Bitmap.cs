// BMP reading for the stand-ins (the camera's picture and BitmapImage): uncompressed 24 and 32 bit.
using System;

namespace StandIn
{
    public sealed class Bitmap
    {
        private Bitmap(int width, int height, byte[] pixels) { Width = width; Height = height; Pixels = pixels; }

        public int Width { get; }
        public int Height { get; }

        /// <summary>BGRA bytes, four a pixel, row by row from the top.</summary>
        public byte[] Pixels { get; }

        public static Bitmap Read(byte[] file)
        {
            if (file.Length < 54 || file[0] != 'B' || file[1] != 'M')
                throw new FormatException("not a BMP file");
            int offset = BitConverter.ToInt32(file, 10), width = BitConverter.ToInt32(file, 18), height = BitConverter.ToInt32(file, 22);
            int bitsPerPixel = BitConverter.ToInt16(file, 28), compression = BitConverter.ToInt32(file, 30);
            // Compression 3 (bit fields) is read as BGRA, the layout that 32-bit files use.
            if ((bitsPerPixel != 24 && bitsPerPixel != 32) || !(compression == 0 || (compression == 3 && bitsPerPixel == 32)))
                throw new FormatException($"unsupported BMP: {bitsPerPixel} bit, compression {compression}");
            var topDown = height < 0;
            height = Math.Abs(height);
            int bytesPerPixel = bitsPerPixel / 8, stride = (width * bytesPerPixel + 3) & ~3;
            var pixels = new byte[width * height * 4];
            for (var y = 0; y < height; y++)
            {
                var row = offset + (topDown ? y : height - 1 - y) * stride;
                for (var x = 0; x < width; x++)
                {
                    int from = row + x * bytesPerPixel, to = (y * width + x) * 4;
                    pixels[to] = file[from];
                    pixels[to + 1] = file[from + 1];
                    pixels[to + 2] = file[from + 2];
                    pixels[to + 3] = bytesPerPixel == 4 ? file[from + 3] : (byte) 255;
                }
            }
            return new Bitmap(width, height, pixels);
        }
    }
}
