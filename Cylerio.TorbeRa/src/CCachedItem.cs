using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Diagnostics;
using Cylerio.NpNetUtils;
using Cylerio.TorbeRa.Interfaces;

namespace Cylerio.TorbeRa
{
	/// <summary>
	/// A generic object that can decide if its content needs updating and can do so.
	/// </summary>
	public abstract class CCachedItem : ICachedItem
	{
		#region Constructors
        protected CCachedItem() : this(true, c_tsDefaultPollTime, null, null)
        {
        }

        protected CCachedItem(bool bEnabled, TimeSpan tsPollTime, string sLocalFile, string sOriginalName)
        {
            m_bEnabled = bEnabled;
            status = CachedItemStatus.NoChange;
            this.sOriginalName = sOriginalName;
            m_tsPollTime = tsPollTime;
            m_sCachedNameInternal = sLocalFile;
            m_sResult = null;
        }
        #endregion

        #region Members
        /// <summary>
		/// The physical location of the file where the local copy should be.
		/// The physical file may not exist at any given time!
		/// </summary>
		public string sCachedName
		{
			get { return m_sCachedNameInternal; }
			set
			{
				if( m_sCachedNameInternal != value )
					m_sCachedNameInternal = value;
			}
		}

		/// <summary>
		/// An string indicating the result of the most recent update.
		/// </summary>
		public string sResult
		{
			get { return m_sResult; }
		}

        #endregion
        #region XML serialization
        protected virtual void VariableFromAttribute(XmlReader reader)
        {
            try
            {
                switch (reader.Name)
                {
                    case "CachedNameInternal":
                        m_sCachedNameInternal = reader.Value;
                        break;
                    case "LastTimePolled":
                        m_dtLastTimePolled = DateTime.Parse(reader.Value);
                        break;
                    case "LastTimeUpdated":
                        m_dtLastTimeUpdated = DateTime.Parse(reader.Value);
                        break;
                    case "Result":
                        m_sResult = reader.Value;
                        break;
                    case OriginalNameTag:
                        sOriginalName = reader.Value;
                        break;
                    case StatusTag:
                        this.status = (CachedItemStatus)Enum.Parse(typeof(CachedItemStatus), reader.Value);
                        break;
                }
            }
            catch(Exception e)
            {
                Trace.WriteLine("CachedItem::VariableFromAttribute: " + e);
            }
        }

        protected virtual void WriteAttributes(XmlWriter writer)
        {
            writer.WriteAttributeString("CachedNameInternal", m_sCachedNameInternal);
            writer.WriteAttributeString("LastTimePolled", CUtils.MyToString(m_dtLastTimePolled));
            writer.WriteAttributeString("LastTimeUpdated", CUtils.MyToString(m_dtLastTimeUpdated));
            if (m_sResult != null && m_sResult != "")
                writer.WriteAttributeString("Result", m_sResult);
            if (sOriginalName != null && sOriginalName != "")
                writer.WriteAttributeString(OriginalNameTag, sOriginalName);
            writer.WriteAttributeString(StatusTag, status.ToString());
        }

        public void ReadState(XmlReader reader, string sEndElement)
        {
            while (reader.MoveToNextAttribute())
            {
                VariableFromAttribute(reader);
            }
        }

        public virtual void WriteState(XmlWriter writer)
        {
            writer.WriteStartElement(GetType().Name);
            WriteAttributes(writer);
            writer.WriteEndElement();
        }
	    #endregion

		#region Update
        public event EventHandler<CachedItemEventArgs> Updated;

        /// <summary>
        /// Returns true if the cached item is enabled for updating.
        /// </summary>
		public virtual bool bEnabled
		{
			get { return m_bEnabled; }
		}

		/// <summary>
		/// The date the underlying object was updated last
		/// </summary>
		public virtual DateTime dtLastUpdated
		{
			get { return m_dtLastTimeUpdated; }
		}

		/// <summary>
		/// The date the underlying object was last checked.
		/// </summary>
		public DateTime LastTimePolled
		{
			get { return m_dtLastTimePolled; }
		}

