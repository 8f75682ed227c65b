/*
 * Registers the executable as an automatically started LocalSystem service named NpSvcs and hooks
 * into the install steps. Before installing, it runs an uninstall of the same assembly and ignores
 * any failure, so an earlier registration does not block the new one. After installing, it starts
 * the service and waits for it to run. After uninstalling, it tries to remove the install folder
 * and a folder under the LocalService profile. The service name appears in the installer, in the
 * starter below and in NpSvcs, and must be the same in all three.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.ServiceProcess;
using Microsoft.Win32;
using System.Diagnostics;
using	System.Reflection;

namespace Cylerio.NpSvcs
{
	/// <summary>
	/// Zusammenfassung für ProjectInstaller.
	/// </summary>
	[RunInstaller(true)]
	public class ProjectInstaller : Installer
	{
		private IContainer components;
		private readonly RegistryKey m_keySettings;
		private ServiceProcessInstaller serviceProcessInstaller1;
		private ServiceInstaller serviceInstaller1;

		protected override void Dispose( bool disposing )
		{
			if(disposing && components != null){
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.serviceProcessInstaller1 = new ServiceProcessInstaller();
			this.serviceInstaller1 = new ServiceInstaller();
			// serviceProcessInstaller1
			this.serviceProcessInstaller1.Account = ServiceAccount.LocalSystem;
			this.serviceProcessInstaller1.Password = null;
			this.serviceProcessInstaller1.Username = null;
			// serviceInstaller1
			this.serviceInstaller1.Description = "Easily integrate XML/RSS data feeds into Cylerio.";
			this.serviceInstaller1.DisplayName = "Cylerio Server";
			this.serviceInstaller1.ServiceName = "NpSvcs"; // Must match Service.ServiceName !
			this.serviceInstaller1.StartType = ServiceStartMode.Automatic;
			// 
			// ProjectInstaller
			// 
			this.Installers.AddRange(new System.Configuration.Install.Installer[] {
                                                                                      this.serviceProcessInstaller1,
                                                                                      this.serviceInstaller1});
		}

		#endregion

		public ProjectInstaller()
		{
			// Dieser Aufruf ist für den Designer erforderlich.
			InitializeComponent();
		}

		/// <summary>
		/// This runs inside the install that InstallHelper has already begun. The nested uninstall
		/// removes an existing registration, and when there is none the exception is only traced.
		/// </summary>
		protected override void OnBeforeInstall(System.Collections.IDictionary savedState)
		{
			try
			{
				// We should always uninstall old service
				string[] param = { "/u", Assembly.GetExecutingAssembly().Location };
				ManagedInstallerClass.InstallHelper(param);
			}
			catch (Exception e)
			{
				Trace.WriteLine("ProjectInstaller::OnBeforeInstall: Exception " + e.Message);
			}
			// The base call still runs when the uninstall failed, so installation goes on.
			base.OnBeforeInstall(savedState);
		}

		//Override the OnAfterInstall method
		protected override void OnAfterInstall(System.Collections.IDictionary savedState)
		{
			base.OnAfterInstall(savedState);

			//Start the service
			using (ServiceController sc = new ServiceController())
			{
				sc.ServiceName = "NpSvcs"; // Must match Service.ServiceName !
				// Only a Stopped service is started; any other status is left as it is.
				if (sc.Status == ServiceControllerStatus.Stopped)
				{
					// Start the service if the current status is stopped.

					try
					{
						// Start the service, and wait until its status is "Running".
						sc.Start();
						// A service that stops again during its start is not waited for past the timeout.
						sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
					}
					catch (InvalidOperationException)
					{
						Trace.WriteLine("Could not start the NpSvcs service.");
					}
					catch (System.ServiceProcess.TimeoutException)
					{
						Trace.WriteLine("Could not start the NpSvcs service.");
					}
				}
			}
		}

		//Override the OnAfterUninstall method
		protected override void OnAfterUninstall(System.Collections.IDictionary savedState)
		{
			base.OnAfterUninstall(savedState);

			//Stop the service
			// Cannot stop this service because the service that calls this function
			// is the service we are trying to stop!!!

			// Delete files from the installation directory
			try
			{
				// Get the path where the service was installed
				string serviceFilePath = Context.Parameters["assemblypath"];
				// We want only the directory
				string removeDirectoryPath =
					System.IO.Path.GetDirectoryName(serviceFilePath);
				Context.LogMessage("About to delete " + removeDirectoryPath);
				// Without the recursive flag, Directory.Delete removes only an empty folder;
				// otherwise it throws and the message is traced.
				Directory.Delete(removeDirectoryPath);
			}
			catch (Exception e)
			{
				Trace.WriteLine("ProjectInstaller::OnAfterUninstall: " + e.Message);
			}

			// Delete cache files from Local Settings
			{
				try
				{
					string serviceFilePath = Context.Parameters["assemblypath"];
					// For an executable named NpSvcs.exe, the path ends in Cylerio\NpSvcs: that folder
					// is deleted with its cache files, then its Cylerio parent if nothing else is left in it.
					string localSettingsPath = Path.Combine(@"C:\Documents and Settings\LocalService\Local Settings\Application Data\Cylerio", Path.GetFileNameWithoutExtension(serviceFilePath));
					Context.LogMessage("About to delete " + localSettingsPath);
					Directory.Delete(localSettingsPath, true);
					string removeDirectoryPath = System.IO.Path.GetDirectoryName(localSettingsPath);
					Directory.Delete(removeDirectoryPath);
				}
				catch (Exception e)
				{
					Trace.WriteLine("ProjectInstaller::OnAfterUninstall: " + e.Message);
				}
			}
		}
	}
}
