/*
 * NpHtml2Image.exe (stand-in, see NpHtml2Image.cs), as JobHtmlDownloadAndConvertToImage starts it:
 * "file" "url" width height waitms yes|no [-a "user" "password"] [-p "address:port" ["user" "password"]]
 */
using System;

namespace Cylerio.NpNetUtils.HtmlToImage
{
	/// <summary>
	/// Parses file, URL, size, wait, scale flag and optional -a/-p credentials, then renders the
	/// page; exits 0, 1 on render failure, 2 on too few arguments.
	/// </summary>
	static class Program
	{
		static int Main(string[] args)
		{
			if (args.Length < 6)
			{
				Console.Error.WriteLine("usage: NpHtml2Image \"file\" \"url\" width height waitms yes|no [-a \"user\" \"password\"] [-p \"address:port\" [\"user\" \"password\"]]");
				return 2;
			}
			int iWidth = int.Parse(args[2]);
			int iHeight = int.Parse(args[3]);
			bool bScale = args[5] == "yes";
			string sUserName = null, sPassword = null, sProxy = null, sProxyUserName = null, sProxyPassword = null;
			for (int i = 6; i < args.Length; i++)
			{
				if (args[i] == "-a" && i + 2 < args.Length)
				{
					sUserName = args[++i];
					sPassword = args[++i];
				}
				else if (args[i] == "-p" && i + 1 < args.Length)
				{
					sProxy = args[++i];
					if (i + 2 < args.Length && args[i + 1] != "-a")
					{
						sProxyUserName = args[++i];
						sProxyPassword = args[++i];
					}
				}
			}
			NpHtml2Image html2Image = new NpHtml2Image(args[1], args[0], iWidth, iHeight, bScale ? iWidth : -1, bScale ? iHeight : -1,
				int.Parse(args[4]), sUserName, sPassword, sProxy, sProxyUserName, sProxyPassword);
			if (!html2Image.CreateImage())
			{
				Console.Error.WriteLine(html2Image.ErrorMessage);
				return 1;
			}
			return 0;
		}
	}
}
