using System;
using Midas;

namespace KPrNivelBD
{
	#region IKPrNivel

	/// <summary>
	/// Summary description for IKPrNivel.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)] 
	[System.Runtime.InteropServices.Guid("6645A313-79C2-4F88-92F1-C5E29018C96C")]
	public interface IKPrNivel
	{
		 
		/// <summary>
		/// Must be called first to create the channel, and then ProgramLogin, before any other
		/// member is used.
		/// </summary>
		void Set_Appserver( string servidor, string puerto );

		#region Metodos IAsO
		/// <summary>
		/// Returns the service's result code. 1 is treated as failure during automatic re-login,
		/// and 0 is also returned when the connection drops.
		/// </summary>
		int ProgramLogin(
			object p_data_in,
			out object p_data_out,
			out string p_txtError);
		#endregion

		#region Nuevos servicios

		#region conecion al Servidor de BD (mantienen las conexiones vivas...)

			// ejecuta sentencias Genericas y devuelve datos desde el servidor de BD...
			int Generic(object pDataIN, out object pDataOUT );

			// busca la fecha del servidor
			DateTime BuscarFechaServidor(); // obtengo la hora del servidor para actualziar el log de la app

			// Actualizo las Cant Mesanjes
			void ActualizarSalidas(string pStCodProg);
			void BuscarPathProgramaArreglo (object pArrPrograma, string pStParams, string pStTipUsua,string  pStCodUsua, out object pDataOUT);

			// GenerarRMT
			int GenerarRMT (object pDataIN );

			// Asigna Empresa
			void AsignaEmpresa (object pDataIN);

		#endregion


		#region Servicios agregados a partir de la Versión 2.1

			/// <summary>
			/// The only member of this interface that reconnects and retries once after a dropped
			/// connection or timeout.
			/// </summary>
			int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

		#endregion

		#endregion
	}
	#endregion
}
