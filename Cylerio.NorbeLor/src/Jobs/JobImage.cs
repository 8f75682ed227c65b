/*
 * Holds the settings of an image job: whether to cut the image, the cut rectangle, and file naming
 * that keeps the output's extension. WriteElements and ReadElements store the two settings as XML
 * elements and pass everything else to JobBase. GetUniqueOutputPath and CreateOutputFileName form
 * a pair: the first strips the extension and the second puts it back.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Xml;
using Cylerio.TorbeRa;
using Cylerio.NpNetUtils;

namespace Cylerio.NorbeLor.Jobs
{
    public class JobImage : JobBase
    {
        public JobImage(string sUrl, string sDst, bool bCutImage, Rectangle rect, JobType jobType)
            : base(sUrl, sDst, c_tsDefaultPollTime, jobType)
        {
            m_bCutImage = bCutImage;
            m_rect = rect;
        }

        /// <summary>
        /// Creates an empty job: no URL or destination, cutting off, empty rectangle.
        /// </summary>
        public JobImage(JobType jobType) : this(null, null, false, Rectangle.Empty, jobType)
        {
        }

        // Constants --------------
        const string CutImageTag = "CutImage";
        const string RectTag = "Rect";
        const string sDefaultExtension = ".jpg";

        // Member Vars --------------
        protected bool m_bCutImage;
        protected Rectangle m_rect;

        // Overridables --------------
        public Rectangle ImageRectangle
        {
            get
            {
                return m_rect;
            }
            set
            {
                m_rect = value;
            }
        }

        public bool CutImage
        {
            get
            {
                return m_bCutImage;
            }
            set
            {
                m_bCutImage = value;
            }
        }

        public override string SuggestedExtension
        {
            get
            {
                // The existing output extension wins; a null or extensionless output name falls
                // back to .jpg.
                if (outputFileName != null)
                {
                    string sExt = Path.GetExtension(outputFileName);
                    if (sExt.Length > 0)
                        return sExt;
                }

                return sDefaultExtension;
            }
        }

        public override int ImageIndex
        {
            get
            {
                return (int)IndexOfImage.idxImageExcel;
            }
        }

        protected override void WriteElements(XmlWriter xmlWriter)
        {
            base.WriteElements(xmlWriter);
            // XmlConvert writes true or false, which bool.TryParse in ReadElements reads back.
            xmlWriter.WriteElementString(CutImageTag, XmlConvert.ToString(m_bCutImage));
            CUtils.WriteRect(xmlWriter, RectTag, m_rect);
        }

        // Name is always fixed for images as we cache them if they are requested more than once.
        protected override string GetUniqueOutputPath()
        {
            try
            {
                // Drops the extension, so C:\out\pic.png gives C:\out\pic.
                return Path.Combine(Path.GetDirectoryName(outputFileName), Path.GetFileNameWithoutExtension(outputFileName));
            }
            catch (Exception e)
            {
                Trace.WriteLine("JobImage::GetUniqueOutputPath: " + e);
            }

            return null;
        }

        protected override void CreateOutputFileName(string outputName)
        {
            try
            {
                // Re-appends the current extension to the new base name, e.g. D:\x\pic2 plus .png;
                // on an exception the name is left unchanged.
                outputFileName = outputName + Path.GetExtension(outputFileName);
            }
            catch (Exception e)
            {
                Trace.WriteLine("JobImage::CreateOutputFileName: " + e);
            }
        }

        protected override void ReadElements(XmlReader xmlReader, string sName, string sReferenceDirectory)
        {
            // Matches on the element name; unknown elements go to the base class with
            // xmlReader.Name as the name.
            switch (xmlReader.Name)
            {
                case CutImageTag:
                    // An unparsable value sets m_bCutImage to false.
                    bool.TryParse(xmlReader.ReadElementString(), out m_bCutImage);
                    break;
                case RectTag:
                    // CUtils.ReadRect is the counterpart of the CUtils.WriteRect call in
                    // WriteElements.
                    m_rect = CUtils.ReadRect(xmlReader);
                    break;
                default:
                    base.ReadElements(xmlReader, xmlReader.Name, sReferenceDirectory);
                    break;
            }
        }
    }
}
