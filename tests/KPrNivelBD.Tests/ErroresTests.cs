using System;
using System.Runtime.InteropServices;
using KPrNivelBD;
using Xunit;

namespace KPrNivelBD.Tests
{
	/// <summary>
	/// The error paths: service faults, and the reconnection after the server restarts.
	/// </summary>
	public class ErroresTests : IDisposable
	{
		readonly Servidor s = new Servidor();

		public void Dispose()
		{
			s.Dispose();
		}

		[Fact]
		public void UnaFallaDelServicioLlegaComoCOMExceptionConSuTexto()
		{
			object filas;
			KPrNivel k = s.Conectar();
			COMException e = Assert.Throws<COMException>(() => k.Generic(new object[] { "selec 1" }, out filas));
			Assert.Contains("syntax error", e.Message);

			k = new KPrNivel();
			k.Set_Appserver("localhost", s.Puerto);
			e = Assert.Throws<COMException>(() => k.BuscarFechaServidor());
			Assert.Contains("ProgramLogin", e.Message);
		}

		[Fact]
		public void TrasReiniciarElServidorReingresanEjecutarSQLYAS_GetRecords()
		{
			KPrNivel k1 = s.Conectar(), k2 = s.Conectar();
			// The restart drops the sessions of both k1 and k2, while the database file and its
			// rows remain.
			s.Detener();
			s.Iniciar();

			object filas;
			string error;
			COMException e = Assert.Throws<COMException>(() => k1.Generic(new object[] { "select 1" }, out filas));
			Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", e.Message);
			// After the failed call, EjecutarSQL is expected to work again: "select ?" bound to 5
			// reads one row, and SQLite returns the integer as long, 5L.
			Assert.Equal(1, k1.EjecutarSQL(new object[] { "select ?", 5 }, out filas, out error));
			Assert.Equal(new object[] { 5L }, ((object[])filas)[0]);

			int recs;
			object p = DBNull.Value, owner = null;
			k2.AS_GetRecords("usuarios", -1, out recs, 0, "", ref p, ref owner);
			Assert.Equal(1, recs);
		}

		[Fact]
		public void TrasReiniciarUnReingresoRechazadoLlevaElTextoDelServicio()
		{
			KPrNivel k = s.Conectar();
			object filas;
			string error;
			// This changes the password of every user, so the admin/admin login used before the
			// restart no longer matches.
			k.Generic(new object[] { "update usuarios set clave = ?", "nueva" }, out filas);
			s.Detener();
			s.Iniciar();

			COMException e = Assert.Throws<COMException>(() => k.EjecutarSQL(new object[] { "select 1" }, out filas, out error));
			Assert.Equal("Usuario o clave no válidos", e.Message);
		}
	}
}
