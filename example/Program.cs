using System;
using KPrNivelBD;

namespace Ejemplo
{
	/// <summary>
	/// Plays the part of the library's caller, which creates KPrNivel through COM.
	/// Usage: Ejemplo host port usuario clave "statement" [values...]
	/// </summary>
	class Program
	{
		static int Main(string[] args)
		{
			KPrNivel k = new KPrNivel();
			k.Set_Appserver(args[0], args[1]);

			object datos, filas;
			string error;
			int ret = k.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error);
			Console.WriteLine("ProgramLogin: " + ret + "  " + (datos is object[] ? string.Join(", ", (object[])datos) : error));
			if (!(datos is object[]))
				return 1;

			Console.WriteLine("BuscarFechaServidor: " + k.BuscarFechaServidor());

			object[] pDataIN = new object[args.Length - 4];
			Array.Copy(args, 4, pDataIN, 0, pDataIN.Length);
			if (k.EjecutarSQL(pDataIN, out filas, out error) < 0)
				Console.WriteLine(error);
			else
				foreach (object[] fila in (object[])filas)
					Console.WriteLine(string.Join("\t", fila));

			k.Dispose();
			return 0;
		}
	}
}
