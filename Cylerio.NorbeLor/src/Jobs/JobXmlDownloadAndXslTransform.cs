/*
 * Defines the base XML job. It stores a template path and, when the output file does not end in
 * .chn, applies the template as an XSL transform to the downloaded XML. The result is written
 * straight to the output file. The transform object is compiled on first use, reused by later
 * updates and disposed with the job. Template and output paths read from the job's XML are
 * resolved against the reference directory when they are relative.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Xml.Schema;
using System.Xml.Xsl;
using System.Windows.Forms;

using Cylerio.NorbeLor;
using Cylerio.TorbeRa;
using Cylerio.TorbeRa.Interfaces;
using Cylerio.NpNetUtils;
using Cylerio.NpChnl1002Wrapper;
using Microsoft.Win32.SafeHandles;

namespace Cylerio.NorbeLor.Jobs
{
    [Serializable()]
	public class JobXmlDownloadAndXslTransform : JobBase
	{
		/// <summary>
		/// Full template path once ReadElements has resolved it; subclasses also build their
		/// transform from it.
		/// </summary>
		protected string m_sTemplate;
		protected XsltTransform xsltTransform;

		public JobXmlDownloadAndXslTransform() : this(null, null, null, c_tsDefaultPollTime) {}

		public JobXmlDownloadAndXslTransform(string sUrl, string sTemplate, string sOutputChannel, TimeSpan tsPollTime)
            : base(sUrl, sOutputChannel, tsPollTime, JobType.RSSFeed)
		{
            m_sTemplate = sTemplate;
        }

        [XmlElement("Template")]
        public string Template
        {
			get { return m_sTemplate; }
            set { m_sTemplate = value; }
        }

		public override string SuggestedExtension
		{
			get { return ".xml"; }
		}

		public override int ImageIndex
		{
			get { return (int)IndexOfImage.idxImageRss; }
		}

		public override void Dispose()
		{
			base.Dispose();
			if (xsltTransform != null) xsltTransform.Dispose();
		}

        public override string ToString()
        {
            return m_sUrl + "," + m_sTemplate + "," + outputFileName  + "," + m_tsPollTime;
        }

		/// <summary>
		/// Relative paths are combined with sReferenceDirectory, so feed.xsl with C:\jobs gives
		/// C:\jobs\feed.xsl, and rooted paths are kept as they are. OutputFileName and
		/// OutputChannel both set the same output path.
		/// </summary>
		protected override void ReadElements(XmlReader xmlReader, string sName, string sReferenceDirectory)
		{
			switch (xmlReader.Name)
			{
				case "Template":
					string template = xmlReader.ReadElementString();
					this.m_sTemplate = System.IO.Path.IsPathRooted(template) ? template : System.IO.Path.Combine(sReferenceDirectory, template);
					break;
				case "OutputFileName":
				case "OutputChannel":
					string outputChannel = xmlReader.ReadElementString();
					this.outputFileName = System.IO.Path.IsPathRooted(outputChannel) ? outputChannel : System.IO.Path.Combine(sReferenceDirectory, outputChannel);
					break;
				default:
					base.ReadElements(xmlReader, xmlReader.Name, sReferenceDirectory);
					break;
			}
		}
		/// <summary>
		/// Only Template is added here; this method writes no output path.
		/// </summary>
		protected override void WriteElements(XmlWriter xmlWriter)
		{
			base.WriteElements(xmlWriter);
			xmlWriter.WriteElementString("Template", m_sTemplate);
		}

		/// <summary>
		/// Returns only the output folder, such as C:\out for C:\out\feed.xml.
		/// </summary>
		protected override string GetUniqueOutputPath()
		{
			try
			{
				return System.IO.Path.GetDirectoryName(outputFileName);
			}
			catch(Exception exc)
			{
				Trace.WriteLine("JobXmlDownloadAndXslTransform::GetUniqueOutputPath: " + exc);
			}
			return null;
		}
		/// <summary>
		/// Keeps the output file name and replaces its folder: D:\b with C:\out\feed.xml gives
		/// D:\b\feed.xml.
		/// </summary>
		protected override void CreateOutputFileName(string outputName)
		{
			try
			{
				outputFileName = System.IO.Path.Combine(outputName, System.IO.Path.GetFileName(outputFileName));
			}
			catch(Exception exc)
			{
				Trace.WriteLine("JobXmlDownloadAndXslTransform::CreateOutputFileName: " + exc);
			}
		}
		
		protected override void UpdateTarget(CachedItemEventArgs args)
		{
			base.UpdateTarget(args);

			try
			{
				string sExtensionChn = System.IO.Path.GetExtension(outputFileName);
				// Outputs ending in .chn are skipped here; the channel subclass handles them in
				// its own UpdateTarget.
				if (sExtensionChn != ".chn")
				{
					string  sInput = args.fullPathToCachedLocation;
					if (
						File.Exists(sInput) && 
						(args.status == CachedItemStatus.NeedsUpdate || !File.Exists(outputFileName))
						)
					{
						// A missing template ends the update after tracing, with no args.result
						// message and the status unchanged.
						if (!File.Exists(m_sTemplate))
						{
							Trace.WriteLine("JobXmlDownloadAndXslTransform::UpdateTarget({0})", sInput);
							Trace.WriteLine("  skipping, since template file ({0}) does not exist", m_sTemplate);
							return;
						}

						// The folder is created first because the transform writes straight to
						// outputFileName.
						Directory.CreateDirectory(System.IO.Path.GetDirectoryName(outputFileName));

						if (xsltTransform == null)
							xsltTransform = new XsltTransform(m_sTemplate);

						xsltTransform.ApplyTransform(m_sTemplate, sInput, outputFileName);
						args.status = CachedItemStatus.Updated;
					}
				}
			}
			catch(Exception exc)
			{
				// Exceptions from folder creation or the transform leave the status unchanged and
				// put their message in args.result.
				args.result = exc.Message;
				Trace.WriteLine("JobXmlDownloadAndXslTransform::UpdateTarget: Exception " + CLog.DescribeException(exc));
			}
				
		}
	}
}
