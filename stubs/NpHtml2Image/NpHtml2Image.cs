/*
 * Stand-in for the page renderer (NpHtml2Image): the page is not rendered here but handed to
 * Debian's chromium in headless mode, whose screenshot is written to the image file in the format
 * of its extension, scaled to the thumb size when one is given. Credentials go in the page's URL;
 * the proxy's credentials are taken, since chromium has no switch for them.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;

namespace Cylerio.NpNetUtils.HtmlToImage
{
	public class NpHtml2Image
	{
		private readonly string m_sUrl;
		private readonly string m_sImageFile;
		private readonly int m_iBrowserWidth;
		private readonly int m_iBrowserHeight;
		private readonly int m_iThumbWidth;
		private readonly int m_iThumbHeight;
		private readonly int m_iWaitTime;
		private readonly string m_sUserName;
		private readonly string m_sPassword;
		private readonly string m_sProxyAddress;

		public string ErrorMessage { get; private set; }

		public NpHtml2Image(string sUrl, string sImageFile, int iBrowserWidth, int iBrowserHeight, int iThumbWidth, int iThumbHeight,
			int iWaitTime, string sUserName, string sPassword, string sProxyAddress, string sProxyUserName, string sProxyPassword)
		{
			m_sUrl = sUrl;
			m_sImageFile = sImageFile;
			m_iBrowserWidth = iBrowserWidth;
			m_iBrowserHeight = iBrowserHeight;
			m_iThumbWidth = iThumbWidth;
			m_iThumbHeight = iThumbHeight;
			m_iWaitTime = iWaitTime;
			m_sUserName = sUserName;
			m_sPassword = sPassword;
			m_sProxyAddress = sProxyAddress;
		}

		/// <summary>
		/// Writes the picture of the page; false, with ErrorMessage set, when none could be made.
		/// </summary>
		public bool CreateImage()
		{
			string sProfile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			string sShot = Path.Combine(sProfile, "screenshot.png");
			try
			{
				Directory.CreateDirectory(sProfile);
				string sUrl = m_sUrl;
				if (!string.IsNullOrEmpty(m_sUserName))
					sUrl = new UriBuilder(m_sUrl) { UserName = Uri.EscapeDataString(m_sUserName), Password = Uri.EscapeDataString(m_sPassword ?? "") }.Uri.ToString();
				string sArgs = "--headless --no-sandbox --disable-gpu --no-first-run --disable-background-networking --disable-component-update --disable-sync" +
					" --hide-scrollbars --user-data-dir=\"" + sProfile + "\" --window-size=" + m_iBrowserWidth + "," + m_iBrowserHeight +
					" --screenshot=\"" + sShot + "\"";
				if (m_iWaitTime > 0)
					sArgs += " --virtual-time-budget=" + m_iWaitTime;
				if (!string.IsNullOrEmpty(m_sProxyAddress))
					sArgs += " --proxy-server=\"" + m_sProxyAddress.TrimEnd('/') + "\"";
				ProcessStartInfo startInfo = new ProcessStartInfo(Environment.GetEnvironmentVariable("CHROMIUM") ?? "chromium", sArgs + " \"" + sUrl + "\"")
				{
					UseShellExecute = false,
					RedirectStandardError = true,
					RedirectStandardOutput = true
				};
				using (Process process = Process.Start(startInfo))
				{
					process.StandardOutput.ReadToEndAsync();
					process.StandardError.ReadToEnd();
					process.WaitForExit();
				}
				if (!File.Exists(sShot))
				{
					ErrorMessage = "The page " + m_sUrl + " could not be captured.";
					return false;
				}
				using (Image shot = Image.FromFile(sShot))
				using (Image image = m_iThumbWidth > 0 && m_iThumbHeight > 0 ? new Bitmap(shot, m_iThumbWidth, m_iThumbHeight) : new Bitmap(shot))
				{
					ImageUtils.SaveImage(image, m_sImageFile);
				}
				ErrorMessage = null;
				return true;
			}
			catch (Exception e)
			{
				ErrorMessage = e.Message;
				return false;
			}
			finally
			{
				try
				{
					Directory.Delete(sProfile, true);
				}
				catch (Exception e)
				{
					Trace.WriteLine(CLog.DescribeException(e));
				}
			}
		}
	}
}
