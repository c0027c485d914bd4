/*
 * Checks that ProgramLogin against a port with no listener (PuertoLibre releases the port it
 * finds) returns 0, gives 0 as its data and names the port in the error text instead of throwing.
 */
using KPrNivelBD;
using Xunit;

namespace KPrNivelBD.Tests
{
	public class ConexionTests
	{
		[Fact]
		public void ProgramLoginSinServidorDevuelveCeroYElError()
		{
			string port = Servidor.PuertoLibre();
			KPrNivel k = new KPrNivel();
			k.Set_Appserver("localhost", port);
			object outData;
			string error;
			Assert.Equal(0, k.ProgramLogin(new object[] { "admin", "clave" }, out outData, out error));
			Assert.Equal(0, outData);
			Assert.Contains(port, error);
		}
	}
}
