using System;
using KPrNivelBD;
using Xunit;

namespace KPrNivelBD.Tests
{
	/// <summary>
	/// One test for each method of KPrNivel, against the stand-in server.
	/// </summary>
	public class MetodosTests : IClassFixture<MetodosTests.Conectado>
	{
		/// <summary>
		/// The stand-in and one KPrNivel logged in to it, as a caller uses it for many calls.
		/// </summary>
		public class Conectado : Servidor
		{
			public readonly KPrNivel k;

			public Conectado()
			{
				// Logging in inside the fixture means every test starts with a session already
				// open.
				k = Conectar();
			}
		}

		readonly KPrNivel k;

		public MetodosTests(Conectado c)
		{
			k = c.k;
		}

		/// <summary>
		/// Binds one value into sql through Generic and returns column 0 of row 0, so a query that
		/// finds no rows throws instead of returning null.
		/// </summary>
		object Valor(string sql, object valor)
		{
			object filas;
			k.Generic(new object[] { sql, valor }, out filas);
			return ((object[])((object[])filas)[0])[0];
		}

		[Fact]
		public void ProgramLogin()
		{
			object datos;
			string error;
			// A second login on an open KPrNivel still returns 0 and gives back the row (usuario,
			// empresa). The company is read back because the AsignaEmpresa test may have changed
			// it.
			Assert.Equal(0, k.ProgramLogin(new object[] { "admin", "admin" }, out datos, out error));
			Assert.Equal(new object[] { "admin", Valor("select empresa from usuarios where usuario = ?", "admin") }, datos);
			Assert.Equal("", error);
			Assert.Equal(1, k.ProgramLogin(new object[] { "admin", "otra" }, out datos, out error));
			Assert.Equal("Usuario o clave no válidos", error);
		}

		[Fact]
		public void Generic()
		{
			object filas;
			Assert.Equal(1, k.Generic(new object[] { "insert into rmt(datos) values(?)", "generic" }, out filas));
			// A select returns the number of rows read. id > 0 is true, which SQLite returns as
			// 1L.
			Assert.Equal(1, k.Generic(new object[] { "select datos, id > ? from rmt where datos = ?", 0, "generic" }, out filas));
			Assert.Equal(new object[] { "generic", 1L }, ((object[])filas)[0]);
			Assert.Equal(0, k.Generic(DBNull.Value, out filas));
		}

		[Fact]
		public void EjecutarSQL()
		{
			object filas;
			string error;
			// Both codes are expected to exist in programas, so 2 rows are read and the error text
			// stays empty.
			Assert.Equal(2, k.EjecutarSQL(new object[] { "select ruta from programas where codigo in (?, ?)", "NOM001", "PER001" }, out filas, out error));
			Assert.Equal("", error);
			Assert.Equal(-1, k.EjecutarSQL(new object[] { "select * from nada" }, out filas, out error));
			Assert.Contains("no such table", error);
		}

		[Fact]
		public void BuscarFechaServidor()
		{
			// Server and test run on the same machine, so a one-minute window is enough to cover
			// the round trip.
			Assert.InRange(k.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
		}

		[Fact]
		public void ActualizarSalidas()
		{
			// The count is read first because the shared database may already have been
			// incremented. salidas is a SQLite integer, so it is unboxed as long.
			long antes = (long)Valor("select salidas from programas where codigo = ?", "CON001");
			k.ActualizarSalidas("CON001");
			Assert.Equal(antes + 1, Valor("select salidas from programas where codigo = ?", "CON001"));
		}

		[Fact]
		public void BuscarPathProgramaArreglo()
		{
			object rutas;
			k.BuscarPathProgramaArreglo(new object[] { "PER001", "NADA" }, "", "", "admin", out rutas);
			// An unknown code gets "" in its slot, so the output keeps one entry for each input
			// code, in the same order.
			Assert.Equal(new object[] { @"C:\Kactus\Personal.exe", "" }, rutas);
		}

		[Fact]
		public void GenerarRMT()
		{
			int id = k.GenerarRMT(new object[] { "a", 2, "c" });
			Assert.Equal("a|2|c", Valor("select datos from rmt where id = ?", id));
		}

		[Fact]
		public void AsignaEmpresa()
		{
			k.AsignaEmpresa(new object[] { "EMP07" });
			Assert.Equal("EMP07", Valor("select empresa from usuarios where usuario = ?", "admin"));
		}

		[Fact]
		public void AS_GetProviderNames()
		{
			Assert.Equal("programas,rmt,usuarios", k.AS_GetProviderNames());
		}

		[Fact]
		public void AS_GetRecords()
		{
			int recs;
			object owner = "o";
			object p = DBNull.Value;
			object filas = k.AS_GetRecords("programas", 2, out recs, 0, null, ref p, ref owner);
			Assert.Equal(2, recs);
			Assert.Equal(2, ((object[])filas).Length);
			Assert.Equal("", p);
			Assert.Equal("o", owner);
			p = "CON001";
			filas = k.AS_GetRecords("programas", -1, out recs, 0, "select ruta from programas where codigo = ?", ref p, ref owner);
			Assert.Equal(new object[] { @"C:\Kactus\Contabilidad.exe" }, ((object[])filas)[0]);
		}

		[Fact]
		public void AS_ApplyUpdates()
		{
			int errores;
			object owner = null;
			Assert.Equal(DBNull.Value, k.AS_ApplyUpdates("rmt", new object[] { new object[] { 900, "x" } }, 0, out errores, ref owner));
			object[] delta = { new object[] { 900, "y" }, new object[] { 900, "z" }, new object[] { null, "w" } };
			object res = k.AS_ApplyUpdates("rmt", delta, 0, out errores, ref owner);
			Assert.Equal(1, errores);
			Assert.Contains("UNIQUE", (string)((object[])res)[0]);
			// The failed row y did not overwrite x, and since w was never attempted its count is
			// 0.
			Assert.Equal("x", Valor("select datos from rmt where id = ?", 900));
			Assert.Equal(0L, Valor("select count(*) from rmt where datos = ?", "w"));
		}

		[Fact]
		public void AS_GetParams()
		{
			object owner = null;
			Assert.Equal(new object[] { "codigo", "ruta", "salidas" }, k.AS_GetParams("programas", ref owner));
		}

		[Fact]
		public void AS_RowRequest()
		{
			object owner = null;
			Assert.Equal(new object[] { "PER001", @"C:\Kactus\Personal.exe", 0L }, k.AS_RowRequest("programas", "PER001", 0, ref owner));
			// A code with no match gives null instead of an empty row.
			Assert.Null(k.AS_RowRequest("programas", "NADA", 0, ref owner));
		}

		[Fact]
		public void AS_DataRequest()
		{
			// The keys are matched with IN on the first column; NADA matches nothing, so only 2
			// rows come back.
			object filas = k.AS_DataRequest("programas", new object[] { "NOM001", "PER001", "NADA" });
			Assert.Equal(2, ((object[])filas).Length);
		}

		[Fact]
		public void AS_Execute()
		{
			object owner = null;
			object p = new object[] { "NOM001" };
			k.AS_Execute("programas", "update programas set ruta = 'D:\\x.exe' where codigo = ?", ref p, ref owner);
			Assert.Equal(@"D:\x.exe", Valor("select ruta from programas where codigo = ?", "NOM001"));
		}
	}
}
