/*
 * Fetches a cached item over HTTP. Download gathers optional server and proxy credentials and
 * passes them to FileRequestUtil.UniversalGet, together with the source URL, the local file and
 * the stored ETag and last-modified date. Those two values are written as extra attributes next to
 * the base state, so they come back on reload. The base Update decides when Download runs, and
 * marks the item as needing an update when Download returns true.
 */
using System;
using System.Xml;
using System.Text;
using Cylerio.NpNetUtils;
using Cylerio.TorbeRa.Interfaces;

namespace Cylerio.TorbeRa
{
	/// <summary>
	/// A CachedItem that is obtained from an HTTP GET request and decides whether to re-GET using an eTag.
	/// </summary>
	public class CCachedItemHttp : CCachedItem
	{
		#region Constructors
		/// <summary>
		/// Chains to the base default constructor, so the item starts enabled, with the one-hour
		/// default poll time and no local file or source. Until the settings setters are used,
		/// Download sends no credentials and uses no proxy.
		/// </summary>
		public CCachedItemHttp()
		{
		}

        public CCachedItemHttp(
            bool bEnabled, 
            TimeSpan tsPollTime, 
            string sLocalFile, 
            string sOriginalName, 
            IAuthenticationSettings authenticationSettings,
            IProxySettings proxySettings)
            : 
            base(bEnabled, tsPollTime, sLocalFile, sOriginalName)
        {
            this.proxySettings = proxySettings;
            this.authenticationSettings = authenticationSettings;
        }
    	#endregion

		#region XML serialization
        /// <summary>
        /// Etag and LastModified are handled here, and every other attribute goes to the base,
        /// whose own catch guards its parsing. A LastModified text that fails to parse leaves
        /// DateTime.MinValue, because TryParse writes the default on failure.
        /// </summary>
        protected override void VariableFromAttribute(XmlReader reader)
        {
            switch (reader.Name)
            {
                case "Etag":
                    m_sEtag = reader.Value;
                    break;
                case "LastModified":
                    DateTime.TryParse(reader.Value, out m_dtLastModified);
                    break;
                default:
                    base.VariableFromAttribute(reader);
                    break;
            }
        }

        protected override void WriteAttributes(XmlWriter writer)
        {
            base.WriteAttributes(writer);
            writer.WriteAttributeString("Etag", m_sEtag);
            writer.WriteAttributeString("LastModified", CUtils.MyToString(m_dtLastModified));
        }

		#endregion

		#region Update
        public IAuthenticationSettings AuthenticationSettings
        {
            set { authenticationSettings = value; }
        }

        public IProxySettings ProxySettings
        {
            set { proxySettings = value; }
        }


        /// <summary>
        /// Server credentials are sent only when authentication settings exist and are enabled.
        /// Proxy credentials also need the proxy itself to be enabled, and FullAddress folds the
        /// proxy port into the address.
        /// </summary>
        protected override bool Download(bool bDownloadUnconditionally)
        {
            string proxyAddress = null;
            string proxyUserName = null;
            string proxyPassword = null;

            if (proxySettings != null && proxySettings.ProxyEnabled)
            {
                proxyAddress = proxySettings.FullAddress;

                if (proxySettings.AuthenticationSettings.Enabled)
                {
                    proxyUserName = proxySettings.AuthenticationSettings.UserName;
                    proxyPassword = proxySettings.AuthenticationSettings.Password;
                }
            }


            string userName = null;
            string password = null;

            if (authenticationSettings != null && authenticationSettings.Enabled)
            {
                userName = authenticationSettings.UserName;
                password = authenticationSettings.Password;
            }


            // The source name is the URL to fetch and the local name is the target file. The ETag
            // and last-modified values go in by ref and may come back changed, and the result text
            // lands in m_sResult. The base Update passes true only when the local file does not
            // exist yet.
            return FileRequestUtil.UniversalGet(
                sOriginalName,
                m_sCachedNameInternal,
                ref m_dtLastModified,
                ref m_sEtag,
                out m_sResult, bDownloadUnconditionally, userName, password, proxyAddress, proxyUserName, proxyPassword, true);
        }
        #endregion

		#region Object methods
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(base.ToString());
			sb.Append("m_sEtag = '");
			sb.Append(m_sEtag);
			sb.AppendLine("'");
			sb.Append("m_sLastModified = ");
			sb.AppendLine(CUtils.MyToString(m_dtLastModified));
			return sb.ToString();
		}
		#endregion

		#region Members
        private string m_sEtag;
        private DateTime m_dtLastModified;
        private IAuthenticationSettings authenticationSettings;
        private IProxySettings proxySettings;
		#endregion
	}
}
