using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace KPrNivelBD.Tests
{
	/// <summary>
	/// Runs the application server stand-in (stubs/KPrNivelWCF) under Mono on a free port of
	/// this machine, with its own temporary database.
	/// </summary>
	public class Servidor : IDisposable
	{
		public readonly string Puerto = PuertoLibre();
		readonly string Base = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
		Process proceso;

		public Servidor()
		{
			Iniciar();
		}

		public static string PuertoLibre()
		{
			// Binding to port 0 lets the operating system pick an unused port, which is read back
			// and released before returning.
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port.ToString();
		}

		public void Iniciar()
		{
			string exe = AppContext.BaseDirectory.Replace(Path.Combine("tests", "KPrNivelBD.Tests"), Path.Combine("stubs", "KPrNivelWCF")).Replace("net10.0", "net48");
			ProcessStartInfo psi = new ProcessStartInfo("mono", Path.Combine(exe, "KPrNivelWCF.exe") + " " + Puerto + " " + Base);
			psi.RedirectStandardInput = true;
			// Standard output is read for the ready line, and standard input is redirected so that
			// Detener can close it.
			psi.RedirectStandardOutput = true;
			proceso = Process.Start(psi);
			// ReadLine blocks until the server prints its listening line after host.Open, so the
			// first call after Iniciar finds the port open.
			Assert.Contains(Puerto, proceso.StandardOutput.ReadLine());
		}

		public void Detener()
		{
			// Closing standard input makes the server's ReadLine return null; the server then
			// aborts its host and exits.
			proceso.StandardInput.Close();
			proceso.WaitForExit();
		}

		public KPrNivel Conectar()
		{
			KPrNivel k = new KPrNivel();
			k.Set_Appserver("localhost", Puerto);
			object datos;
			string error;
			// A successful login must return 0 and the (usuario, empresa) row as an object[], not
			// an error.
			Assert.Equal(0, k.ProgramLogin(new object[] { "admin", "admin" }, out datos, out error));
			Assert.IsType<object[]>(datos);
			return k;
		}

		public void Dispose()
		{
			Detener();
			// The file is deleted only after Detener has waited for the process to exit.
			File.Delete(Base);
		}
	}
}
