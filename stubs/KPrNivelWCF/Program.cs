// Stand-in for the application server: hosts KPrNivelWCF on Mono's WCF at
// net.tcp://localhost:<port>/IKPrNivelWCF until its standard input closes.
// Usage: mono KPrNivelWCF.exe <port> <database file>
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Mono.Data.Sqlite;

namespace KPrNivelBD.ServiceReference
{
	class Program
	{
		static void Main(string[] args)
		{
			KPrNivelWCF.Base = "Data Source=" + args[1];
			if (!File.Exists(args[1]))
				using (SqliteConnection c = new SqliteConnection(KPrNivelWCF.Base))
				{
					c.Open();
					new SqliteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "datos.sql")), c).ExecuteNonQuery();
				}

			string uri = "net.tcp://localhost:" + args[0] + "/IKPrNivelWCF";
			ServiceHost host = new ServiceHost(typeof(KPrNivelWCF));
			ServiceEndpoint ep = host.AddServiceEndpoint(typeof(IKPrNivelWCF), new NetTcpBinding(SecurityMode.None), uri);
			// Mono ignores [ServiceKnownType] on synchronous operations.
			foreach (OperationDescription op in ep.Contract.Operations)
			{
				op.Behaviors.Remove<DataContractSerializerOperationBehavior>();
				op.Behaviors.Add(new Serializador(op));
			}
			host.Description.Behaviors.Add(new Errores());
			host.Open();
			Console.WriteLine("KPrNivelWCF escuchando en " + uri);
			while (Console.In.ReadLine() != null) ;
			host.Abort();
		}
	}

	class Serializador : DataContractSerializerOperationBehavior
	{
		public Serializador(OperationDescription op) : base(op) { }

		public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
		{
			return new DataContractSerializer(type, name, ns, new Type[] { typeof(object[]) });
		}
	}

	// Mono's own fault reply lacks RelatesTo, so the client would never match it.
	class Errores : IErrorHandler, IServiceBehavior
	{
		public bool HandleError(Exception e) { return true; }

		public void ProvideFault(Exception e, MessageVersion version, ref Message fault)
		{
			fault = Message.CreateMessage(version, MessageFault.CreateFault(new FaultCode("Sender"), e.Message), "http://kactus/IKPrNivelWCF/Fault");
			fault.Headers.RelatesTo = OperationContext.Current.IncomingMessageHeaders.MessageId;
		}

		public void ApplyDispatchBehavior(ServiceDescription description, ServiceHostBase host)
		{
			foreach (ChannelDispatcher cd in host.ChannelDispatchers)
				cd.ErrorHandlers.Add(this);
		}

		public void AddBindingParameters(ServiceDescription description, ServiceHostBase host, Collection<ServiceEndpoint> endpoints, BindingParameterCollection parameters) { }
		public void Validate(ServiceDescription description, ServiceHostBase host) { }
	}
}
