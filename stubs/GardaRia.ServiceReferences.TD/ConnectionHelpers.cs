// Stands in for ConnectionHelpers of the transaction-data host's WCF proxy: opens a client
// channel to the TD host at an address and port. The binding (basic HTTP) and the service path
// (/TDHost) are this stand-in's own. Creating the channel contacts nothing; the first call does,
// and with no host listening it fails as any WCF client does (EndpointNotFoundException /
// CommunicationException).
using System;
using System.ServiceModel;

namespace GardaRia.ServiceReferences.TD
{
    public static class ConnectionHelpers
    {
        public static ITDHost ConnectToTDHost(string hostnameOrIpAddress, int port)
        {
            UriBuilder uri = new UriBuilder(Uri.UriSchemeHttp, hostnameOrIpAddress, port, "TDHost");
            ChannelFactory<ITDHost> factory = new ChannelFactory<ITDHost>(new BasicHttpBinding(), new EndpointAddress(uri.Uri));
            return factory.CreateChannel();
        }
    }
}
