using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the WCF channel to the application server. net.tcp carries the session that the
    /// contract requires; no security, because Mono has no Windows authentication.
    /// </summary>
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// Opens a channel to net.tcp://address/serviceName.
        /// </summary>
        /// <param name="address">The server's address as host:port.</param>
        /// <param name="serviceName">The service's name.</param>
        public ServiceWrapper(string address, string serviceName)
        {
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + address + "/" + serviceName)).CreateChannel();
        }

        /// <summary>
        /// The channel that every call goes through.
        /// </summary>
        public T Channel { get; private set; }
    }
}
