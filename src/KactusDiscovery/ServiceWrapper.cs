using System.ServiceModel;

namespace KactusDiscovery
{
	/// <summary>
	/// Opens a channel of contract T to the application server at net.tcp://servidor:puerto/T.
	/// </summary>
	public class ServiceWrapper<T>
	{
		public T Channel;

		public ServiceWrapper(string servidor, string puerto)
		{
			ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
				new EndpointAddress("net.tcp://" + servidor + ":" + puerto + "/" + typeof(T).Name));
			Channel = factory.CreateChannel();
		}
	}
}
