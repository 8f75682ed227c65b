/*
 * Rewrites text channel files whose first line is "CHNL 1002" and writes control channels made of
 * SUBCHANNEL lines. Channel lines are matched by c_rxStringLine, and IMAGE and VIDEO lines are
 * treated as file references, resolved against a base folder by ResolveReference.
 * RetrieveAllReferredFiles only lists those references. OptimizeChannel hands them to a
 * replicator, whose cache map location comes from DetermineCacheMap and the static m_sWorkDir, and
 * then rewrites each reference to point at its local copy.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Cylerio.TorbeRa;
using Cylerio.TorbeRa.Interfaces;
using Cylerio.NpNetUtils;

namespace Cylerio.NpChnl1002Wrapper
{
	public class Chnl1002Wrapper : MarshalByRefObject
	{

		/// <summary>
		/// Shared by every call. ReplicateReferredFiles passes it as the alternate cache folder, so
		/// the cache map goes into the replicator's own cache folder only while this is null.
		/// </summary>
		public static string m_sWorkDir;

		public static Slide GetFirstSlideOfLegacyChannel(string sFile)
		{
			return null;
		}

		/// <summary>
		/// Example with bMediaInSubdir false, sAltCacheDir "D:\work" and sOutChannel
		/// "C:\out\news\main.chn": the folder part is "news" and the file is "main.chn", giving
		/// "D:\work\CacheMap_news_main.xml". When bMediaInSubdir is true, sAltCacheDir is ignored.
		/// </summary>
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

					// GetDirectoryName followed by GetFileName yields only the last folder name
					// above the channel file, not the whole path.
					sChannelSubDirFromOutChn = Path.GetDirectoryName(sOutChannel);
					sChannelSubDirFromOutChn = Path.GetFileName(sChannelSubDirFromOutChn);

					string sChnName = Path.GetFileName(sOutChannel);

					sCacheMapFileName = "CacheMap" + "_" + sChannelSubDirFromOutChn + "_" + sChnName;
					// Replaces the channel's own extension with ".xml", or appends it when the
					// name has none.
					sCacheMapFileName = Path.ChangeExtension(sCacheMapFileName, "xml");
					sFileOut = Path.Combine(sAltCacheDir, sCacheMapFileName);
				} else {
					sFileOut = Path.Combine(replicatorForMedia.sCacheDir, "CacheMap.xml");
				}
			}
			return sFileOut;
		}

		// A channel line whose argument is a string: the command word, then the string in double quotes.
		internal static readonly Regex c_rxStringLine = new Regex("^(\\s*(\\w+)\\s+)\"((?:[^\"]|\"\")*)\"\\s*$");
		/// <summary>
		/// GenerateControlChannel writes this as the first line.
		/// </summary>
		internal const string c_sHeader = "CHNL 1002";

		/// <summary>
		/// Doubles any inner quotes so the value reads back through group 3 of c_rxStringLine. For
		/// example, a"b becomes "a""b".
		/// </summary>
		internal static string Quote(string sValue)
		{
			return "\"" + sValue.Replace("\"", "\"\"") + "\"";
		}

		private static bool IsReferredFile(Match m)
		{
			// The comparison is case-sensitive, so a line starting with "image" is not treated as
			// a reference.
			return m.Success && (m.Groups[2].Value == "IMAGE" || m.Groups[2].Value == "VIDEO");
		}

		/// A URL or rooted path stays as it is; a relative one is joined to sDirectory (a URL folder or a local one).
		private static string ResolveReference(string sDirectory, string sReference)
		{
			Uri uri;
			if (Uri.TryCreate(sReference, UriKind.Absolute, out uri) || Path.IsPathRooted(sReference) || string.IsNullOrEmpty(sDirectory)) {
				return sReference;
			}
			// A URL folder gets exactly one trailing slash, because without it relative resolution
			// would drop the folder's last segment.
			if (Uri.TryCreate(sDirectory, UriKind.Absolute, out uri) && !uri.IsFile) {
				return new Uri(new Uri(sDirectory.TrimEnd('/') + "/"), sReference).ToString();
			}
			return Path.Combine(sDirectory, sReference);
		}

		/// <summary>
		/// Writes one SUBCHANNEL line per list entry, in list order. An empty list still produces
		/// the header line.
		/// </summary>
		public static void GenerateControlChannel(string sFileControlChannel, IList<string> lstChannel)
		{
			List<string> lines = new List<string> { c_sHeader };
			foreach (string sChannel in lstChannel) {
				lines.Add("SUBCHANNEL " + Quote(sChannel));
			}
			File.WriteAllLines(sFileControlChannel, lines.ToArray());
		}

		public static IList<string> RetrieveAllReferredFiles(bool bRecursive, string sMediaDirectorySrcChannel, string sInChannel)
		{
			List<string> lstFiles = new List<string>();
			foreach (string sLine in File.ReadAllLines(sInChannel)) {
				Match m = c_rxStringLine.Match(sLine);
				if (IsReferredFile(m)) {
					// Undoes the doubled quotes before resolving, the same way
					// ReplicateReferredFiles does.
					lstFiles.Add(ResolveReference(sMediaDirectorySrcChannel, m.Groups[3].Value.Replace("\"\"", "\"")));
				}
			}
			return lstFiles;
		}

		public static void OptimizeChannel(string sOutChannel, string sInChannel, string sTemplateDir, bool bMediaInSubdir, bool bReplicateMedia,
			EnBandwidthOptimizationType bandwidthOptimization, bool bRecursive, IReplicatorHandlingPreviouslyReplicatedItems replicator)
		{
			List<string> lines = new List<string>(File.ReadAllLines(sInChannel));
			ReplicateReferredFiles(lines, sTemplateDir, sOutChannel, replicator);
			// Writes the rewritten lines back as UTF-8 without a byte order mark.
			File.WriteAllLines(sOutChannel, lines.ToArray(), new UTF8Encoding(false));
		}

		/// <summary>
		/// Replicates the referred files of the channel lines with the replicator (its cache map kept where
		/// DetermineCacheMap says) and points each reference at its local copy, relative to sOutChannel's folder.
		/// </summary>
		internal static void ReplicateReferredFiles(List<string> lines, string sBaseDir, string sOutChannel, IReplicatorHandlingPreviouslyReplicatedItems replicator)
		{
			// Passing false routes the map to m_sWorkDir, using a per-channel name, whenever that
			// field is set.
			string sCacheMap = DetermineCacheMap(replicator, false, m_sWorkDir, sOutChannel);
			// The saved state is loaded before any lookup, so references replicated on earlier
			// runs keep their earlier Guid.
			replicator.ReadState(sCacheMap);

			Dictionary<int, Guid> mapLineToGuid = new Dictionary<int, Guid>();
			for (int i = 0; i < lines.Count; i++) {
				Match m = c_rxStringLine.Match(lines[i]);
				if (IsReferredFile(m)) {
					string sUrl = ResolveReference(sBaseDir, m.Groups[3].Value.Replace("\"\"", "\""));
					Guid? guidPrev = replicator.GetCachedItemGuidByOriginalName(sUrl);
					// Reusing the previous Guid keeps the same cached file. A reference seen for
					// the first time gets a new Guid.
					Guid guid = guidPrev.HasValue ? guidPrev.Value : Guid.NewGuid();
					replicator.Add(sUrl, guid);
					// Remembers which lines hold references, so the second pass rewrites only
					// those lines.
					mapLineToGuid[i] = guid;
				}
			}
			replicator.Update();
			replicator.SaveState(sCacheMap);

			// GetFullPath lets a relative sOutChannel still yield a folder to measure relative
			// paths from.
			string sOutDir = Path.GetDirectoryName(Path.GetFullPath(sOutChannel));
			foreach (KeyValuePair<int, Guid> kvp in mapLineToGuid) {
				string sLocal = CUtils.GetRelativePath(replicator.GetCachedFileName(kvp.Value), sOutDir).Replace('\\', '/');
				// Keeps group 1, the indent and command word, and re-quotes the new path. Any
				// trailing whitespace on the line is dropped.
				lines[kvp.Key] = c_rxStringLine.Match(lines[kvp.Key]).Groups[1].Value + Quote(sLocal);
			}
		}


	}
}
