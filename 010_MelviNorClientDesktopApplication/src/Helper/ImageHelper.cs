/*
 * Resizes GDI+ images, grabs screen regions into WPF bitmap sources and applies EXIF orientation
 * in place. ResizeImage stretches to an exact size, while ResizeImageWithSize fits inside a box
 * and keeps the aspect ratio. Both capture methods follow one sequence: take the desktop window's
 * DC, make a compatible memory DC and bitmap, blit into it, restore and free the DCs, convert the
 * bitmap to a BitmapSource, then delete the native bitmap in finally. Failures there are logged
 * and return null.
 */
using Microsoft.DwayneNeed.Win32;
using System;
using System.Linq;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Drawing.Imaging;
using MelviNor.Client.UIFramework.Utilities;

namespace MelviNor.Client.Desktop.Application.Helper
{
	public static class ImageHelper
	{
		private const Int32 exifOrientationID = 0x0112;
		/// <summary>
		/// Stretches the whole source onto width × height, so the aspect ratio is not kept; the
		/// source DPI is copied to the result.
		/// </summary>
		public static Bitmap ResizeImage(Image image, int width, int height)
		{
			var destRect = new Rectangle(0, 0, width, height);
			var destImage = new Bitmap(width, height);

			destImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

			using (var graphics = Graphics.FromImage(destImage))
			{
				graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
				graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
				graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
				graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
				graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

				using (var wrapMode = new ImageAttributes())
				{
					// TileFlipXY mirrors the source past its edges, so bicubic sampling at the
					// border reads mirrored pixels rather than empty ones.
					wrapMode.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
					graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, System.Drawing.GraphicsUnit.Pixel, wrapMode);
				}
			}

			return destImage;
		}
		public static BitmapSource CaptureDesktop(System.Drawing.Rectangle desktopSize)
		{
			// An empty rectangle returns null before any native handle is taken.
			if (desktopSize == System.Drawing.Rectangle.Empty) return null;

			BitmapSource desktopImage = null;
			IntPtr hBitmap = IntPtr.Zero;

			try
			{
				var hWnd = WinApi.GetDesktopWindow();
				var hdcSrc = WinApi.GetWindowDC(hWnd);
				var hdcDest = NativeMethods.CreateCompatibleDC(hdcSrc);

				hBitmap = NativeMethods.CreateCompatibleBitmap(hdcSrc, desktopSize.Width, desktopSize.Height);
				var hOld = NativeMethods.SelectObject(hdcDest, hBitmap);
				// CAPTUREBLT also copies layered windows lying over the region.
				NativeMethods.BitBlt(hdcDest, 0, 0, desktopSize.Width, desktopSize.Height, hdcSrc,
				  desktopSize.Location.X, desktopSize.Location.Y, Gdi32.ROP.SRCCOPY | Gdi32.ROP.CAPTUREBLT);
				NativeMethods.SelectObject(hdcDest, hOld);
				NativeMethods.DeleteDC(hdcDest);
				NativeMethods.ReleaseDC(hWnd, hdcSrc);

				desktopImage = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
			}
			catch (Exception ex)
			{
				App.logger.ErrorFormat("ImageHelper Failed to capture desktop image. {0} \r\n\t\t\t {1}", ex.Message, ex.StackTrace);
			}
			finally
			{
				// Runs on success and on failure; hBitmap is still IntPtr.Zero if it was never
				// created.
				WinApi.DeleteObject(hBitmap);
			}

			return desktopImage;
		}

