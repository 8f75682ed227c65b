using System;
using System.Globalization;
using System.IO;
using System.Net;

namespace Cylerio.NpNetUtils
{
	/// <summary>
	/// Gets a file from an http or https URL, or a local path, into a local file.
	/// </summary>
	public class FileRequestUtil
	{
		/// <summary>
		/// Returns true when a new copy was written to sLocalFile. Unless bDownloadUnconditionally, the
		/// request is conditional on dtLastModified and sEtag, which are handed back renewed; sResult
		/// says what happened. With bUseTempFile the copy is written beside sLocalFile first, so a
		/// failed transfer leaves the previous copy in place.
		/// </summary>
		public static bool UniversalGet(string sUrl, string sLocalFile, ref DateTime dtLastModified, ref string sEtag,
			out string sResult, bool bDownloadUnconditionally, string sUserName, string sPassword,
			string sProxyAddress, string sProxyUserName, string sProxyPassword, bool bUseTempFile)
		{
			string sFileOut = bUseTempFile ? sLocalFile + ".tmp" : sLocalFile;
			try
			{
				Uri uri;
				if (!Uri.TryCreate(sUrl, UriKind.Absolute, out uri))
					uri = new Uri(Path.GetFullPath(sUrl));
				if (uri.IsFile)
				{
					DateTime dtFile = File.GetLastWriteTime(uri.LocalPath);
					if (!bDownloadUnconditionally && dtFile == dtLastModified && File.Exists(sLocalFile))
					{
						sResult = "Not modified";
						return false;
					}
					File.Copy(uri.LocalPath, sFileOut, true);
					dtLastModified = dtFile;
				}
				else
				{
					HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
					if (sUserName != null)
						request.Credentials = new NetworkCredential(sUserName, sPassword);
					if (!string.IsNullOrEmpty(sProxyAddress))
					{
						WebProxy proxy = new WebProxy(sProxyAddress);
						if (sProxyUserName != null)
							proxy.Credentials = new NetworkCredential(sProxyUserName, sProxyPassword);
						request.Proxy = proxy;
					}
					if (!bDownloadUnconditionally)
					{
						if (!string.IsNullOrEmpty(sEtag))
							request.Headers[HttpRequestHeader.IfNoneMatch] = sEtag;
						if (dtLastModified > DateTime.MinValue)
							request.IfModifiedSince = dtLastModified;
					}
					using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
					using (Stream streamIn = response.GetResponseStream())
					using (Stream streamOut = File.Create(sFileOut))
					{
						streamIn.CopyTo(streamOut);
						sEtag = response.Headers[HttpResponseHeader.ETag];
						DateTime dt;
						if (DateTime.TryParse(response.Headers[HttpResponseHeader.LastModified], CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
							dtLastModified = dt;
					}
				}
				if (bUseTempFile)
				{
					File.Copy(sFileOut, sLocalFile, true);
					File.Delete(sFileOut);
				}
				sResult = "Downloaded";
				return true;
			}
			catch (WebException e)
			{
				HttpWebResponse response = e.Response as HttpWebResponse;
				sResult = response != null && response.StatusCode == HttpStatusCode.NotModified ? "Not modified" : e.Message;
			}
			catch (Exception e)
			{
				sResult = e.Message;
			}
			if (bUseTempFile && File.Exists(sFileOut))
				File.Delete(sFileOut);
			return false;
		}
	}
}
