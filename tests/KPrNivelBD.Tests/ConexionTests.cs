using System.Net;
using System.Net.Sockets;
using KPrNivelBD;
using Xunit;

namespace KPrNivelBD.Tests
{
	public class ConexionTests
	{
		[Fact]
		public void ProgramLoginSinServidorDevuelveCeroYElError()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();

			KPrNivel k = new KPrNivel();
			k.Set_Appserver("localhost", port.ToString());
			object outData;
			string error;
			Assert.Equal(0, k.ProgramLogin(new object[] { "admin", "clave" }, out outData, out error));
			Assert.Equal(0, outData);
			Assert.Contains(port.ToString(), error);
		}
	}
}
