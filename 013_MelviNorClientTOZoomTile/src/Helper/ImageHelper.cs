using System.IO;
using System.Windows.Media.Imaging;

namespace MelviNor.Client.TOZoomTile.Helper
{
    /// <summary>
    /// Loads and builds bitmaps as frozen BitmapSource objects so they can be handed to another
    /// thread.
    /// </summary>
    internal static class ImageHelper
    {
        public static BitmapSource LoadImage(string path, string encryptionKey)
        {
            BitmapSource img;
            using (var imgStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The decrypted stream is read from the start, so its position is reset after
                // decryption.
                Stream decryptedStream = imgStream.ToDecrypt(encryptionKey);
                if (ReferenceEquals(decryptedStream, imgStream))
                {
                    var copy = new MemoryStream();
                    imgStream.Position = 0;
                    imgStream.CopyTo(copy);
                    decryptedStream = copy;
                }
                decryptedStream.Position = 0;

                // The bitmap is built while the file stream is still open; the returned image
                // holds the decrypted stream, not the file.
                img = CreateImage(decryptedStream);
            }
            return img;
        }

        public static BitmapSource CreateImage(Stream stream)
        {
            var image = new BitmapImage();
            image.BeginInit();

            // DelayCreation with CacheOption None leaves decoding until first use, so the stream
            // must stay readable after this method returns.
            image.CreateOptions = BitmapCreateOptions.DelayCreation | BitmapCreateOptions.IgnoreColorProfile;
            image.CacheOption = BitmapCacheOption.None;
            image.StreamSource = stream;

            image.EndInit();
            // Freezing makes the image read-only and usable from threads other than the one that
            // created it.
            image.Freeze();

            return image;
        }

        /// <summary>
        /// Creates a dummy bitmap given a width and height, with a red border on a white background.
        /// </summary>
        private static BitmapSource CreateDummyBitmapSource(int width, int height)
        {
            var dpi = 96;

            // Four bytes per pixel in BGRA order, e.g. 10x10 gives 400 bytes.
            var data = new byte[width * height * 4];
            byte tPixel = 0xFF;

            // Fill array to create a red border on white background:
            var len = width * height * 4;
            for (var i = 0; i < len; i += 4)
            {
                // BGRA format
                byte blue = tPixel;
                byte green = tPixel;
                byte red = 0xFF;
                byte alpha = 0xFF;

                // Border the image in red.
                var j = i / 4;
                var x = j % width;
                var y = j / width;
                // Pixels within 5 of the left or top edge are red; on the right and bottom the
                // test is strict, so only 4 columns or rows are red there.
                if (x < 5 || y < 5 || x > width - 5 || y > height - 5)
                {
                    data[i] = 0x00;         // blue
                    data[i + 1] = 0x00;     // green
                    data[i + 2] = red;      // red
                    data[i + 3] = alpha;    // alpha
                    continue;
                }

                // else fill the image with white
                data[i] = blue;       // blue
                data[i + 1] = green;  // green
                data[i + 2] = red;    // red
                data[i + 3] = alpha;  // alpha
            }

            // The stride is the number of bytes used for each pixel times the number of pixels per row.
            var stride = (width * System.Windows.Media.PixelFormats.Pbgra32.BitsPerPixel + 7) / 8;

            // For Pbgra32 the stride is width * 4, e.g. 10 pixels give 40 bytes per row.
            var result = BitmapSource.Create(
                width, height,
                dpi, dpi,
                System.Windows.Media.PixelFormats.Pbgra32,
                null,
                data,
                stride);

            // Must be marked Freeze()d to cross thread boundaries
            result.Freeze();
            return result;
        }
    }
}
