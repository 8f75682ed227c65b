using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Cylerio.NorbeLor;
using Cylerio.TorbeRa;

namespace Cylerio.Tests
{
	/// <summary>
	/// The jobs of a configuration file, run as NewsfeedController runs them: read with JobGeneric,
	/// added to a Replicator, updated, and its state saved to the cache map.
	/// </summary>
	public abstract class JobTestBase : IDisposable
	{
		protected readonly string m_sDir = Path.Combine(Path.GetTempPath(), "npsvcs-tests", Guid.NewGuid().ToString());
		protected readonly TestHttpServer m_server = new TestHttpServer();

		protected JobTestBase()
		{
			Directory.CreateDirectory(m_sDir);
		}

		public void Dispose()
		{
			m_server.Dispose();
			Directory.Delete(m_sDir, true);
		}

		protected static byte[] Png(int iWidth, int iHeight)
		{
			using (Bitmap bitmap = new Bitmap(iWidth, iHeight))
			using (MemoryStream stream = new MemoryStream())
			{
				bitmap.Save(stream, ImageFormat.Png);
				return stream.ToArray();
			}
		}

		protected string Job(string sType, string sUrl, string sDst, string sMore = "")
		{
			// one element a line, as JobGeneric writes them
			return ("<" + sType + "><Enabled>True</Enabled><Url>" + m_server.Prefix + sUrl + "</Url><Dst>" + sDst +
				"</Dst><PollTime>00:00:00</PollTime><Id>" + Guid.NewGuid() + "</Id>" + sMore + "</" + sType + ">\n").Replace("><", ">\n<");
		}

		/// <summary>Writes the configuration, then polls it as often as asked; returns the cache map.</summary>
		protected XDocument Poll(int iTimes, params string[] aJobs)
		{
			string sConfig = Path.Combine(m_sDir, "ConversionJobs.xml");
			File.WriteAllText(sConfig, "<?xml version=\"1.0\"?>\n<items>\n" + string.Concat(aJobs) + "</items>\n");
			List<JobBase> jobs = new List<JobBase>();
			JobGeneric.ReadConfigFile(jobs, sConfig);
			Replicator replicator = new Replicator(Path.Combine(m_sDir, "Cache"));
			foreach (JobBase job in jobs)
				replicator.Add(job);
			string sCacheMap = Path.Combine(m_sDir, "CacheMap.xml");
			replicator.MergeDataFromCacheMap(sCacheMap);
			for (int i = 0; i < iTimes; i++)
			{
				replicator.Update();
				replicator.SaveState(sCacheMap);
			}
			return XDocument.Load(sCacheMap);
		}

		protected static string[] Results(XDocument cacheMap)
		{
			return cacheMap.Descendants("CCachedItemHttp").Select(e => (string)e.Attribute("Result")).ToArray();
		}
	}
}
