/*
 * Starts NewsfeedController with its registry values pointing into the test's folder and reads the
 * Notification value it writes. This shows what it does with a missing configuration file, one
 * written later and one it is pointed to. The constructor saves the four values the tests touch,
 * and Dispose puts each back, or deletes it if it did not exist.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Cylerio.NorbeLor;
using Microsoft.Win32;
using Xunit;

namespace Cylerio.Tests
{
	/// <summary>
	/// The service's controller, started as NpSvcs starts it, with its registry values pointed at a
	/// folder of the test's own (and put back afterwards). Its worker disposes the shared Excel
	/// converter as it ends, so it does not run beside the Excel tests.
	/// </summary>
	[Collection("Excel2ImageConvertorInstance")]
	public class NewsfeedControllerTests : JobTestBase, IDisposable
	{
		/// <summary>
		/// CreateSubKey opens the key or creates it if absent; writing under LocalMachine needs
		/// administrator rights.
		/// </summary>
		private readonly RegistryKey m_key = Registry.LocalMachine.CreateSubKey(@"Software\Cylerio\NpSvcs");
		private readonly string[] m_aNames = { "ConfigFile", "WorkDir", "CacheMap", "Notification" };
		private readonly object[] m_aOldValues;

		public NewsfeedControllerTests()
		{
			m_aOldValues = Array.ConvertAll(m_aNames, sName => m_key.GetValue(sName));
			m_key.SetValue("ConfigFile", Path.Combine(m_sDir, "ConversionJobs.xml"));
			m_key.SetValue("WorkDir", Path.Combine(m_sDir, "Work"));
		}

		/// <summary>
		/// new hides JobTestBase.Dispose; because this class lists IDisposable again, this method
		/// is the one an IDisposable call reaches, and it restores the registry before the base
		/// deletes the folder.
		/// </summary>
		public new void Dispose()
		{
			for (int i = 0; i < m_aNames.Length; i++)
			{
				if (m_aOldValues[i] == null)
					m_key.DeleteValue(m_aNames[i], false);
				else
					m_key.SetValue(m_aNames[i], m_aOldValues[i]);
			}
			base.Dispose();
		}

		private void WriteJobs(string sFile)
		{
			File.WriteAllText(sFile, "<?xml version=\"1.0\"?>\n<items>\n" + Job("JobImageDownloadAndConvert", "photo.png", Path.Combine(m_sDir, "out", "photo.jpg")) + "</items>\n");
		}

		/// <summary>
		/// Reads Notification every 100 ms for up to 10 seconds and returns true once it reports a
		/// scheduled update check, which the tests take as the sign that the jobs were read.
		/// </summary>
		private bool WaitForUpdateCheck()
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (watch.Elapsed < TimeSpan.FromSeconds(10))
			{
				if (((string)m_key.GetValue("Notification") ?? "").StartsWith("Next update check at"))
					return true;
				Thread.Sleep(100);
			}
			return false;
		}

		[Fact]
		public void StartWithoutAConfigFile_Stops()
		{
			NewsfeedController controller = new NewsfeedController();
			controller.Start();

			controller.Stop();

			// With no configuration file, Stop leaves this text, whereas the running controller
			// shows Nothing to do, as the next test checks.
			Assert.Equal("Next update check: when started", m_key.GetValue("Notification"));
		}

		[Fact]
		public void StartWithoutAConfigFile_WorksOnTheFileOnceItIsWritten()
		{
			NewsfeedController controller = new NewsfeedController();
			controller.Start();
			Assert.Equal("Nothing to do", m_key.GetValue("Notification"));

			WriteJobs(Path.Combine(m_sDir, "ConversionJobs.xml"));

			Assert.True(WaitForUpdateCheck());
			controller.Stop();
		}

		[Fact]
		public void StartWithoutAConfigFile_WorksOnTheFileTheConfigurationProgramPointsAt()
		{
			NewsfeedController controller = new NewsfeedController();
			controller.Start();
			string sOther = Path.Combine(m_sDir, "other", "jobs.xml");
			Directory.CreateDirectory(Path.GetDirectoryName(sOther));
			WriteJobs(sOther);
			m_key.SetValue("ConfigFile", sOther);

			// Tells the controller the registry value changed; the test then expects it to read
			// the new path and schedule its jobs.
			controller.HandleConfigFileLocationChanged();

			Assert.True(WaitForUpdateCheck());
			controller.Stop();
		}
	}
}
