using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Makes the pictures the voice engine takes from image files.
    /// </summary>
    public static class ImageSourceFactory
    {
        /// <summary>
        /// The picture of the file as a 24-bit RGB bitmap (the caller disposes it); null when the
        /// file is not a picture that can be read.
        /// </summary>
        public static Bitmap CreateRGB24Bitmap(string path)
        {
            try
            {
                using (var image = Image.FromFile(path))
                {
                    var bitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format24bppRgb);
                    using (var graphics = Graphics.FromImage(bitmap))
                    {
                        graphics.DrawImage(image, 0, 0, image.Width, image.Height);
                    }
                    return bitmap;
                }
            }
            catch (Exception ex) when (ex is OutOfMemoryException || ex is System.IO.IOException || ex is ArgumentException)
            {
                App.logger.ErrorFormat("Cannot read the picture {0}: {1}", path, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// A picture read whole at once, so its file is not held open, and frozen, so any thread
        /// may use it.
        /// </summary>
        public static System.Windows.Media.ImageSource FromUri(Uri uri)
        {
            var image = new System.Windows.Media.Imaging.BitmapImage();
            image.BeginInit();
            image.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
            image.UriSource = uri;
            image.EndInit();
            image.Freeze();
            return image;
        }
    }
}
