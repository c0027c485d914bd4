// Stand-in for the application server's IKPrNivelWCF: each answer is computed from what it is
// sent and from the SQLite database given at start; each table is an IAppServer provider.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Mono.Data.Sqlite;

namespace KPrNivelBD.ServiceReference
{
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
	public class KPrNivelWCF : IKPrNivelWCF
	{
		public static string Base;

		// Null until ProgramLogin succeeds in this session.
		string usuario;

		// Runs pStSQL with the values bound in order to its ? placeholders, reading at most
		// pMax rows (all when pMax < 0); returns the rows read, or changed when none are read.
		static int Ejecutar(string pStSQL, object[] pValores, int pMax, out object[] pFilas)
		{
			List<object> filas = new List<object>();
			using (SqliteConnection c = new SqliteConnection(Base))
			{
				c.Open();
				SqliteCommand cmd = new SqliteCommand(pStSQL, c);
				foreach (object v in pValores)
					cmd.Parameters.Add(new SqliteParameter { Value = v });
				using (SqliteDataReader r = cmd.ExecuteReader())
				{
					while ((pMax < 0 || filas.Count < pMax) && r.Read())
					{
						object[] fila = new object[r.FieldCount];
						r.GetValues(fila);
						for (int i = 0; i < fila.Length; i++)
							if (fila[i] is DBNull) fila[i] = null;
						filas.Add(fila);
					}
					pFilas = filas.ToArray();
					return r.FieldCount > 0 ? filas.Count : r.RecordsAffected;
				}
			}
		}

		static object[] Leer(string pStSQL, params object[] pValores)
		{
			object[] filas;
			Ejecutar(pStSQL, pValores, -1, out filas);
			return filas;
		}

		void Sesion()
		{
			if (usuario == null)
				throw new FaultException("Sesión sin ingreso: llame primero a ProgramLogin");
		}

		static string Tabla(string pStNombre)
		{
			return "\"" + pStNombre.Replace("\"", "\"\"") + "\"";
		}

		static object[] Columnas(string ProviderName)
		{
			return Array.ConvertAll(Leer("select name from pragma_table_info(?)", ProviderName), f => ((object[])f)[0]);
		}

		// The provider's first column, quoted.
		static string Clave(string ProviderName)
		{
			return Tabla((string)Columnas(ProviderName)[0]);
		}

		static object[] Resto(object[] pDataIN)
		{
			object[] resto = new object[pDataIN.Length - 1];
			Array.Copy(pDataIN, 1, resto, 0, resto.Length);
			return resto;
		}

		public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			object[] filas = Leer("select usuario, empresa from usuarios where usuario = ? and clave = ?", pDataIN[0], pDataIN[1]);
			pDataOUT = null;
			pStError = "Usuario o clave no válidos";
			if (filas.Length == 0)
				return 1;
			usuario = (string)pDataIN[0];
			pDataOUT = (object[])filas[0];
			pStError = "";
			return 0;
		}

		public int Generic(object[] pDataIN, out object[] pDataOUT)
		{
			Sesion();
			pDataOUT = new object[0];
			if ("".Equals(pDataIN[0]))
				return 0;
			return Ejecutar((string)pDataIN[0], Resto(pDataIN), -1, out pDataOUT);
		}

		public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			pStError = "";
			try
			{
				return Generic(pDataIN, out pDataOUT);
			}
			catch (SqliteException e)
			{
				pDataOUT = null;
				pStError = e.Message;
				return -1;
			}
		}

		public DateTime BuscarFechaServidor()
		{
			Sesion();
			return DateTime.Now;
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			Sesion();
			Leer("update programas set salidas = salidas + 1 where codigo = ?", pStCodProg);
		}

		public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
		{
			Sesion();
			pDataOUT = new object[pArrPrograma.Length];
			for (int i = 0; i < pArrPrograma.Length; i++)
			{
				object[] filas = Leer("select ruta from programas where codigo = ?", pArrPrograma[i]);
				pDataOUT[i] = filas.Length == 0 ? "" : ((object[])filas[0])[0];
			}
		}

		public int GenerarRMT(object[] pDataIN)
		{
			Sesion();
			object[] filas = Leer("insert into rmt(datos) values(?); select last_insert_rowid()", string.Join("|", pDataIN));
			return Convert.ToInt32(((object[])filas[0])[0]);
		}

		public void AsignaEmpresa(object[] pDataIN)
		{
			Sesion();
			Leer("update usuarios set empresa = ? where usuario = ?", pDataIN[0], usuario);
		}

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			Sesion();
			List<object> errores = new List<object>();
			foreach (object[] fila in (object[])Delta)
			{
				if (MaxErrors >= 0 && errores.Count > MaxErrors)
					break;
				try
				{
					Leer("insert into " + Tabla(ProviderName) + " values(" + string.Join(",", Array.ConvertAll(fila, v => "?")) + ")", fila);
				}
				catch (SqliteException e)
				{
					errores.Add(e.Message);
				}
			}
			ErrorCount = errores.Count;
			return errores.Count == 0 ? null : errores.ToArray();
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
		{
			Sesion();
			object[] filas;
			if (CommandText == "")
				RecsOut = Ejecutar("select * from " + Tabla(ProviderName), new object[0], Count, out filas);
			else
				RecsOut = Ejecutar(CommandText, Params, Count, out filas);
			return filas;
		}

		public object AS_DataRequest(string ProviderName, object[] Data)
		{
			Sesion();
			return Leer("select * from " + Tabla(ProviderName) + " where " + Clave(ProviderName) + " in (" + string.Join(",", Array.ConvertAll(Data, v => "?")) + ")", Data);
		}

		public object AS_GetProviderNames()
		{
			Sesion();
			object[] filas = Leer("select name from sqlite_master where type = 'table' order by name");
			return string.Join(",", Array.ConvertAll(filas, f => ((object[])f)[0]));
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			Sesion();
			return Columnas(ProviderName);
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			Sesion();
			object[] filas = Leer("select * from " + Tabla(ProviderName) + " where " + Clave(ProviderName) + " = ?", Row);
			return filas.Length == 0 ? null : filas[0];
		}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			Sesion();
			Leer(CommandText, Params as object[] ?? new object[] { Params });
		}
	}
}
