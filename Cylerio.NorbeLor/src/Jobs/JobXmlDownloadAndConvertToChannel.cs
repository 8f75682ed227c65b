/*
 * Defines a job that turns downloaded XML into a channel file when the output file name ends in
 * .chn. The base class handles every other extension, since its UpdateTarget runs the opposite
 * test. A template ending in .xsl or .xslt is first applied to a temporary .chn file.
 * Chnl1002Wrapper.OptimizeChannel then writes the output from that file, handing media to a
 * replicator that carries the job's authentication and proxy settings, and the output is re-saved
 * in code page 1252. Any other template is passed as a channel template to
 * SimpleXmlTransform.GenerateChannel with a similar replicator.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Xml.Schema;
using System.Runtime.InteropServices;
using System.Xml.Xsl;
using System.Windows.Forms;
using System.Text;

using Cylerio.NorbeLor;
using Cylerio.TorbeRa;
using Cylerio.TorbeRa.Interfaces;
using Cylerio.NpNetUtils;
using Cylerio.NpChnl1002Wrapper;
using Microsoft.Win32.SafeHandles;

namespace Cylerio.NorbeLor.Jobs
{
    [Serializable()]
    public class JobXmlDownloadAndConvertToChannel : JobXmlDownloadAndXslTransform
	{
		/// <summary>
		/// Passed unchanged to each replicator's constructor.
		/// </summary>
		private const bool m_bMediaInSubdirectory = false;
		/// <summary>
		/// Code page 1252 with the job's own encoder fallback for characters outside it and the
		/// standard replacement fallback for bytes it cannot decode. It is built once per job in
		/// the constructor.
		/// </summary>
		private readonly Encoding m_encoding;

		public JobXmlDownloadAndConvertToChannel() : this(null, null, null) {}
		public JobXmlDownloadAndConvertToChannel(string sUrl, string sTemplate, string sOutputChannel)
			: this(sUrl, sTemplate, sOutputChannel, c_tsDefaultPollTime)
		{
		}
		public JobXmlDownloadAndConvertToChannel(string sUrl, string sTemplate, string sOutputChannel, TimeSpan tsPollTime)
			: base(sUrl, sTemplate, sOutputChannel, tsPollTime)
		{
			m_encoding = Encoding.GetEncoding(1252, new EncoderReplaceByHtmlEscapeSequenceFallback(), System.Text.DecoderFallback.ReplacementFallback);
		}

		/// <summary>
		/// Saves the channel in encoding e to a GUID-named .chn file in the system temp folder,
		/// then copies it over the original. The temp file is removed even on failure, and an error
		/// while removing it is only traced.
		/// </summary>
		private static void ConvertToDefaultPlayerEncoding(string sChannel, Encoding e)
		{
			// to fix bug 4399 - the player reads these channels in ansi (1252) mode; characters like åäö are written as html escape sequences where needed
			string sTempFileName = Path.ChangeExtension(Guid.NewGuid().ToString(), ".chn");
			string sTempFilePath = Path.Combine(Path.GetTempPath(), sTempFileName);
			try
			{
				CUtils.SaveAsWithCodePage(sChannel, sTempFilePath, e);
				File.Copy(sTempFilePath, sChannel, true);
			}
			finally
			{
				try
				{
					if (File.Exists(sTempFilePath)) File.Delete(sTempFilePath);

				}
				catch(Exception exc)
				{
					Trace.WriteLine("JobXmlDownloadAndConvertToChannel::ConvertToDefaultPlayerEncoding: Exception " + exc);
				}
			}
		}

		/// <summary>
		/// Throws FileNotFoundException when the template is missing, which UpdateTarget turns into
		/// an args.result message, unlike the base class, which returns without one. The transform
		/// is compiled on first use and reused by later updates of this job.
		/// </summary>
		private void GenerateChannelFromXsl(string sXmlIn)
		{
            if (!File.Exists(m_sTemplate))
			{
				Trace.WriteLine("GenerateChannelFromXsl({0})", sXmlIn);
				Trace.WriteLine("  skipping, since template file ({0}) does not exist", m_sTemplate);
				throw new FileNotFoundException("The template file does not exist.", m_sTemplate);
			}

			string sTempFileName = Path.ChangeExtension(Guid.NewGuid().ToString(), ".chn");
			string sTempFilePath = Path.Combine(Path.GetTempPath(), sTempFileName);

			if (xsltTransform == null)
				xsltTransform = new XsltTransform(m_sTemplate);

			try
			{
				// The transform writes to a temp file, not the output. OptimizeChannel produces
				// the output from it, and the finally deletes the temp file whether or not that
				// step succeeded.
				xsltTransform.ApplyTransform(m_sTemplate, sXmlIn, sTempFilePath);

				string sDirectoryConstants = System.IO.Path.GetDirectoryName(outputFileName);

				ReplicatorHandlingPreviouslyReplicatedItems replicator = new ReplicatorHandlingPreviouslyReplicatedItems(sDirectoryConstants, m_bMediaInSubdirectory);
				replicator.AuthenticationSettings = AuthenticationSettings;
				replicator.ProxySettings = ProxySettings;

                Chnl1002Wrapper.OptimizeChannel(outputFileName, sTempFilePath, System.IO.Path.GetDirectoryName(m_sTemplate), false, true,
                    EnBandwidthOptimizationType.Screen, false, replicator);
			}
			finally
			{
				try
				{
                    if (File.Exists(sTempFilePath)) File.Delete(sTempFilePath);

				}
				catch(Exception exc)
				{
					Trace.WriteLine("JobXmlDownloadAndConvertToChannel::GenerateChannelFromXsl: Exception " + exc);
				}
			}
			
			// to fix bug 4399
			ConvertToDefaultPlayerEncoding(this.outputFileName, this.m_encoding);
		}

		/// <summary>
		/// Unlike the XSL path, this path makes no template existence check and no code page
		/// conversion.
		/// </summary>
		private void GenerateChannelFromChannelTemplate(string sXmlIn)
		{
			string sDirectoryConstants = System.IO.Path.GetDirectoryName(outputFileName);

			ReplicatorHandlingPreviouslyReplicatedItems replicator = new ReplicatorHandlingPreviouslyReplicatedItems(sDirectoryConstants, m_bMediaInSubdirectory);
			replicator.AuthenticationSettings = AuthenticationSettings;
			replicator.ProxySettings = ProxySettings;

            SimpleXmlTransform.GenerateChannel(outputFileName, m_sTemplate, sXmlIn, false, replicator);
		}

		protected override void UpdateTarget(CachedItemEventArgs args)
		{
			base.UpdateTarget(args);

			string sExtensionChn = Path.GetExtension(outputFileName);
			// Case-sensitive match. The base UpdateTarget, which runs first, uses the same test
			// negated, so only one of them generates output.
			if (sExtensionChn == ".chn")
			{
				string sInput = args.fullPathToCachedLocation;

				if ( File.Exists(sInput) && (args.status == CachedItemStatus.NeedsUpdate || !File.Exists(outputFileName)) )
				{
					try
					{
						// The template extension is compared in lower case, so .XSL also selects
						// the XSL path; every other extension, .chn or not, goes to the
						// channel-template path.
						string extension = System.IO.Path.GetExtension(m_sTemplate).ToLowerInvariant();

						switch (extension)
						{
							case ".chn":
								GenerateChannelFromChannelTemplate(sInput);
								break;
							case ".xslt":
							case ".xsl":
								GenerateChannelFromXsl(sInput);
								break;
							default:
								GenerateChannelFromChannelTemplate(sInput);
								break;
						}

						// Set only when generation did not throw; an exception leaves the status
						// unchanged and records its message.
						args.status = CachedItemStatus.Updated;
					}
					catch (Exception exc)
					{
						args.result = exc.Message;
						Trace.WriteLine("JobXmlDownloadAndConvertToChannel::UpdateTarget: Exception " + exc.Message);
					}
				}
			}
		}
	}
}
