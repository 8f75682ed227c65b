using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Cylerio.NpNetUtils
{
	/// <summary>
	/// Reads the Windows clipboard through user32 and gdi32 (Windows only).
	/// </summary>
	public class ClipboardUtils
	{
		private const uint CF_ENHMETAFILE = 14;

		[DllImport("user32.dll")]
		private static extern bool OpenClipboard(IntPtr hWndNewOwner);
		[DllImport("user32.dll")]
		private static extern bool CloseClipboard();
		[DllImport("user32.dll")]
		private static extern bool IsClipboardFormatAvailable(uint format);
		[DllImport("user32.dll")]
		private static extern IntPtr GetClipboardData(uint format);
		[DllImport("gdi32.dll")]
		private static extern IntPtr CopyEnhMetaFile(IntPtr hemfSrc, string lpszFile);

		/// <summary>
		/// A copy of the enhanced metafile on the clipboard, or null when it holds none.
		/// </summary>
		public static Metafile GetEnhMetafileOnClipboard(IntPtr hWnd)
		{
			Metafile metafile = null;
			if (OpenClipboard(hWnd))
			{
				try
				{
					if (IsClipboardFormatAvailable(CF_ENHMETAFILE))
					{
						IntPtr hEmf = CopyEnhMetaFile(GetClipboardData(CF_ENHMETAFILE), null);
						if (hEmf != IntPtr.Zero)
							metafile = new Metafile(hEmf, true);
					}
				}
				finally
				{
					CloseClipboard();
				}
			}
			return metafile;
		}
	}
}
