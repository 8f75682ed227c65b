using System;
using System.Xml;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;

using Cylerio.TorbeRa;
using Cylerio.TorbeRa.Interfaces;
using Cylerio.NpNetUtils;
using Cylerio.NpChnl1002Wrapper;


namespace Cylerio.NorbeLor.Jobs
{
    /// <summary>
    /// JobChannelReplication
    /// 
    /// Can be used to fetch a 'master' channel. Replication means
    /// that all media files are fetched as well, and adapted to reflect the
    /// local media directory (default: location of the other media files)
    /// 
    /// 1. Determine local medialocation (= local medialocation of other media in the same directory) as sMediaDirectoryDstChannel
    /// 2  Determine remote medialocation as sMediaDirectorySrcChannel
    /// 3. Read the channel as designated by the url (sInChannel)
    /// 4. Determine referrals within this channel (using Chnl1002Wrapper), and adapt the item href's so they refer to the local media directory
    /// 5. Download and monitor the media files
    /// </summary>
    public class JobChannelReplication : JobBase
    {
        public JobChannelReplication()
            : base(JobType.Channel) {
        }
        public JobChannelReplication(string sUrl, string sOutputChannel)
            : this(sUrl, sOutputChannel, JobBase.c_tsDefaultPollTime) {
        }
        public JobChannelReplication(string sUrl, string sOutputChannel, TimeSpan tsPollTime)
            : base(sUrl, sOutputChannel, tsPollTime, JobType.Channel) {
        }
        #region public properties
        public override int ImageIndex {
            get { return (int)IndexOfImage.idxImageChannel; }
        }
        public override string SuggestedExtension {
            get { return ".chn"; }
        }
        #endregion
        /// <summary>
        /// GetUniqueOutputPath(): Returns location of the output channel
        /// </summary>
        /// <returns>Folder containing the output channel</returns>
        protected override string GetUniqueOutputPath() {
            try {
                return (Path.GetDirectoryName(outputFileName));
            }
            catch (System.Exception e) {
                Trace.WriteLine("JobChannelReplication::GetUniqueOutputPath: " + e.Message);
            }
            return (null);
        }
        /// <summary>
        /// CreateOutputFilename()
        /// </summary>
        /// <param name="outputName">directory to use when creating output file</param>
        protected override void CreateOutputFileName(string outputName) {
            try {
                outputFileName = Path.Combine(outputName, Path.GetFileName(outputFileName));
            }
            catch (System.Exception e) {
                Trace.WriteLine("JobChannelReplication::CreateOutputFileName: " + e.Message);
            }
        }
        /// <summary>
        /// UpdateTarget
        /// </summary>
        /// <param name="args">Arguments containing this objects name, local filename</param>
        protected override void UpdateTarget(CachedItemEventArgs args) {
            base.UpdateTarget(args);

            // determine filenames
            string sInChannel = args.fullPathToCachedLocation;
            if (File.Exists(sInChannel) == false)
                return;

            // check if the task is up to date
            // if -(a) initial update
            // or -(b) the local poll time has expired
            // then - update the channel
            if ((args.status == CachedItemStatus.NeedsUpdate) || (DateTime.Now >= args.dtNextPollTime)) {
                // check whether we can update (are we modified ?)
                try {
                    // parameters
                    string sMediaDirectorySrcChannel = CUtils.UrlGetDirectory(this.m_sUrl);

                    // replicate channel
                    ReplicateChannel(outputFileName, sInChannel, sMediaDirectorySrcChannel);

                    // indicate success?
                    if (args.status == CachedItemStatus.NeedsUpdate) {
                        args.status = CachedItemStatus.Updated;
                    }
                }
                catch (Exception e) {
                    args.result = e.Message;
                    Trace.WriteLine("JobChannelReplication::UpdateTarget: Exception " + e.Message);
                }
            }
        }

        private void ReplicateChannel(string sOutChannel, string sInChannel, string sMediaDirectorySrcChannel) {
            // retrieve media directory
            Directory.CreateDirectory(Path.GetDirectoryName(sOutChannel));
            string sMediaDirectoryDstChannel = Path.GetDirectoryName(sOutChannel);

            // create replicator
            string sAltCacheDir = Chnl1002Wrapper.m_sWorkDir;
            ReplicatorHandlingPreviouslyReplicatedItems replicatorForMedia = new ReplicatorHandlingPreviouslyReplicatedItems(sMediaDirectoryDstChannel, true);
            replicatorForMedia.AuthenticationSettings = base.AuthenticationSettings;
            replicatorForMedia.ProxySettings = base.ProxySettings;

            string sCacheMap = DetermineCacheMap(replicatorForMedia, false, sAltCacheDir, sOutChannel);
            replicatorForMedia.ReadState(sCacheMap);

            // retrieve list of referenced media
            IList<string> as_sMediaItems = Chnl1002Wrapper.RetrieveAllReferredFiles(false, sMediaDirectorySrcChannel, sInChannel);

            // add the items in the list to the replicator
            foreach (var sMedia in as_sMediaItems) {
                // lookup existing guid
                Guid? guidPrev = replicatorForMedia.GetCachedItemGuidByOriginalName(sMedia);
                Guid guid = guidPrev.HasValue ? guidPrev.Value : Guid.NewGuid();
                replicatorForMedia.Add(sMedia, guid);
            }

            // update and save cachemap
            replicatorForMedia.Update();
            replicatorForMedia.SaveState(sCacheMap);

            File.Copy(sInChannel, sOutChannel, true);
        }

        private static string DetermineCacheMap(IReplicatorHandlingPreviouslyReplicatedItems replicatorForMedia, bool bMediaInSubdir, string sAltCacheDir, string sOutChannel) {
            if (bMediaInSubdir == true) {
                return (Path.Combine(replicatorForMedia.sCacheDir, "CacheMap.xml"));
            }

            // put cachemap in special cachedir
            if (sAltCacheDir != null) {
                string sChannelSubDir = Path.GetDirectoryName(sOutChannel);
                sChannelSubDir = Path.GetFileName(sChannelSubDir);
                string sChnName = Path.GetFileName(sOutChannel);
                string sCacheMapFileName = "CacheMap_" + sChannelSubDir + "_" + sChnName;
                sCacheMapFileName = Path.ChangeExtension(sCacheMapFileName, "xml");
                return (Path.Combine(sAltCacheDir, sCacheMapFileName));
            }

            return (Path.Combine(replicatorForMedia.sCacheDir, "CacheMap.xml"));
        }
    } // JobChannelReplication
} // Cylerio.NorbeLor.Jobs
