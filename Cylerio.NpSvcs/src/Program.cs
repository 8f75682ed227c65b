/*
 * Starts optional file logging from the app settings, then installs or uninstalls this service
 * through the framework installer for -i or -u, or otherwise hands an NpSvcs instance to the
 * service control manager. Any exception is written to Trace and the process ends.
 */
using System;
using System.Configuration;
using System.Configuration.Install;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using System.Diagnostics;
using Cylerio.NpNetUtils;

namespace Cylerio.NpSvcs
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		private static void Main(string[] args)
		{
			try
			{
				// GetValue throws when a key is missing or cannot be converted, so without a
				// Logging entry nothing is installed or run.
				AppSettingsReader assr = new AppSettingsReader();
				// Prüfen, ob logging aktiviert werden soll
				bool bLogging = (bool)assr.GetValue("Logging", typeof(bool));
				if (bLogging)
				{
					string sLogFile = (string)assr.GetValue("Logfile", typeof(string));
					// A relative Logfile is resolved against the executable's folder rather than
					// the working directory.
					if (!Path.IsPathRooted(sLogFile))
					{
						string baseDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
						sLogFile = Path.Combine(baseDir, sLogFile);
					}
					Directory.CreateDirectory(Path.GetDirectoryName(sLogFile));
					CLog.InitLogging(sLogFile, false);
				}

				// Only the first argument counts; any other value ends the process without running
				// the service.
				if (args.Length > 0)
				{
					if (args[0] == "-i")
					{
						// Install service
						string[] param = { Assembly.GetExecutingAssembly().Location };
						ManagedInstallerClass.InstallHelper(param);
					}
					else if (args[0] == "-u")
					{
						// Uninstall service
						string[] param = { "/u", Assembly.GetExecutingAssembly().Location };
						ManagedInstallerClass.InstallHelper(param);
					}
				}
				else
				{

					ServiceBase[] ServicesToRun;

					// More than one user Service may run within the same process. To add
					// another service to this process, change the following line to
					// "new MyOtherNewService()" or add more services.
					ServicesToRun = new ServiceBase[]
					{ 
				    	new NpSvcs( )
					};

					ServiceBase.Run(ServicesToRun);
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine(CLog.DescribeException(e));
			}
		}
	}
}
