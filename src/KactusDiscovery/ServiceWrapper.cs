using System.ServiceModel;

namespace KactusDiscovery
{
	/// <summary>
	/// Opens a channel of contract T to the application server at net.tcp://valueA:valueB/T.
	/// </summary>
	public class ServiceWrapper<T>
	{
		public T Channel;

		public ServiceWrapper(string valueA, string valueB)
		{
			ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
				new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name));
			Channel = factory.CreateChannel();
		}
	}
}