        /// <summary>
        /// The date the underlying object should be checked on next
        /// </summary>
        public virtual DateTime dtNextPollTime
        {
            get
            {
                if (!m_bEnabled)
                {
                    return DateTime.MaxValue;
                }
                else if (m_tsPollTime == TimeSpan.MaxValue)
                {
                    // avoid adding TimeSpan.MaxValue, which would raise an overflow exception.
                    return DateTime.MaxValue;
                }
                else
                    return m_dtLastTimePolled + m_tsPollTime;
            }
        }

        /// <summary>
		/// The original source for the cached item, if any
		/// </summary>
		public string OriginalName
		{
			get
			{
				return sOriginalName;
			}
			set
			{
				if (sOriginalName != value)
					sOriginalName = value;
			}
		}

        protected abstract bool Download(bool bDownloadUnconditionally);

        /// <summary>
        /// Force an update of the underlying cached object.
        /// How the underlying object decides whether it needs to update, and its implementation of the update itself, is up to the underlying object implementation.
        /// </summary>
        public virtual bool Update()
        {
            bool bSuccess = false;
            try
            {
                DateTime dtNow = DateTime.Now;
                bool bFirstInstance = ! File.Exists(m_sCachedNameInternal);
                
                // if the object believes it's time to update, let it do its thing
                if (m_bEnabled && dtNow >= dtNextPollTime || bFirstInstance)
                {
                    m_sResult = "";
                    bSuccess = Download(bFirstInstance);

                    if (bSuccess)
                        status = CachedItemStatus.NeedsUpdate;

                    // the last time polled is updated regardless of whether there was an update
                    m_dtLastTimePolled = dtNow;
                }
                // give the client a chance to react
                CachedItemEventArgs args = new CachedItemEventArgs(m_sCachedNameInternal, m_sResult, status, dtNextPollTime);
                OnUpdated(args);

                m_sResult = args.result;
                status = args.status;

                if (status == CachedItemStatus.Updated)
                {
                    m_dtLastTimeUpdated = dtNow;
                    status = CachedItemStatus.NoChange;
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("CCachedItem::Update: Exception " + e);
            }
            return bSuccess;
        }
        
        /// <summary>
        /// Existing status of this cached item
        /// </summary>
        /// <remarks>It's usually but not necessarily download related</remarks>
        private CachedItemStatus status;

        private void OnUpdated(CachedItemEventArgs cie)
        {
            if(Updated != null) // check to see if any event have been defined
				Updated(this, cie);
        }
		#endregion

		#region Object methods
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("m_sCachedNameInternal = ");
			sb.AppendLine(m_sCachedNameInternal);
			if (! String.IsNullOrEmpty(sOriginalName))
			{
				sb.Append("sOriginalName = ");
				sb.AppendLine(sOriginalName);
			}
			sb.Append("m_tsPollTime = ");
			sb.AppendLine(m_tsPollTime.ToString());
			sb.Append("m_dtLastTimePolled = ");
			sb.AppendLine(CUtils.MyToString(m_dtLastTimePolled));
			sb.Append("m_dtLastTimeUpdated = ");
			sb.AppendLine(CUtils.MyToString(m_dtLastTimeUpdated));
			if (! String.IsNullOrEmpty(m_sResult))
			{
				sb.Append("m_sResult = ");
				sb.AppendLine(m_sResult);
			}
			return sb.ToString();
		}
		#endregion

		#region Members
	    private TimeSpan m_tsPollTime;
	    private DateTime m_dtLastTimePolled;
	    private DateTime m_dtLastTimeUpdated;
	    private readonly bool m_bEnabled;
	    protected string sOriginalName;
	    protected string m_sCachedNameInternal;
	    protected string m_sResult;
        #endregion

        #region Default polltime
        protected static TimeSpan c_tsDefaultPollTime = TimeSpan.FromHours(1);
        #endregion

        #region XML serialization
        private const string OriginalNameTag = "OriginalName";
        private const string StatusTag = "Status";
        #endregion
    }
}
