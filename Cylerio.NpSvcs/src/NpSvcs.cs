/*
 * Service class that the control manager drives. On construction it records the assembly name and
 * version under HKLM Software\Cylerio\NpSvcs and creates a NewsfeedController. Start and stop are
 * forwarded to that controller. Custom control codes from 128 upward map to CustomCommand values,
 * and PositionOfConfigFileHasChanged makes the controller handle a moved configuration file.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.ServiceProcess;
using Microsoft.Win32;
using Cylerio.TorbeRa.Interfaces;
using Cylerio.NpNetUtils;
using Cylerio.NorbeLor;

namespace Cylerio.NpSvcs
{
	public class NpSvcs : ServiceBase
	{
		private IContainer components;
		readonly RegistryKey m_keySettings;
		readonly NewsfeedController newsfeedController;
		private string m_sConfigFile;
		private string m_sCacheDir;
		private string m_sCacheMap;
		private IReplicator m_replicatorJobUrls;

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
			components = new Container();
			//
			// NpSvcs
			//
			ServiceName = "NpSvcs";
		}
		#endregion

		public NpSvcs()
		{
			// Dieser Aufruf ist für den Designer erforderlich.
			try
			{
				InitializeComponent();

				Assembly assembly = Assembly.GetExecutingAssembly();
				AssemblyName assemblyName = assembly.GetName();
				// Write version
				m_keySettings = Registry.LocalMachine.CreateSubKey(@"Software\Cylerio\NpSvcs");
				if (m_keySettings != null)
				{
					// The value is the assembly name, a space, then its four-part version.
					m_keySettings.SetValue("Version_NpSvcs", assemblyName.Name + " " + assemblyName.Version);
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine("NpSvcs::NpSvcs:Exception " + e.Message);
			}
			// The controller is created outside the try, so it exists before OnStart even when
			// registry access failed.
			newsfeedController = new NewsfeedController();
		}

		protected override void OnStart(string[] args)
		{
			newsfeedController.Start();
		}
		
		protected override void OnStop()
		{
			newsfeedController.Stop();
		}

		/// <summary>
		/// OnCustomCommand allows the control of the service by name passed from
		/// the Service control application
		/// command – Value from 128 to 256
		/// </summary>
		protected override void OnCustomCommand(int command)
		{
			// Windows reserves codes below 128, so they are only logged and passed to the base
			// class.
			if (command < 128)
			{
				Trace.WriteLine(CLog.GetTimestamp() + " OnCustomCommand(" + command + ") (reserved command)");
				base.OnCustomCommand(command);
				return;
			}

			// The cast accepts any int, so a code with no matching member is logged as its number
			// and ignored by the switch.
			CustomCommand customCommand = (CustomCommand)command;
			Trace.WriteLine(CLog.GetTimestamp() + " OnCustomCommand(" + customCommand + ")");
			switch (customCommand)
			{
				case CustomCommand.PositionOfConfigFileHasChanged:
					newsfeedController.HandleConfigFileLocationChanged();
					break;
			}
		}
	}
}
