using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace Cylerio.NpNetUtils
{
	public class CUtils
	{
		/// <summary>
		/// A date as text that DateTime.Parse reads back.
		/// </summary>
		public static string MyToString(DateTime dt)
		{
			return dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}

		public static bool ExtensionIndicatesBitmap(string sExtension)
		{
			switch ((sExtension ?? "").ToLowerInvariant())
			{
				case ".bmp":
				case ".gif":
				case ".jpg":
				case ".jpeg":
				case ".png":
				case ".tif":
				case ".tiff":
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// The image format that the extension of sFile names; JPEG when it names none.
		/// </summary>
		public static ImageFormat Extension2ImageFormat(string sFile)
		{
			switch (Path.GetExtension(sFile).ToLowerInvariant())
			{
				case ".bmp":
					return ImageFormat.Bmp;
				case ".gif":
					return ImageFormat.Gif;
				case ".png":
					return ImageFormat.Png;
				case ".tif":
				case ".tiff":
					return ImageFormat.Tiff;
				default:
					return ImageFormat.Jpeg;
			}
		}

		/// <summary>
		/// The path of sPath as seen from the folder sRelativeTo.
		/// </summary>
		public static string GetRelativePath(string sPath, string sRelativeTo)
		{
			string sDir = Path.GetFullPath(sRelativeTo).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			Uri uriRelative = new Uri(sDir).MakeRelativeUri(new Uri(Path.GetFullPath(sPath)));
			return Uri.UnescapeDataString(uriRelative.ToString()).Replace('/', Path.DirectorySeparatorChar);
		}

		public static void WriteRect(XmlWriter xmlWriter, string sTag, Rectangle rect)
		{
			xmlWriter.WriteElementString(sTag, string.Join(",", XmlConvert.ToString(rect.X), XmlConvert.ToString(rect.Y),
				XmlConvert.ToString(rect.Width), XmlConvert.ToString(rect.Height)));
		}

		/// <summary>
		/// Reads the element that WriteRect wrote, at which the reader stands.
		/// </summary>
		public static Rectangle ReadRect(XmlReader xmlReader)
		{
			string[] aParts = xmlReader.ReadElementString().Split(',');
			return new Rectangle(XmlConvert.ToInt32(aParts[0].Trim()), XmlConvert.ToInt32(aParts[1].Trim()),
				XmlConvert.ToInt32(aParts[2].Trim()), XmlConvert.ToInt32(aParts[3].Trim()));
		}

		/// <summary>
		/// Writes the text of sFileIn to sFileOut in the given encoding.
		/// </summary>
		public static void SaveAsWithCodePage(string sFileIn, string sFileOut, Encoding encoding)
		{
			File.WriteAllText(sFileOut, File.ReadAllText(sFileIn), encoding);
		}

		/// <summary>
		/// Saves the part rect of the image sFileIn to sFileOut, in the format of its extension.
		/// </summary>
		public static void SavePart(string sFileIn, string sFileOut, Rectangle rect)
		{
			using (Image image = Image.FromFile(sFileIn))
			using (Image part = ImageUtils.CutImage(image, rect))
			{
				ImageUtils.SaveImage(part, sFileOut);
			}
		}

		/// <summary>
		/// The text of an HTML fragment without its tags, entities decoded when asked.
		/// </summary>
		public static string StripHtmlFromString(string sHtml, bool bDecodeEntities)
		{
			string sText = Regex.Replace(sHtml, "<[^>]*>", "");
			return (bDecodeEntities ? WebUtility.HtmlDecode(sText) : sText).Trim();
		}

		/// <summary>
		/// The folder of a URL (up to and with its last slash) or of a local path.
		/// </summary>
		public static string UrlGetDirectory(string sUrl)
		{
			Uri uri;
			if (Uri.TryCreate(sUrl, UriKind.Absolute, out uri) && !uri.IsFile)
				return new Uri(uri, ".").ToString();
			return Path.GetDirectoryName(sUrl);
		}

		/// <summary>
		/// A file name without extension made from a URL: its last path segment, else its host.
		/// </summary>
		public static string UrlToFileName(string sUrl, out bool bValidUri)
		{
			Uri uri;
			bValidUri = Uri.TryCreate(sUrl, UriKind.Absolute, out uri) && uri.Host.Length > 0;
			if (!bValidUri)
				return "";
			string sName = Path.GetFileNameWithoutExtension(Uri.UnescapeDataString(uri.AbsolutePath.TrimEnd('/')));
			if (sName.Length == 0)
				sName = uri.Host.Replace('.', '_');
			foreach (char c in Path.GetInvalidFileNameChars())
				sName = sName.Replace(c, '_');
			return sName;
		}
	}
}