		/// <summary>
		/// Scales the whole desktopSize region into a thumbnailSize bitmap, with no empty-rectangle
		/// check. Example: 1920 × 1080 into 320 × 180 shrinks by 6 on each axis.
		/// </summary>
		public static BitmapSource CaptureDesktopThumbnail(System.Drawing.Rectangle desktopSize, System.Drawing.Size thumbnailSize)
		{
			BitmapSource desktopImage = null;
			IntPtr hBitmap = IntPtr.Zero;

			try
			{
				var hWnd = WinApi.GetDesktopWindow();
				var hdcSrc = WinApi.GetWindowDC(hWnd);
				var hdcDest = NativeMethods.CreateCompatibleDC(hdcSrc);

				hBitmap = NativeMethods.CreateCompatibleBitmap(hdcSrc, thumbnailSize.Width, thumbnailSize.Height);
				var hOld = NativeMethods.SelectObject(hdcDest, hBitmap);
				// COLORONCOLOR drops pixels instead of blending them, which is quick but can
				// alias.
				WinApi.SetStretchBltMode(hdcDest, WinApi.StretchBltMode.COLORONCOLOR);
				WinApi.StretchBlt(hdcDest, 0, 0, thumbnailSize.Width, thumbnailSize.Height, hdcSrc,
				  desktopSize.Location.X, desktopSize.Location.Y, desktopSize.Width, desktopSize.Height, WinApi.TernaryRasterOperations.SRCCOPY | WinApi.TernaryRasterOperations.CAPTUREBLT);
				NativeMethods.SelectObject(hdcDest, hOld);
				NativeMethods.DeleteDC(hdcDest);
				NativeMethods.ReleaseDC(hWnd, hdcSrc);

				desktopImage = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
			}
			catch (Exception ex)
			{
				App.logger.ErrorFormat("ImageHelper Failed to capture desktop image. {0} \r\n\t\t\t {1}", ex.Message, ex.StackTrace);
			}
			finally
			{
				WinApi.DeleteObject(hBitmap);
			}

			return desktopImage;
		}

		/// <summary>
		/// Scales by the smaller ratio so the result fits in maxWidth × maxHeight. Example: 1000 ×
		/// 500 into 200 × 200 gives ratios 0.2 and 0.4, so 200 × 100. Ratios above 1 enlarge, and
		/// the int casts truncate.
		/// </summary>
		public static Image ResizeImageWithSize(Image image, double maxWidth, double maxHeight)
		{
			var ratioX = maxWidth / image.Width;
			var ratioY = maxHeight / image.Height;
			var ratio = Math.Min(ratioX, ratioY);

			var newWidth = (int)(image.Width * ratio);
			var newHeight = (int)(image.Height * ratio);

			var newImage = new Bitmap(newWidth, newHeight);
			using (Graphics gr = Graphics.FromImage(newImage))
			{
				gr.DrawImage(image, 0, 0, newWidth, newHeight);
			}
			return newImage;
		}

		private static ImageCodecInfo GetEncoderInfo(String mimeType)
		{
			int j;
			ImageCodecInfo[] encoders;
			encoders = ImageCodecInfo.GetImageEncoders();
			for (j = 0; j < encoders.Length; ++j)
			{
				if (encoders[j].MimeType == mimeType)
					return encoders[j];
			}
			return null;
		}

		public static void ExifRotate(this Image img)
		{
			if (!img.PropertyIdList.Contains(exifOrientationID))
				return;

			var prop = img.GetPropertyItem(exifOrientationID);
			int val = BitConverter.ToUInt16(prop.Value, 0);
			var rotFlip = RotateFlipType.RotateNoneFlipNone;

			// Values 3 and 4 turn 180°, 5 and 6 turn 90°, 7 and 8 turn 270°; 1 and unknown values
			// stay unrotated.
			switch (val)
			{
				case 3:
				case 4:
					rotFlip = RotateFlipType.Rotate180FlipNone;
					break;
				case 5:
				case 6:
					rotFlip = RotateFlipType.Rotate90FlipNone;
					break;
				case 7:
				case 8:
					rotFlip = RotateFlipType.Rotate270FlipNone;
					break;
				default:
					rotFlip = RotateFlipType.RotateNoneFlipNone;
					break;
			}

			// Mirrored orientations add a horizontal flip, and OR with FlipX picks the matching
			// member; for example, 5 gives Rotate90FlipX.
			if (val == 2 || val == 4 || val == 5 || val == 7)
				rotFlip |= RotateFlipType.RotateNoneFlipX;

			if (rotFlip != RotateFlipType.RotateNoneFlipNone)
				img.RotateFlip(rotFlip);
		}
	}
}
