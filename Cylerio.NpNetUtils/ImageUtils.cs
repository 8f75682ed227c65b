using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Cylerio.NpNetUtils
{
	public class ImageUtils
	{
		/// <summary>
		/// A new image of the part rect of image (clipped to the image); image itself is left as it is.
		/// </summary>
		public static Image CutImage(Image image, Rectangle rect)
		{
			Rectangle rectSrc = Rectangle.Intersect(rect, new Rectangle(Point.Empty, image.Size));
			Bitmap bitmap = new Bitmap(Math.Max(rectSrc.Width, 1), Math.Max(rectSrc.Height, 1));
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.DrawImage(image, new Rectangle(0, 0, rectSrc.Width, rectSrc.Height), rectSrc, GraphicsUnit.Pixel);
			}
			return bitmap;
		}

		/// <summary>
		/// Saves image to sFile in the format that its extension names.
		/// </summary>
		public static void SaveImage(Image image, string sFile)
		{
			image.Save(sFile, CUtils.Extension2ImageFormat(sFile));
		}

		/// <summary>
		/// Loads an image without keeping the file open; null with the reason in sResult on failure.
		/// </summary>
		public static Image LoadImageFromFile(string sFile, out string sResult)
		{
			sResult = null;
			try
			{
				return Image.FromStream(new MemoryStream(File.ReadAllBytes(sFile)));
			}
			catch (Exception e)
			{
				sResult = e.Message;
				return null;
			}
		}
	}
}
