/*
 * Loads the job list from an XML configuration file and saves it back, and writes a control
 * channel that lists the outputs of the jobs that produce channels. Reading walks the file element
 * by element and builds each job from its element name through a factory. If any job had no Id,
 * the file is written back so the new Ids persist. Writing serializes each job under an `items`
 * root. The combined overload then regenerates the control channel from the same collection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Diagnostics;
using System.Collections;

using Cylerio.NpNetUtils;
using Cylerio.TorbeRa;
using Cylerio.NorbeLor.Jobs;

namespace Cylerio.NorbeLor
{
    public class JobGeneric
    {
        /// <summary>
        /// If the file does not exist, nothing happens and the collection keeps its current
        /// contents. Read errors are traced and rethrown. The reader is closed in the finally block
        /// before any rewrite, so the file is no longer held open when WriteConfigFile opens it for
        /// writing.
        /// </summary>
        public static void ReadConfigFile(ICollection<JobBase> col, string sFile)
        {
            bool bNewIdsGenerated = false;
            if (File.Exists(sFile))
            {
                XmlReader reader = null;
                try
                {
                    reader = XmlReader.Create(sFile);
                    string sReferenceDirectory = Path.GetDirectoryName(sFile);
                    // Relative paths inside job elements are resolved against the config file's
                    // own directory.
                    bNewIdsGenerated = ReadConfigFile(col, reader, sReferenceDirectory);
                }
                catch (Exception e)
                {
                    Trace.WriteLine(CLog.DescribeException(e));
                    throw;
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }

                // Write the newly generated Id's to the file.
                if (bNewIdsGenerated)
                    WriteConfigFile(col, sFile);
            }
        }
        /// <summary>
        /// A null path skips the control channel entirely. Only the two channel-producing job types
        /// contribute entries, in collection order. Each entry is the job's output path relative to
        /// the control channel directory, with backslashes turned into forward slashes; for
        /// example, `news\a.chn` becomes `news/a.chn`.
        /// </summary>
        public static void WriteControlChannel(ICollection<JobBase> col, string sFileControlChannel)
        {
            if (sFileControlChannel != null)
            {
                string sControlChannelDir = Path.GetDirectoryName(sFileControlChannel);
                if (!Directory.Exists(sControlChannelDir))
                    Directory.CreateDirectory(sControlChannelDir);


                List<string> lstChannel = new List<string>();

                foreach (JobBase job in col)
                {
                    bool bWriteChannel = job is Jobs.JobXmlDownloadAndConvertToChannel || job is Jobs.JobChannelReplication;

                    if (bWriteChannel)
                    {
                        string relTo = CUtils.GetRelativePath(job.OutputFileName,
                            sControlChannelDir);

                        StringBuilder sbRelTo = new StringBuilder(relTo);
                        sbRelTo.Replace('\\', '/');

                        lstChannel.Add(sbRelTo.ToString());
                    }
                }
                NpChnl1002Wrapper.Chnl1002Wrapper.GenerateControlChannel(sFileControlChannel, lstChannel);
            }
        }
        /// <summary>
        /// The configuration is written before the control channel. A failed config write is only
        /// traced, so the channel is still generated.
        /// </summary>
        public static void WriteConfigFile(ICollection<JobBase> col, string sFile, string sFileControlChannel)
        {
            WriteConfigFile(col, sFile);
            WriteControlChannel(col, sFileControlChannel);
        }
        /// <summary>
        /// Both the convert-to-channel name and the XslTransform name produce a
        /// JobXmlDownloadAndConvertToChannel. Any other name, including `items` and the child
        /// elements of a job, returns null, so the caller skips that element.
        /// </summary>
        static JobBase JobFactory(string sName)
        {
            if (sName == typeof(JobXmlDownloadAndConvertToChannel).Name ||
                sName == typeof(JobXmlDownloadAndXslTransform).Name)
                    return new JobXmlDownloadAndConvertToChannel();

            if (sName == typeof(JobImageDownloadAndConvert).Name)
                return new JobImageDownloadAndConvert();

            if (sName == typeof(JobHtmlDownloadAndConvertToImage).Name)
                return new JobHtmlDownloadAndConvertToImage();

            if (sName == typeof(JobChannelReplication).Name)
                return new JobChannelReplication();

            if (sName == typeof(JobExcelDownloadAndConvertToImage).Name)
                return new JobExcelDownloadAndConvertToImage();

            return null;
        }
        /// <summary>
        /// Clears the collection first, so the result reflects only this file. Reading stops at the
        /// closing `items` tag or at the end of input. The return value is true when at least one
        /// job had an empty Id and received a fresh Guid.
        /// </summary>
        static bool ReadConfigFile(ICollection<JobBase> col, XmlReader reader, string sReferenceDirectory)
        {
            col.Clear();
            bool bNewIdsGenerated = false;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        JobBase job = JobFactory(reader.Name);
                        if (job != null)
                        {
                            job.ReadXmlItem(reader, reader.Name, sReferenceDirectory);
                            if (job.Id == Guid.Empty)
                            {
                                job.Id = Guid.NewGuid();
                                bNewIdsGenerated = true;
                            }
                            col.Add(job);
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (reader.Name == "items")
                            return bNewIdsGenerated;
                        break;
                    case XmlNodeType.Text:
                        break;
                    default:
                        break;
                }
            }
            return bNewIdsGenerated;
        }
        /// <summary>
        /// Exceptions here are traced but not rethrown.
        /// </summary>
        static void WriteConfigFile(ICollection<JobBase> col, string sFile)
        {
            XmlWriter writer = null;
            try
            {
                XmlWriterSettings settings = new XmlWriterSettings { Indent = true };
                writer = XmlWriter.Create(sFile, settings);
                if (writer != null)
                {
                    writer.WriteStartDocument();
                    
                    writer.WriteComment
                    (@"
This is a configuration file for the Cylerio Newsfeed Server.

The Cylerio Newsfeed Server is most often used to automatically display content from your CMS 
system or any publicly available Rss feed (or other XML file) through the Cylerio Screensaver.

Each item links one of these XML files or RSS feeds with a stylesheet (or template channel).
The XML file (or RSS feed etc) is enclosed by <Url> tags.
The stylesheet enclosed by <Template> tags determines what elements of an XML file or RSS feed will be
displayed and how.

<OutputChannel> denotes where the channel will be stored.
This channel is most often one of many more that Cylerio Screensaver (or Desktop Player) is
subscribed to.

This particular file is generated by the configuration utility of the Cylerio Newsfeed Server, 
but you may also maintain it manually.

Just double-click index.chn in the published directory to see the results in your Cylerio Desktop
Player.
"
                );

                    // Every job is written inside this single root element, which is the element
                    // whose end the reader treats as the end of the list.
                    writer.WriteStartElement("items");

                    foreach(JobBase job in col)
                        job.Write(writer);

                    // WriteEndDocument also closes the still-open `items` element.
                    writer.WriteEndDocument();
                    writer.Close();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(CLog.DescribeException(e));
            }
            finally
            {
                if (writer != null)
                    writer.Close();
            }
        }
    }
}
