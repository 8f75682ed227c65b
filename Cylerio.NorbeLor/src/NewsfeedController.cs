/*
 * Runs the background side of the service: it finds a job configuration file and work folders from
 * the registry, app settings or the assembly folder, and a worker thread rebuilds a Replicator
 * from that file's jobs and triggers its updates. A FileSystemWatcher on the file and
 * HandleConfigFileLocationChanged signal the worker through one AutoResetEvent, which Stop also
 * uses to wake it. Status text and assembly versions are written as values under a LocalMachine
 * registry key. Start fills the paths the worker reads, so it has to run before the thread starts.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;
using Cylerio.NpChnl1002Wrapper;
using Cylerio.TorbeRa;
using Cylerio.TorbeRa.Interfaces;
using Cylerio.NpNetUtils;
using Trace = System.Diagnostics.Trace;

namespace Cylerio.NorbeLor
{
	public class NewsfeedController
	{
		/// <summary>
		/// Lower bound, in seconds, on every wait of the worker loop; also the offset of the first
		/// update time.
		/// </summary>
		const double minimumTimeSpan = 10;
		/// <summary>
		/// Static, so every controller instance shares one watcher; InitializeWatcher retargets it
		/// rather than creating another.
		/// </summary>
		static FileSystemWatcher m_watcher;
		/// <summary>
		/// Auto-reset: one Set wakes the worker once, and several Sets before it waits collapse
		/// into a single wake-up.
		/// </summary>
		readonly AutoResetEvent m_evConfigChanged = new AutoResetEvent(false);
		Thread m_workerThread;
		string m_sConfigFile;
		readonly RegistryKey m_keySettings;
		string m_sCacheDir;
		string m_sCacheMap;
		string m_sWorkDirMediaFiles;
		IReplicator m_replicatorJobUrls;
		bool m_stopThread;
		/// <summary>
		/// Set by the worker as its last step, or by Stop after its timeout.
		/// </summary>
		bool threadStopped;
		/// <summary>
		/// Stays true until a config file with at least one job has been applied.
		/// </summary>
		bool m_bNothingToDo = true;
		readonly List<JobBase> aJobs = new List<JobBase>();

		public NewsfeedController()
		{
			// CreateSubKey opens the key or creates it, which needs write access to HKLM.
			m_keySettings = Registry.LocalMachine.CreateSubKey("Software\\Cylerio\\NpSvcs");
			Assembly assembly = Assembly.GetExecutingAssembly();
			AssemblyName name = assembly.GetName();
			if (m_keySettings != null)
			{
				m_keySettings.SetValue("Version_NorbeLor", name.Name + " " + name.Version);
			}
		}

		public void Start()
		{
			DetermineConfiguration();
			SimpleXmlTransform.m_sWorkDir = m_sWorkDirMediaFiles;
			Chnl1002Wrapper.m_sWorkDir = m_sWorkDirMediaFiles;
			InitializeWatcher(m_sConfigFile);
			if (File.Exists(m_sConfigFile))
			{
				StartWorkerThread();
				return;
			}
			SendStateInformation("Nothing to do");
		}

		public void Stop()
		{
			SendStateInformation("Next update check: when started");
			if (m_workerThread == null)
				return;
			m_workerThread.Priority = ThreadPriority.Normal;
			// The flag is set before the event so the woken worker sees it and leaves its loop;
			// the wait below polls every 10 ms, 500 polls being about 5 seconds.
			m_stopThread = true;
			if (m_replicatorJobUrls != null)
				m_replicatorJobUrls.Close();
			m_evConfigChanged.Set();
			int counter = 0;
			while (!threadStopped)
			{
				Thread.Sleep(10);
				counter++;
				if (counter == 500)  // 5 seconds timeout
				{
					threadStopped = true; // we are stopping. Forget about threads ...
				}
			}
		}

		public void HandleConfigFileLocationChanged()
		{
			string sConfigFile = GetLocationOfConfigFile();
			// Acts only when the registry path differs from the current one and the new file
			// already exists: the watcher moves to it, the worker is told to reread jobs, and it
			// is started if it never ran.
			if (m_sConfigFile != sConfigFile)
			{
				if (File.Exists(sConfigFile))
				{
					m_sConfigFile = sConfigFile;
					InitializeWatcher(m_sConfigFile);
					m_evConfigChanged.Set();
					if (m_workerThread == null)
						StartWorkerThread();
				}
			}
		}

		/// <summary>
		/// Each pass publishes the next-check state and waits on the config event for between 10
		/// seconds and about 24.8 days, the Int32.MaxValue millisecond limit. A signal schedules a
		/// reload; a timeout applies any pending configuration and runs one replicator update,
		/// whose result sets the next wake time.
		/// </summary>
		void WorkerThread()
		{
			bool configChanged = false;
			StoreVersionInformation();
			try
			{
				ApplyConfigurationChanges();
				WaitHandle[] aEvents = { m_evConfigChanged };
				DateTime nextJobTime = DateTime.Now + TimeSpan.FromSeconds(minimumTimeSpan);
				while (!m_stopThread)
				{
					if (m_bNothingToDo)
					{
						SendStateInformation("Nothing to do");
					}
					else if (nextJobTime > DateTime.Now + TimeSpan.FromDays(1))
					{
						SendStateInformation(String.Format("No next update check"));
					}
					else
					{
						SendStateInformation(String.Format("Next update check at {0}", nextJobTime.ToString("HH:mm:ss")));
					}

					try
					{
						// Clamp example: a next time 3 s away, or already past, still waits 10 s,
						// so an update starts only after a full wait of at least 10 seconds with
						// no config signal.
						TimeSpan timeSpan = nextJobTime - DateTime.Now;
						if (timeSpan < TimeSpan.FromSeconds(minimumTimeSpan))
						{
							timeSpan = TimeSpan.FromSeconds(minimumTimeSpan);
						}
						else if (timeSpan > TimeSpan.FromMilliseconds(Int32.MaxValue - 1))
						{
							// WaitAny breaks with Int32.MaxValue millisecs or larger
							timeSpan = TimeSpan.FromMilliseconds(Int32.MaxValue - 1);
						}
						int idx = WaitHandle.WaitAny(aEvents, timeSpan, false);
						switch (idx)
						{
							case 0: // configuration changed
								// A signal only marks the change and pulls the next time one
								// second out, which the clamp turns into a 10-second wait; each
								// further file event restarts that wait, so a burst of writes
								// leads to one reload.
								configChanged = true;
								nextJobTime = DateTime.Now + TimeSpan.FromSeconds(1);
								break;
							case WaitHandle.WaitTimeout:  // time to do something
								if (configChanged)
								{
									ApplyConfigurationChanges();
									configChanged = false;
								}
								SendStateInformation("Updating ...");
								m_replicatorJobUrls.Update();
								// Saving state to the cache map after each update lets the next
								// rebuild in ApplyConfigurationChanges merge it back.
								m_replicatorJobUrls.SaveState(m_sCacheMap);
								nextJobTime = m_replicatorJobUrls.GetNextUpdateTime();
								break;
						}
					}
					catch (Exception ex)
					{
						// An error in one pass is traced and the loop goes on with the nextJobTime
						// it already had.
						Trace.WriteLine(CLog.DescribeException(ex));
						Trace.Flush();
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(CLog.DescribeException(ex));
				Trace.Flush();
			}
			// Runs after the loop ends or the outer catch fires, on this STA thread; setting
			// threadStopped afterwards releases the polling in Stop.
			Excel2ImageConvertor.Excel2ImageConvertorInstance.Dispose();
			threadStopped = true;
		}

		string GetLocationOfConfigFile()
		{
			return (string)m_keySettings.GetValue("ConfigFile");
		}

		void OnConfigChanged(object source, FileSystemEventArgs e)
		{
			// A Created event starts the worker when Start found no config file; every event,
			// created or changed, signals a reload.
			if (e.ChangeType == WatcherChangeTypes.Created)
			{
				if (m_workerThread == null)
				{
					StartWorkerThread();
				}
			}
			m_evConfigChanged.Set();
		}

		void InitializeWatcher(string configFile)
		{
			// The single watcher is paused, pointed at the folder of the new file (created if
			// absent) and filtered to that exact file name; LastWrite and FileName filters let
			// both edits and the file appearing raise events.
			if (m_watcher != null)  // there can only be one!
			{
				m_watcher.EnableRaisingEvents = false;
			}
			else
			{
				m_watcher = new FileSystemWatcher();
				m_watcher.Changed += OnConfigChanged;
				m_watcher.Created += OnConfigChanged;
			}
			m_watcher.Path = Path.GetDirectoryName(configFile);
			if (!Directory.Exists(m_watcher.Path))
			{
				Directory.CreateDirectory(m_watcher.Path);
			}
			m_watcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName;
			m_watcher.Filter = Path.GetFileName(configFile); // only watch this file
			m_watcher.EnableRaisingEvents = true;
		}

		/// <summary>
		/// Lookup order: registry ConfigFile, then the FileWithJobs app setting, then
		/// ConversionJobs.xml. A relative fallback is anchored to the assembly folder and written
		/// back to the registry, so later runs take the first branch; an exception returns whatever
		/// was read so far, possibly null.
		/// </summary>
		static string DetermineConfigFile(AppSettingsReader appSettings, Assembly assembly, RegistryKey key)
		{
			string sConfigFile = null;
			try
			{
				sConfigFile = (string)key.GetValue("ConfigFile");
				if (string.IsNullOrEmpty(sConfigFile))
				{
					try
					{
						sConfigFile = (string) appSettings.GetValue("FileWithJobs", typeof (String));
					}
					catch (Exception ex)
					{
						Trace.WriteLine("NewsfeedController::DetermineConfigFile:Exception " + ex.Message);
					}
					if (string.IsNullOrEmpty(sConfigFile))
					{
						sConfigFile = "ConversionJobs.xml";
					}
					if (!Path.IsPathRooted(sConfigFile))
					{
						// if not rooted place it in the assembly folder
						sConfigFile = Path.Combine(Path.GetDirectoryName(assembly.Location), sConfigFile);
						key.SetValue("ConfigFile", sConfigFile);
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Error while reading Application Settings");
				Trace.WriteLine(ex.ToString());
			}
			return sConfigFile;
		}

		/// <summary>
		/// Registry WorkDir, else a Work folder beside the assembly, which is then stored in the
		/// registry so later runs read it from there.
		/// </summary>
		static string DetermineWorkDir(Assembly assembly, RegistryKey key)
		{
			string sWorkDir = (string)key.GetValue("WorkDir");
			if (string.IsNullOrEmpty(sWorkDir))
			{
				sWorkDir = Path.Combine(Path.GetDirectoryName(assembly.Location), "Work");
				key.SetValue("WorkDir", sWorkDir);
			}
			return sWorkDir;
		}

		void DetermineConfiguration()
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			var appSettings = new AppSettingsReader();
			m_sConfigFile = DetermineConfigFile(appSettings, assembly, m_keySettings);
			string sConfigDir = Path.GetDirectoryName(m_sConfigFile);
			if (!Directory.Exists(sConfigDir))
			{
				Directory.CreateDirectory(sConfigDir);
			}
			string sWorkDir = DetermineWorkDir(assembly, m_keySettings);
			if (!Directory.Exists(sWorkDir))
			{
				Directory.CreateDirectory(sWorkDir);
			}
			// cache map is used to determine whether a file has changed since the last download
			m_sCacheMap = Path.Combine(sWorkDir, "CacheMap.xml");
			m_keySettings.SetValue("CacheMap", m_sCacheMap);
			// cache is the directory where we put all downloaded Urls
			m_sCacheDir = Path.Combine(sWorkDir, "Cache");
			if (!Directory.Exists(m_sCacheDir))
			{
				Directory.CreateDirectory(m_sCacheDir);
			}
			// Start hands this folder to the static work-dir fields of SimpleXmlTransform and
			// Chnl1002Wrapper.
			m_sWorkDirMediaFiles = Path.Combine(sWorkDir, "MediaCacheMaps");
			if (!Directory.Exists(m_sWorkDirMediaFiles))
			{
				Directory.CreateDirectory(m_sWorkDirMediaFiles);
			}
		}

		void StartWorkerThread()
		{
			m_workerThread = new Thread(WorkerThread)
			{
				IsBackground = true,
				Name = "ReplicationWorker",
				Priority = ThreadPriority.BelowNormal
			};
			// The thread runs in a single-threaded apartment, and as a background thread it does
			// not keep the process alive.
			m_workerThread.SetApartmentState(ApartmentState.STA);
			m_workerThread.Start();
		}

		void StoreVersionInformation()
		{
			try
			{
                AssemblyName[] assemblyNames = Assembly.GetExecutingAssembly().GetReferencedAssemblies();
                string[] keyValues = { "NorbeLor", "Chnl1002", "TorbeRa", "NpNetUtils" };
                foreach (AssemblyName assemblyName in assemblyNames)
				{
					// Matching uses each referenced assembly's full name, case-insensitively,
					// against the four fragments; the break keeps only the first matching fragment
					// per assembly, and a later assembly with the same fragment overwrites the
					// value.
					string sAssemblyName = assemblyName.ToString().ToLowerInvariant();
					foreach (string sKeyValue in keyValues)
					{
						if (sAssemblyName.Contains(sKeyValue.ToLowerInvariant()))
						{
							// we are not interested in cultures
							m_keySettings.SetValue("Version_" + sKeyValue, assemblyName.Name + " " + assemblyName.Version);
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("NewsfeedController::StoreVersionInformation:Exception " + ex.Message);
			}
		}

		void ApplyConfigurationChanges()
		{
			try
			{
				// the jobs in use stay until the changed file has been read
				List<JobBase> jobs = new List<JobBase>();
				// If reading throws, the catch leaves the old jobs, m_bNothingToDo and the old
				// replicator in place.
				JobGeneric.ReadConfigFile(jobs, m_sConfigFile);
				foreach (JobBase job in aJobs)
				{
					job.Dispose();
				}
				aJobs.Clear();
				aJobs.AddRange(jobs);
				m_bNothingToDo = aJobs.Count > 0 ? false : true;
				// A fresh Replicator gets every job and the saved cache map state before it
				// replaces the one the worker updates.
				var replicator = new Replicator(m_sCacheDir);
				foreach (JobBase job in aJobs)
				{
					replicator.Add(job);
				}
				replicator.MergeDataFromCacheMap(m_sCacheMap);
				m_replicatorJobUrls = replicator;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("NewsfeedController::ApplyConfigurationChanges"+CLog.DescribeException(ex));
			}
		}

		void SendStateInformation(string s)
		{
			try
			{
				// Failures are traced and never thrown, so a status write cannot end the worker
				// loop.
				m_keySettings.SetValue("Notification", s);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(CLog.DescribeException(ex));
			}
		}
	}
}
