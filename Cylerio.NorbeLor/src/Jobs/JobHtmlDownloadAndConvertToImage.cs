/*
 * Defines the job type that gets a web page as an image by running an external screenshot program,
 * then copies that image or cuts a part of it into the output file. CreateCachedItem builds the
 * program's command line from the URL, the browser size, the wait time, the scale flag and any
 * authentication or proxy settings. It attaches UpdateTarget to the cached item's Updated event,
 * so each refresh flows back into this job. The browser size, wait time and scale flag round-trip
 * through the job's XML element alongside the base class fields.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Diagnostics;

using Cylerio.TorbeRa;
using Cylerio.TorbeRa.Interfaces;
using Cylerio.NpNetUtils; // CUtils

namespace Cylerio.NorbeLor.Jobs
{

    /// <summary>
    /// JobHtmlDownloadAndConvertToImage
    /// handle jobs of type JobType.WebPage
    /// The job runs the browser, and takes a screenshot of the designated URL.
    /// The screenshot is saved (possibly cut) to the output file.
    /// </summary>
    public class JobHtmlDownloadAndConvertToImage : JobImage
    {
        /// <summary>
        /// Both constructors set a default 800×600 browser size. The wait time starts at 0 and
        /// scaling starts as enabled.
        /// </summary>
        public JobHtmlDownloadAndConvertToImage(string sUrl, string sDst, bool bCutImage, Rectangle rect)
            : base(sUrl, sDst, bCutImage, rect, JobType.WebPage) {
            this.m_iBrowserWidth = 800;
            this.m_iBrowserHeight = 600;
        }

        public JobHtmlDownloadAndConvertToImage()
            : base(JobType.WebPage) {
            this.m_iBrowserWidth = 800;
            this.m_iBrowserHeight = 600;
        }

        #region public properties
        public int BrowserWidth {
            get { return m_iBrowserWidth; }
            set { m_iBrowserWidth = value; }
        }

        public int BrowserHeight {
            get { return m_iBrowserHeight; }
            set { m_iBrowserHeight = value; }
        }
        public int WaitTime {
            get { return waitTime; }
            set { waitTime = value; }
        }
        public bool ScaleImage {
            get { return scaleImage; }
            set { scaleImage = value; }
        }
        /// <summary>
        /// A fixed icon index shared by every web page job, independent of its settings.
        /// </summary>
        public override int ImageIndex {
            get { return (int)IndexOfImage.idxImageIe; }
        }
        #endregion

        /// <summary>
        /// create the cachedItem (screenshot by means of NpHtml2Image)
        /// </summary>
        /// <param name="sLocalFile">name of the cache item where to save the download</param>
        /// <returns>an ICachedItem, typically a CCachedItemHttp</returns>
        public override ICachedItem CreateCachedItem(string sLocalFile) {
            // The screenshot program is expected to sit in the same directory as the assembly that
            // contains this code.
            Assembly assembly = Assembly.GetExecutingAssembly();
            string sFile = assembly.Location;
            string sPath = Path.GetDirectoryName(sFile);
            string sExe = Path.Combine(sPath, @"NpHtml2Image.exe");
            // String.Format turns the doubled braces into a literal `{0}`, so the first quoted
            // argument stays an open placeholder in the finished string. The remaining slots
            // become the quoted URL, width, height, wait time and "yes" or "no".
            string sArgs = "\"{{0}}\"" +
                           " \"{0}\"" +             // Input file, or URL (if an Internet location)
                           " {1}" +    // browser width
                           " {2}" +    // browser height
                           " {3}" +    // wait time
                           " {4}";      // scale image

            string sInputArgs = string.Format(sArgs, EscapeArgument(m_sUrl), this.m_iBrowserWidth, this.m_iBrowserHeight, waitTime, scaleImage ? "yes" : "no");

            if (base.AuthenticationSettings.Enabled) {
                // Credentials follow a `-a` switch as two quoted, escaped arguments.
                sInputArgs += string.Format(" -a \"{0}\" \"{1}\"", EscapeArgument(AuthenticationSettings.UserName), EscapeArgument(AuthenticationSettings.Password));
            }

            if (base.ProxySettings.ProxyEnabled) {
                // The proxy address and port are joined as one quoted `-p` argument, such as
                // `"host:8080"`. Proxy credentials are appended only when the proxy itself is
                // enabled.
                sInputArgs += string.Format(" -p \"{0}:{1}\"", EscapeArgument(ProxySettings.ProxyAddress), ProxySettings.ProxyPort);

                if (ProxySettings.AuthenticationSettings.Enabled) {
                    sInputArgs += string.Format(" \"{0}\" \"{1}\"", EscapeArgument(ProxySettings.AuthenticationSettings.UserName),
                        EscapeArgument(ProxySettings.AuthenticationSettings.Password));
                }
            }

            CCachedItemHttp ccRetVal = new CCachedItemHttp2Image(this.m_bEnabled, this.m_tsPollTime, sLocalFile, sExe, sInputArgs, m_sUrl, AuthenticationSettings, ProxySettings);
            // Each Updated notification from the cached item is passed to UpdateTarget, which
            // produces the output image.
            ccRetVal.Updated += (s, ea) => this.UpdateTarget(ea);
            return (ccRetVal);
        }

        /// <summary>
        /// Drops the extension from the current output file name; for example, `C:\out\page.jpg`
        /// becomes `C:\out\page`. Any exception is traced and yields null.
        /// </summary>
        protected override string GetUniqueOutputPath() {
            try {
                return (Path.Combine(Path.GetDirectoryName(outputFileName), Path.GetFileNameWithoutExtension(outputFileName)));
            }
            catch (System.Exception e) {
                Trace.WriteLine("JobHtmlDownloadAndConvertToImage::GetUniqueOutputPath: " + e);
            }
            return (null);
        }

        /// <summary>
        /// Keeps the current extension and replaces the rest; for example, `C:\out\x` with
        /// `page.jpg` becomes `C:\out\x.jpg`.
        /// </summary>
        protected override void CreateOutputFileName(string outputName) {
            try {
                outputFileName = outputName + Path.GetExtension(outputFileName);
            }
            catch (System.Exception e) {
                Trace.WriteLine("JobHtmlDownloadAndConvertToImage::CreateOutputFileName: " + e);
            }
        }

        #region XML Serializable Members
        /// <summary>
        /// Elements are matched by name, and unrecognized names go to the base class. A missing
        /// element keeps the constructor default. An unparsable value still overwrites the field,
        /// because TryParse sets its out parameter to 0 or false on failure; for example, a bad
        /// BrowserWidth becomes 0 rather than 800.
        /// </summary>
        protected override void ReadElements(XmlReader xmlReader, String sName, string sReferenceDirectory) {
            switch (xmlReader.Name) {
                case "BrowserWidth": int.TryParse(xmlReader.ReadElementString(), out m_iBrowserWidth); break;
                case "BrowserHeight": int.TryParse(xmlReader.ReadElementString(), out m_iBrowserHeight); break;
                case ScaleImageTag: bool.TryParse(xmlReader.ReadElementString(), out scaleImage); break;
                case WaitTimeTag: int.TryParse(xmlReader.ReadElementString(), out waitTime); break;
                default: base.ReadElements(xmlReader, xmlReader.Name, sReferenceDirectory); break; // call base initializer
            }
        }

        protected override void WriteElements(XmlWriter xmlWriter) {
            // The base fields are written first, then the four fields of this type, using the same
            // tag names that ReadElements matches.
            base.WriteElements(xmlWriter);
            xmlWriter.WriteElementString("BrowserWidth", XmlConvert.ToString(m_iBrowserWidth));
            xmlWriter.WriteElementString("BrowserHeight", XmlConvert.ToString(m_iBrowserHeight));
            xmlWriter.WriteElementString(ScaleImageTag, XmlConvert.ToString(scaleImage));
            xmlWriter.WriteElementString(WaitTimeTag, XmlConvert.ToString(waitTime));
        }
        #endregion

        #region private implementation

        /// <summary>
        /// UpdateTarget
        /// </summary>
        /// <param name="args">Arguments containing this objects name, local filename</param>
        protected override void UpdateTarget(CachedItemEventArgs args) {
            // The base update runs first. If the screenshot file is missing, the job leaves the
            // output untouched.
            base.UpdateTarget(args);

            // determine filenames
            string sInJpg = args.fullPathToCachedLocation;
            if (File.Exists(sInJpg) == false)
                return;

            // check whether we can update (are we modified ?)
            if ((args.status == CachedItemStatus.NeedsUpdate) || (File.Exists(this.outputFileName) == false)) {
                try {
                    // save (possibly cut) image
                    if (m_bCutImage == true) {
                        // Only the area in m_rect is saved. Otherwise the whole image is copied
                        // and any existing output is overwritten.
                        CUtils.SavePart(sInJpg, outputFileName, m_rect);
                    } else {
                        File.Copy(sInJpg, outputFileName, true);
                    }

                    args.status = CachedItemStatus.Updated;
                }
                catch (Exception e) {
                    // On failure the error message is stored in the event arguments and the status
                    // is left as it was, not set to Updated.
                    args.result = e.Message;
                    Trace.WriteLine("JobHtmlDownloadAndConvertToImage::UpdateTarget: Exception " + e.Message);
                }
            }
        }

        /// <summary>
        /// escape a value so it stays a single quoted command line argument
        /// </summary>
        private static string EscapeArgument(string value) {
            // Follows the Windows command-line rule that backslashes are literal except when they
            // come before a quote. Null or empty input is returned unchanged.
            if (string.IsNullOrEmpty(value))
                return value;

            StringBuilder sb = new StringBuilder();
            int backslashes = 0;
            foreach (char c in value) {
                if (c == '\\') {
                    backslashes++;
                    continue;
                }
                if (c == '"') {
                    // A run of n backslashes before a quote becomes 2n+1 backslashes. For example,
                    // `a\"b` becomes `a\\\"b`, which parses back to `a\"b`.
                    sb.Append('\\', backslashes * 2 + 1);
                } else {
                    sb.Append('\\', backslashes);
                }
                sb.Append(c);
                backslashes = 0;
            }
            // Trailing backslashes are doubled because the caller puts a closing quote after the
            // value; for example, `C:\dir\` becomes `C:\dir\\`.
            sb.Append('\\', backslashes * 2);
            return sb.ToString();
        }
        #endregion

        #region private member variables
        private const string ScaleImageTag = "ScaleImage";
        private const string WaitTimeTag = "WaitTime";
        private int m_iBrowserHeight;
        private int m_iBrowserWidth;
        private int waitTime;
        /// <summary>
        /// Scaling stays on unless the XML explicitly turns it off or holds a value that is not a
        /// valid boolean.
        /// </summary>
        private bool scaleImage = true;
        #endregion
    } // JobHtmlDownloadAndConvertToImage
} // Cylerio.NorbeLor.Jobs
