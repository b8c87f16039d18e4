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
        /// Opens a channel to net.tcp://valueA/valueB.
        /// </summary>
        /// <param name="valueA">The server's address as host:port.</param>
        /// <param name="valueB">The service's name.</param>
        public ServiceWrapper(string valueA, string valueB)
        {
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + "/" + valueB)).CreateChannel();
        }

        /// <summary>
        /// The channel that every call goes through.
        /// </summary>
        public T Channel { get; private set; }
    }
}
