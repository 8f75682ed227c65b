/*
 * Stores a proxy's address, port, on/off flag and its own authentication settings, which are
 * created with the object and so are never null. FullAddress combines the address and port for the
 * HTTP download.
 */
using System;
using Cylerio.TorbeRa.Interfaces;

namespace Cylerio.TorbeRa
{
    public class ProxySettings : IProxySettings
    {
        private string proxyAddress;

        public string ProxyAddress
        {
            get { return proxyAddress; }
            set { proxyAddress = value; }
        }

        private int proxyPort;

        public int ProxyPort
        {
            get { return proxyPort; }
            set { proxyPort = value; }
        }

        private bool proxyEnabled;

        public bool ProxyEnabled
        {
            get { return proxyEnabled; }
            set { proxyEnabled = value; }
        }

        public string FullAddress
        {
         get
         {
          if (string.IsNullOrEmpty(proxyAddress))
           return null;

          var proxyAddressIncludingPort = new UriBuilder(proxyAddress) { Port = proxyPort };
          return proxyAddressIncludingPort.Uri.ToString();
         }
        }
        private readonly IAuthenticationSettings authenticationSettings;

        public IAuthenticationSettings AuthenticationSettings
        {
            get { return authenticationSettings; }
        }
        
        public ProxySettings()
        {
            authenticationSettings = new AuthenticationSettings();
        }
    }
}
