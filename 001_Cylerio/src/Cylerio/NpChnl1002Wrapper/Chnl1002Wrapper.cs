using System;
using System.Runtime.InteropServices;
using System.IO;
using Cylerio.TorbeRa;
using Cylerio.TorbeRa.Log;
using Cylerio.TorbeRa.Interfaces;
using Cylerio.NpUtilLib;

namespace Cylerio.NpChnl1002Wrapper
{
	public class Chnl1002Wrapper : MarshalByRefObject
	{

		public static string m_sWorkDir;

		public static Slide GetFirstSlideOfLegacyChannel(string sFile)
		{
			Slide Slide1 = default(Slide);
			Slide1 = null;
			return Slide1;
		}

		public static string DetermineCacheMap(IReplicatorHandlingPreviouslyReplicatedItems replicatorForMedia, bool bMediaInSubdir, string sAltCacheDir, string sOutChannel)
		{
			// Determine where to put the cache map file.

			string sChannelSubDirFromOutChn;
			string sCacheMapFileName;
			string sFileOut;
			sCacheMapFileName = null;

			if (bMediaInSubdir) {
				sFileOut = Path.Combine(replicatorForMedia.sCacheDir, "CacheMap.xml");
			} else {
				if (sAltCacheDir != null) {

					sChannelSubDirFromOutChn = Path.GetDirectoryName(sOutChannel);
					sChannelSubDirFromOutChn = Path.GetFileName(sChannelSubDirFromOutChn);

					string sChnName = Path.GetFileName(sOutChannel);

					sCacheMapFileName = "CacheMap" + "_" + sChannelSubDirFromOutChn + "_" + sChnName;
					sCacheMapFileName = Path.ChangeExtension(sCacheMapFileName, "xml");
					sFileOut = Path.Combine(sAltCacheDir, sCacheMapFileName);
				} else {
					sFileOut = Path.Combine(replicatorForMedia.sCacheDir, "CacheMap.xml");
				}
			}
			return sFileOut;
		}


	}
}
