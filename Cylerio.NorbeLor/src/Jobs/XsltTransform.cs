using System;
using System.Xml;
using System.Xml.Xsl;

namespace Cylerio.NorbeLor.Jobs
{
	/// <summary>
	/// Applies an XSLT template to an XML file; the compiled template is kept between calls.
	/// </summary>
	public class XsltTransform : IDisposable
	{
		private XslCompiledTransform m_transform;
		private string m_sTemplate;

		public XsltTransform(string sTemplate)
		{
			Load(sTemplate);
		}

		private void Load(string sTemplate)
		{
			XslCompiledTransform transform = new XslCompiledTransform();
			transform.Load(sTemplate, new XsltSettings(true, false), new XmlUrlResolver());
			m_transform = transform;
			m_sTemplate = sTemplate;
		}

		/// <summary>
		/// Transforms sXmlIn with sTemplate (compiled again when it is another one) and writes sOutFile.
		/// </summary>
		public void ApplyTransform(string sTemplate, string sXmlIn, string sOutFile)
		{
			if (m_transform == null || sTemplate != m_sTemplate)
				Load(sTemplate);

			XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
			using (XmlReader reader = XmlReader.Create(sXmlIn, readerSettings))
			using (XmlWriter writer = XmlWriter.Create(sOutFile, m_transform.OutputSettings))
			{
				m_transform.Transform(reader, null, writer);
			}
		}

		public void Dispose()
		{
			m_transform = null;
		}
	}
}
