using OpenNETCF.Net.NetworkInformation;

namespace DalviTix.Model
{
    /// <summary>
    /// Conexión del adaptador wifi a un punto de acceso: lo añade como red preferida
    /// con su clave y autenticación, y se conecta a él.
    /// </summary>
    public class WiFiService
    {
        private WirelessZeroConfigNetworkInterface adapter;

        /// <summary>
        /// With no adapter set, every connect attempt returns false.
        /// </summary>
        public WiFiService()
        {
        }

        public WiFiService(WirelessZeroConfigNetworkInterface adapter)
        {
            this.adapter = adapter;
        }

        public bool ConnectToOpenNetwork(AccessPoint accessPoint)
        {
            // An open network is added with an empty key.
            return this.Connect(accessPoint, string.Empty);
        }

        public bool ConnectToWPANetwork(AccessPoint accessPoint, string key)
        {
            return this.Connect(accessPoint, key);
        }

        private bool Connect(AccessPoint accessPoint, string key)
        {
            if (this.adapter == null)
                return false;

            // The network must be added as preferred before it can be connected by name, so a
            // failed add stops here.
            if (!this.adapter.AddPreferredNetwork(accessPoint.Name, key, accessPoint.AuthenticationMode))
                return false;

            return this.adapter.ConnectToPreferredNetwork(accessPoint.Name);
        }
    }
}
