/*
 * Holds the settings of one download job and persists them as child elements: source URL, output
 * file, poll interval, enabled flag, id, name, and server and proxy credentials. Write wraps
 * WriteElements in an element named after the runtime type. ReadXmlItem walks elements until a
 * named end tag and hands each one to ReadElements. CreateCachedItem turns the current settings
 * into a CCachedItemHttp whose Updated event calls UpdateTarget, so each poll finishes there.
 * Derived classes supply the extension, the image index and the output-path naming.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;
using Cylerio.NpNetUtils;
using Cylerio.TorbeRa.Interfaces;

namespace Cylerio.TorbeRa
{

    /// <summary>
    /// A job that downloads a resource from a url over http.
    /// </summary>
    [Serializable]
    public abstract class JobBase
    {
        #region Constructors
        /// <summary>
        /// Starts with no URL or destination, the one-hour default poll time, an empty id and no
        /// name.
        /// </summary>
        protected JobBase(JobType type) : this(null, null, c_tsDefaultPollTime, type)
        {
        }
        protected JobBase(string sUrl, string sDst, TimeSpan tsPollTime, JobType type)
            : this(sUrl, sDst, tsPollTime, Guid.Empty, type, null)
        {
        }
        /// <summary>
        /// Every job starts enabled, stamped with the current time as its entry time, and with its
        /// own new authentication and proxy settings objects, which WriteElements and ReadElements
        /// use without null checks. The last-updated and last-checked texts start as
        /// DateTime.MinValue formatted by CUtils.MyToString.
        /// </summary>
        protected JobBase(string sUrl, string sDst, TimeSpan tsPollTime, Guid id, JobType type, string name)
        {
            this.type = type;
            this.m_bEnabled = true;
            this.m_sUrl = sUrl;
            outputFileName = sDst;
            this.m_tsPollTime = tsPollTime;
            this.m_dtEntered = System.DateTime.Now;
            this.id = id;
            this.name = name;
            LastUpdatedTime = CUtils.MyToString(DateTime.MinValue);
            LastCheckedTime = CUtils.MyToString(DateTime.MinValue);
            authenticationSettings = new AuthenticationSettings();
            proxySettings = new ProxySettings();
        }
        #endregion

        #region Members
        [XmlIgnore]
        public string Url
        {
            get { return m_sUrl; }
            set { m_sUrl = value; }
        }

        [XmlIgnore]
        public TimeSpan PollTime
        {
            get { return m_tsPollTime; }
            set { m_tsPollTime = value; }
        }

        [XmlElement("OutputFileName")]
        public string OutputFileName
        {
            get { return outputFileName; }
            set { outputFileName = value; }
        }

        [XmlElement("Enabled")]
        public bool Enabled
        {
            get { return m_bEnabled; }
            set { m_bEnabled = value; }
        }

        [XmlElement("Id")]
        public Guid Id
        {
            get { return id; }
            set { id = value; }
        }

        private string name;
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// Both accessors go to the abstract path methods. The setter stores nothing itself, so the
        /// derived CreateOutputFileName decides what an assigned name becomes.
        /// </summary>
        public string UniqueOutputPath
        {
            get { return GetUniqueOutputPath();  }
            set { CreateOutputFileName(value); }
        }

        /// <summary>
        /// Nothing in this class sets Result, and the two time texts are set only in the
        /// constructor.
        /// </summary>
        public string LastUpdatedTime { get; set; }

        public string LastCheckedTime { get; set; }

        public string Result { get; set; }

        public JobType Type
        {
            get
            {
                return type;
            }
        }
        private readonly IAuthenticationSettings authenticationSettings = null;
        public IAuthenticationSettings AuthenticationSettings
        {
            get
            {
                return authenticationSettings;
            }
        }
        private readonly IProxySettings proxySettings = null;
        public IProxySettings ProxySettings
        {
            get
            {
                return proxySettings;
            }
        }
        #endregion

        #region Output handling
        /// <summary>
        /// Used to suggest a file extension
        /// </summary>
        [XmlIgnore]
        public abstract string SuggestedExtension
        {
            get;
        }

        public abstract int ImageIndex
        {
            get;
        }

        protected abstract String GetUniqueOutputPath();
        protected abstract void CreateOutputFileName(String outputName);
        #endregion

        #region Create
        #region Object lifecycle
        public virtual void Dispose()
        {
        }
        #endregion

        #region Xml serialization
        /// <summary>
        /// Write an element containing suitable data to fully specify this job.
        /// </summary>
        public void Write(XmlWriter w)
        {
            // The element name is the runtime type's name, so a job of a derived class is written
            // under that class's name.
            w.WriteStartElement(this.GetType().Name);
            WriteElements(w);
            w.WriteEndElement();
        }
        #endregion
        #endregion

        #region Use CachedItem
        /// <summary>
        /// Reads child elements of the current job until the end tag named sEndElement appears,
        /// passing over end tags with other names. Any exception is traced and rethrown, so the
        /// caller decides what a half-read job means.
        /// </summary>
        public void ReadXmlItem( XmlReader reader, String sEndElement, String sReferenceDirectory )
        {
            try
            {
                while( reader.Read() )
                {
                    switch( reader.NodeType )
                    {
                        case XmlNodeType.Element :
                            // ReadElements consumes the whole element for the names it knows. For
                            // other names nothing is consumed, and the loop goes on into that
                            // element's children.
                            ReadElements( reader, reader.Name, sReferenceDirectory );
                            break;
                        case XmlNodeType.EndElement :
                            if( reader.Name == sEndElement )
                                return;
                            break;
                    }
                }
                // a fault of the reader that an element's own catch took still leaves the job unread
                if( reader.ReadState == ReadState.Error )
                    throw new XmlException( "The job " + sEndElement + " is cut short." );
            }
            catch( Exception e )
            {
                Trace.WriteLine( "JobBase::ReadXmlItem: Exception " + CLog.DescribeException(e) );
                throw;
            }
        }

        /// <summary>
        /// Decorate this instance's settings at the time it's called with a cached resource.
        /// </summary>
        public virtual ICachedItem CreateCachedItem(String sLocalFile)
        {
            // The enabled flag, poll time and URL are copied as they stand at this call, so later
            // changes to those job fields do not reach the returned item. The URL becomes the
            // item's source name.
            CCachedItemHttp retVal = new CCachedItemHttp(m_bEnabled, m_tsPollTime, sLocalFile, m_sUrl, this.AuthenticationSettings, this.ProxySettings);
            // CCachedItem.Update raises Updated on every call, whether or not it downloaded. So
            // UpdateTarget runs on each poll, and whatever it writes into the event args becomes
            // the item's result and status.
            retVal.Updated += (s, ea) => UpdateTarget(ea);
            return retVal;
        }

        /// <summary>
        /// Finish off the update to the file represented by this job
        /// </summary>
        protected virtual void UpdateTarget(CachedItemEventArgs args)
        {
            try
            {
                // Creates the output file's folder if it is missing. A null output name, or one
                // with no folder part, makes these directory calls throw, and the catch below
                // takes that exception.
                string sDir = Path.GetDirectoryName(outputFileName);
                if (! Directory.Exists(sDir))
                    Directory.CreateDirectory(sDir);
            }
            catch (Exception e)
            {
                // The message replaces the event's result, which CCachedItem.Update then keeps as
                // the item's result.
                args.result = e.Message;
                Trace.WriteLine("JobBase::UpdateTarget: Exception " + e.Message);
            }
        }
        #endregion

        #region XML serialization
        [XmlIgnore]
        public static TimeSpan c_tsDefaultPollTime = TimeSpan.FromHours(1);
        
        private const string enabledTag = "Enabled";
        private const string urlTag = "Url";
        private const string destinationTag = "Dst";
        private const string pollTimeTag = "PollTime";
        private const string enteredTag = "Entered";
        private const string idTag = "Id";
        private const string authenticationTag = "Authentication";
        private const string passwordTag = "Password";
        private const string userNameTag = "UserName";
        private const string proxyEnabledTag = "ProxyEnabled";
        private const string proxyPortTag = "ProxyPort";
        private const string proxyAddressTag = "ProxyAddress";
        private const string proxyAuthenticationTag = "ProxyAuthenticationEnabled";
        private const string proxyPasswordTag = "ProxyPassword";
        private const string proxyUserNameTag = "ProxyUserName";
        private const string nameTag = "Name";
        
        protected virtual void WriteElements(XmlWriter xmlWriter)
        {
            xmlWriter.WriteElementString(enabledTag, m_bEnabled.ToString());
            // A URL holding '&', '?' or '=' (for example "a?x=1&y=2") is written inside a CDATA
            // section instead of being escaped. ReadElementString returns CDATA text as it stands,
            // so ReadElements gets the URL back unchanged.
            if (m_sUrl != null && m_sUrl.IndexOfAny(new char[]{'&', '?', '='}) != -1)
            {
                xmlWriter.WriteStartElement(urlTag);
                xmlWriter.WriteRaw("<![CDATA["+m_sUrl+"]]>");
                xmlWriter.WriteEndElement();
            }
            else
            {
                xmlWriter.WriteElementString(urlTag, m_sUrl);
            }
            xmlWriter.WriteElementString(destinationTag, outputFileName);
            xmlWriter.WriteElementString(pollTimeTag, m_tsPollTime.ToString());
            xmlWriter.WriteElementString(enteredTag, CUtils.MyToString(m_dtEntered));
            xmlWriter.WriteElementString(idTag, id.ToString());
            xmlWriter.WriteElementString(nameTag, name);
            // The settings objects are created in the constructor, so these lines read them
            // without null checks. ProxyPort is written as its decimal number and read back with
            // int.TryParse.
            xmlWriter.WriteElementString(authenticationTag, authenticationSettings.Enabled.ToString());
            xmlWriter.WriteElementString(userNameTag, authenticationSettings.UserName);
            xmlWriter.WriteElementString(passwordTag,authenticationSettings.Password);
            xmlWriter.WriteElementString(proxyEnabledTag, proxySettings.ProxyEnabled.ToString());
            xmlWriter.WriteElementString(proxyAddressTag, proxySettings.ProxyAddress);
            xmlWriter.WriteElementString(proxyPortTag, proxySettings.ProxyPort.ToString());
            xmlWriter.WriteElementString(proxyAuthenticationTag, proxySettings.AuthenticationSettings.Enabled.ToString());
            xmlWriter.WriteElementString(proxyUserNameTag, proxySettings.AuthenticationSettings.UserName);
            xmlWriter.WriteElementString(proxyPasswordTag, proxySettings.AuthenticationSettings.Password);
        }

        /// <summary>
        /// Handles one element named sName. Each known case reads the element's text with
        /// ReadElementString, which moves the reader past the end tag. Names not listed are
        /// ignored.
        /// </summary>
        protected virtual void ReadElements(XmlReader xmlReader, String sName, String sReferenceDirectory)
        {
            switch (sName)
            {
                case enabledTag:
                    // bool.TryParse writes false when the text is not a boolean, so an unreadable
                    // Enabled value leaves the job disabled. The authentication and proxy flags
                    // below behave the same way, and an unreadable port becomes 0.
                    bool.TryParse(xmlReader.ReadElementString(), out this.m_bEnabled);
                    break;
                case urlTag:
                    m_sUrl = xmlReader.ReadElementString();
                    break;
                case destinationTag:
                    string sUnrootedPath = xmlReader.ReadElementString();
                    string sRootedPath = sUnrootedPath;
                    // A relative destination is resolved against sReferenceDirectory, so
                    // "feeds\news.xml" with reference "D:\jobs" gives "D:\jobs\feeds\news.xml". A
                    // rooted path is kept as it is.
                    if (!Path.IsPathRooted(sUnrootedPath))
                        sRootedPath = Path.Combine(sReferenceDirectory, sUnrootedPath); //Relative Directory
                    outputFileName = sRootedPath;
                    break;
                case pollTimeTag:
                    try
                    {
                        // TimeSpan.Parse accepts forms such as "01:00:00", which is the form
                        // TimeSpan.ToString writes in WriteElements.
                        m_tsPollTime = TimeSpan.Parse(xmlReader.ReadElementString());
                    }
                    catch (Exception ex)
                    {
                        // The fallback below is TimeSpan.MaxValue. A cached item built from such a
                        // job by CreateCachedItem then has a next poll time of DateTime.MaxValue,
                        // and downloads only when its local file is missing.
                        Trace.WriteLine(CLog.DescribeException(ex));
                        // This puts the onus for setting it to something sensible on the controller. 
                        m_tsPollTime = TimeSpan.MaxValue;
                    }
                    break;
                case enteredTag:
                    try
                    {
                        m_dtEntered = DateTime.Parse(xmlReader.ReadElementString());
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(CLog.DescribeException(ex));
                        // An unreadable entry time becomes the time of reading.
                        m_dtEntered = DateTime.Now;
                    }
                    break;
                case idTag:
                    try
                    {
                        id = new Guid(xmlReader.ReadElementString());
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(CLog.DescribeException(ex));
                        // An unreadable or empty id is replaced with a new Guid, so the job still
                        // has an id, but not the saved one.
                        id = Guid.NewGuid();
                    }
                    break;
                case authenticationTag:
                    bool authenticationEnabled;
                    bool.TryParse(xmlReader.ReadElementString(),out authenticationEnabled);
                    authenticationSettings.Enabled = authenticationEnabled;
                    break;
                case passwordTag:
                    authenticationSettings.Password = xmlReader.ReadElementString();
                    break;
                case userNameTag:
                    authenticationSettings.UserName = xmlReader.ReadElementString();
                    break;
                case proxyEnabledTag:
                    bool proxyEnabled;
                    bool.TryParse(xmlReader.ReadElementString(), out proxyEnabled);
                    proxySettings.ProxyEnabled = proxyEnabled;
                    break;
                case proxyAddressTag:
                    proxySettings.ProxyAddress = xmlReader.ReadElementString();
                    break;
                case proxyPortTag:
                    int proxyPort;
                    int.TryParse(xmlReader.ReadElementString(),out proxyPort);
                    proxySettings.ProxyPort = proxyPort;
                    break;
                case proxyAuthenticationTag:
                    bool proxyAuthentication;
                    bool.TryParse(xmlReader.ReadElementString(), out proxyAuthentication);
                    proxySettings.AuthenticationSettings.Enabled = proxyAuthentication;
                    break;
                case proxyPasswordTag:
                    proxySettings.AuthenticationSettings.Password = xmlReader.ReadElementString();
                    break;
                case proxyUserNameTag:
                    proxySettings.AuthenticationSettings.UserName = xmlReader.ReadElementString();
                    break;
                case nameTag:
                    name = xmlReader.ReadElementString();
                    break;

            }
        }
        #endregion

        #region Members
        protected bool m_bEnabled;
        protected String m_sUrl;
        protected string outputFileName;
        protected TimeSpan m_tsPollTime;
        protected DateTime m_dtEntered;
        protected Guid id;
        private readonly JobType type;
        #endregion
    }
}
