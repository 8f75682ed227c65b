using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Cylerio.NpNetUtils;

namespace Cylerio.NpUtilsWrapper
{
	public class NpUtilsWrapper
	{
		[DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern IntPtr FindFirstUrlCacheEntry(string lpszUrlSearchPattern, IntPtr lpFirstCacheEntryInfo, ref int lpdwFirstCacheEntryInfoBufferSize);

		[DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern bool FindNextUrlCacheEntry(IntPtr hEnumHandle, IntPtr lpNextCacheEntryInfo, ref int lpdwNextCacheEntryInfoBufferSize);

		[DllImport("wininet.dll")]
		private static extern bool FindCloseUrlCache(IntPtr hEnumHandle);

		/// <summary>
		/// The URL of the WinINet cache entry whose local file is sFileName, or null when no entry has it.
		/// An INTERNET_CACHE_ENTRY_INFO begins with its size (padded to a pointer), then the URL and the local file name.
		/// </summary>
		public static string GetUrlFromIECacheEntry(string sFileName)
		{
			int iSize = 0;
			IntPtr hEnum = FindFirstUrlCacheEntry(null, IntPtr.Zero, ref iSize);
			IntPtr pInfo = Marshal.AllocHGlobal(Math.Max(iSize, 1));
			try
			{
				hEnum = FindFirstUrlCacheEntry(null, pInfo, ref iSize);
				bool bFound = hEnum != IntPtr.Zero;
				while (bFound)
				{
					string sUrl = Marshal.PtrToStringAuto(Marshal.ReadIntPtr(pInfo, IntPtr.Size));
					string sLocal = Marshal.PtrToStringAuto(Marshal.ReadIntPtr(pInfo, 2 * IntPtr.Size));
					if (string.Equals(sLocal, sFileName, StringComparison.OrdinalIgnoreCase))
						return sUrl;
					int iNext = iSize;
					bFound = FindNextUrlCacheEntry(hEnum, pInfo, ref iNext);
					if (!bFound && iNext > iSize)
					{
						// ERROR_INSUFFICIENT_BUFFER: grow the buffer and read the same entry again
						pInfo = Marshal.ReAllocHGlobal(pInfo, (IntPtr)iNext);
						iSize = iNext;
						bFound = FindNextUrlCacheEntry(hEnum, pInfo, ref iNext);
					}
				}
				return null;
			}
			finally
			{
				if (hEnum != IntPtr.Zero)
					FindCloseUrlCache(hEnum);
				Marshal.FreeHGlobal(pInfo);
			}
		}
	}
}
