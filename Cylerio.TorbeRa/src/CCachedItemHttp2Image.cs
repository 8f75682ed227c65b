using System;
using System.Diagnostics;
using System.IO;
using Cylerio.NpNetUtils;
using Cylerio.TorbeRa.Interfaces;

namespace Cylerio.TorbeRa
{
	/// <summary>
	/// A CachedItem that is obtained from an HTTP GET request to capture webpages as image files.
	/// It decides whether to capture an image based on last updated time for a page.
	/// </summary>
	public class CCachedItemHttp2Image : CCachedItemHttp
	{
		public CCachedItemHttp2Image() : this( true, c_tsDefaultPollTime, null, null, null, null, null, null )
		{
		}
		#region Members
		private readonly string m_sCommand;
		private readonly string m_sFArgs;
		#endregion

		#region Constructors
		public CCachedItemHttp2Image(bool bEnabled, TimeSpan tsPollTime, string sLocalFile, string sCommand, string sFArgs,
			string sOriginalName, IAuthenticationSettings authenticationSettings, IProxySettings proxySettings)
			: base( bEnabled, tsPollTime, sLocalFile, sOriginalName, authenticationSettings, proxySettings )
		{
			m_sCommand = sCommand;
			m_sFArgs = sFArgs;
		}
		#endregion

		#region Update
        private bool StartProcess()
        {
			bool bSuccess = false;
			if (m_sCommand == null)
				return false;
			string sArguments = null;
			if (m_sFArgs != null)
				sArguments = String.Format(m_sFArgs, m_sCachedNameInternal);

			// good to set the priority to below normal, for IIS behaviour.
			ProcessStartInfo startInfo = new ProcessStartInfo( m_sCommand );
			startInfo.CreateNoWindow = true;
			startInfo.Arguments = sArguments;

			Process process = new Process();
			Boolean bKilled = false;
			try
			{
				process.StartInfo = startInfo;
				process.Start();
				process.PriorityClass = ProcessPriorityClass.BelowNormal;

				DateTime dtBegan = DateTime.Now;

				// wait up to 90 seconds at a time for processing and saving of image
				do
				{
					process.WaitForExit(90000);
					if (process.HasExited)
					{
						if (bKilled)
							continue;
						bSuccess = true;
						break;
					}
					if (DateTime.Now > dtBegan + TimeSpan.FromMinutes(1) && !bKilled)
					{
                        Trace.WriteLine(CLog.GetTimestamp() + " attempt to kill");
						process.Kill();
						bKilled = true;
					}
				} while (! process.HasExited);
			}
			catch(Exception e)
			{
                Trace.WriteLine(CLog.DescribeException(e));
			}
			finally
			{
				process.Close();
			}
			return bSuccess;
		}

        protected override bool Download(bool bDownloadUnconditionally)
        {
            try
            {
                // a file left from an earlier capture is no success of this one
                if (StartProcess() && File.Exists(m_sCachedNameInternal))
                    return true;
                m_sResult = "The page could not be captured.";
                return false;
            }
            catch (Exception e)
            {
                Trace.WriteLine(CLog.DescribeException(e));
                return false;
            }
        }
        #endregion
	}
}
