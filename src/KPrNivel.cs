/*
 * Presents a COM-registered object that passes each Midas app-server call and a set of database
 * service calls on to a WCF channel held in com. Set_Appserver must run first: it records server
 * and port, builds a channel through a KactusDiscovery.ServiceWrapper and releases the previous
 * channel. ProgramLogin keeps its input so that InicializaServer can later rebuild the channel and
 * log in again with the same data. AS_ApplyUpdates, AS_GetRecords and EjecutarSQL reconnect and
 * repeat the call once on a CommunicationException or TimeoutException, four AS_ methods do so on
 * CommunicationException only, and every other failure is rethrown to the COM caller as a
 * COMException.
 */
using System;
using System.Runtime.InteropServices;

namespace KPrNivelBD
{
    /// <summary>
    /// Registered for COM under the ProgId and Guid below; AutoDual makes the public members
    /// reachable through both early-bound and late-bound COM calls, alongside the IKPrNivel and
    /// Midas.IAppServer interfaces.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KPrNivelBD.KPrNivel")]
    [Guid("E3A979A2-C5C1-4858-B306-A0674223D330")]
	public class KPrNivel: IKPrNivel, Midas.IAppServer, IDisposable
	{
		/// <summary>
		/// The current service channel, null until Set_Appserver runs and replaced on every
		/// reconnect; Dispose casts it to IClientChannel, which holds because it always comes from
		/// sw.Channel.
		/// </summary>
		private ServiceReference.IKPrNivelWCF com;

		//GPs to save the messages in case of errors.
		object g_data_in,g_data_out;
		/// <summary>
		/// Receives the error text of the login replayed by InicializaServer and becomes the
		/// COMException message when that login returns 1.
		/// </summary>
		string g_Txterror;
		/// <summary>
		/// The last server and port passed to Set_Appserver, reused by InicializaServer to rebuild
		/// the channel.
		/// </summary>
		string g_servidor, g_puerto;

		//String used to show to the user in case of lost conecction.
		string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

		/// <summary>
		/// Leaves com null, so any service call made before Set_Appserver throws
		/// NullReferenceException, which the generic catch clauses turn into a COMException.
		/// </summary>
		public KPrNivel()
		{
		}
        
		/// <summary>
		/// Reconnects by building a fresh channel from the stored server and port and then
		/// replaying ProgramLogin with the stored input. ProgramLogin returns 0 on communication or
		/// timeout failures, so only a returned 1 is raised here, and the caller's repeated call
		/// then goes to the new channel.
		/// </summary>
		private void InicializaServer()
		{
			// Must precede the login, because ProgramLogin talks to whatever channel com holds at
			// that moment.
			Set_Appserver( g_servidor, g_puerto );
			if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
				throw new System.Runtime.InteropServices.COMException(g_Txterror);
		}
		/// <summary>
		/// Every call replaces the channel, and the previous one is released here.
		/// </summary>
		public void Set_Appserver(string servidor, string puerto)
		{
			// Stored before the channel is built so that InicializaServer can rebuild the same
			// connection later.
			g_servidor = servidor;
			g_puerto = puerto;

			KactusDiscovery.ServiceWrapper<ServiceReference.IKPrNivelWCF> sw = new KactusDiscovery.ServiceWrapper<ServiceReference.IKPrNivelWCF>(servidor, puerto);
			// Runs after the wrapper is built and before com is replaced, so only the old channel
			// is released; if the wrapper constructor throws, com and the old channel stay as they
			// were.
			Dispose();
			com = sw.Channel;
		}

		/// <summary>
		/// Forwards to the service, mapping a null result to DBNull.Value so the COM caller
		/// receives a database null; both retry branches repeat the same mapping.
		/// </summary>
		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			object rres;

			try
			{
				rres = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

				if (rres == null)
					return DBNull.Value;
				else
					return rres;
			}
			catch (System.ServiceModel.FaultException e)
			{
				// Server faults are reported without reconnecting; this clause has to precede the
				// CommunicationException one, because FaultException derives from it.
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
            catch (System.ServiceModel.CommunicationException)
            {
				// Reconnects and repeats the call once; an exception from the repeated call is not
				// handled by the sibling catch clauses, so it reaches the caller as the original
				// WCF exception type.
				InicializaServer();
				rres =	com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

				if (rres == null)
					return DBNull.Value;
				else
					return rres;
			}
			catch (System.TimeoutException)
			{
				InicializaServer();
				rres =	com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

				if (rres == null)
					return DBNull.Value;
				else
					return rres;
			}
			//Last catch a generic exception so we know there was some exception.
			catch (Exception e)
			{
				// The type name is joined to the message with no separator, for example
				// "System.InvalidCastException" directly followed by the exception text.
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}

		/// <summary>
		/// Normalises the COM arguments to what the contract accepts: a null CommandText becomes
		/// "", and Params becomes an object[]. For example Params = 5 gives {5}, Params = DBNull
		/// gives {""}, and an existing object[] is passed unchanged.
		/// </summary>
		public object AS_GetRecords(string ProviderName, int Count,out int RecsOut,int Options,string CommandText, ref object Params,ref object OwnerData)
		{
			object[] paramArray;
			
			if (CommandText==null) CommandText = "";
			if (Params is DBNull) Params = "";
			
			if( (Params is object[]) && !(Params is DBNull) )
				paramArray=(object[])Params;
			else
			{
				paramArray = new object[1];
				paramArray[0] = Params;
			}

			try
			{
				object ret_obj;
				ret_obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramArray, ref OwnerData);
                
				// Params is reset to "" after the call, so the parameter values the service
				// returns through paramArray are not copied back to the COM caller.
				Params = "";

				return ret_obj;
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
            catch (System.ServiceModel.CommunicationException)
            {
				InicializaServer();
				
				object ret_obj;
				ret_obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramArray, ref OwnerData);
                
				Params = "";

				return ret_obj;
			}
			catch (System.TimeoutException)
			{
				InicializaServer();
				
				object ret_obj;
				ret_obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramArray, ref OwnerData);
                
				Params = "";

				return ret_obj;
			}
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}
		/// <summary>
		/// DBNull becomes {""}; any other value is cast to object[] outside the try, so a non-array
		/// argument throws InvalidCastException directly instead of a COMException.
		/// </summary>
		public object  AS_DataRequest(string ProviderName, object Data)
		{
			object[] dataArray;

			if(!(Data is DBNull))
				dataArray=(object[])Data;
			else
			{
				dataArray = new object[1];
				dataArray[0]="";
			}
            try
			{
				return com.AS_DataRequest(ProviderName, dataArray);
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
				InicializaServer();
				return com.AS_DataRequest(ProviderName, dataArray);
			}
			catch (System.TimeoutException e)
			{
				// Unlike AS_ApplyUpdates, a timeout here is not retried and is reported with the
				// fixed inactivity text appended directly to the type name.
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
			}
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}
		public object AS_GetProviderNames()
		{
            try
			{
				// Same pattern as AS_DataRequest: one reconnect and retry on
				// CommunicationException, and a timeout is reported with the inactivity text.
				return com.AS_GetProviderNames();
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
				InicializaServer();
				return com.AS_GetProviderNames();
			}
			catch (System.TimeoutException e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
			}
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}

		}
		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
            try
			{
				// OwnerData is passed by reference to the service, so both the first call and the
				// repeated call can change the caller's value.
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
				InicializaServer();
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (System.TimeoutException e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
			}
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}
		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			try
			{
				// Row is forwarded as received, without the DBNull or array normalisation done in
				// AS_GetRecords and AS_DataRequest.
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
				InicializaServer();
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (System.TimeoutException e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
			}
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}
		/// <summary>
		/// Never reconnects: communication errors are reported with their own message and timeouts
		/// with the inactivity text.
		/// </summary>
		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			try
			{
				com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.TimeoutException e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
			}
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}

		#region Implementación de IASo -- > Solo se usa ProgramLogin...
		/// <summary>
		/// Communication and timeout failures are returned as 0, with p_data_out set to a boxed 0
		/// and the message in p_txtError, rather than thrown; InicializaServer relies on this. A
		/// non-array input throws InvalidCastException inside the try and becomes a COMException
		/// carrying only its message.
		/// </summary>
		public int ProgramLogin(
			object p_data_in,
			out object p_data_out,
			out string p_txtError)
		{
			try
			{
				//Save the strings to be used in case of a lost connection to the server.
				g_data_in = p_data_in;
				
				// The input is stored before the cast below, so even a non-array value becomes the
				// replay input for later reconnects.
				object[] objResult;
                
				// The service's status code is returned unchanged, and InicializaServer treats 1
				// as a failed login.
				int ret_val1 = com.ProgramLogin((Object[])p_data_in, out objResult, out p_txtError);

				p_data_out = objResult;

				return ret_val1;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
				p_data_out = 0;
				p_txtError = e.Message;
				return 0;
			}
			catch (System.TimeoutException e)
			{
				p_data_out = 0;
				p_txtError = e.Message;
				return 0;
			}
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
		}
		#endregion

        #region Otros servicios del Servidor de BD...

			// ejecuta sentencias/Store procedures Genericos y devuelve datos desde el servidor de BD...
			public int Generic(object pDataIN, out object pDataOUT)
			{
                
				// DBNull becomes {""}, the same substitution used in AS_DataRequest; any other
				// input is cast to object[] before the try, so a non-array value escapes as
				// InvalidCastException.
				object[] p,pDataOut1;
                if  (pDataIN is DBNull)
				{
					p =new object[1];p[0]=""; 
				}
				else
					p=(object[])pDataIN;

				try
				{
					int ret_val1 =  com.Generic(p, out pDataOut1); 
					pDataOUT=pDataOut1;
					return ret_val1;
                }
                catch (System.ServiceModel.FaultException e)
                {
                    throw new System.Runtime.InteropServices.COMException(e.Message);
                }
                catch (System.ServiceModel.CommunicationException e)
                {
                    // Generic never reconnects: a lost connection is reported with the inactivity
                    // text so the user logs in again.
                    throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
                }
                catch (System.TimeoutException e)
				{
					throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
				}
				catch (Exception e)
				{
					throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
				}
			}

			// busca la fecha del servidor
			public System.DateTime BuscarFechaServidor()
			{
				// No retry here; the message parts are separated by two spaces, unlike the AS_
				// methods, which join them directly.
				try
				{
					return com.BuscarFechaServidor();
                }
                catch (System.ServiceModel.FaultException e)
                {
                    throw new System.Runtime.InteropServices.COMException(e.Message);
                }
                catch (System.ServiceModel.CommunicationException e)
                {
                    throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
                }
                catch (System.TimeoutException e)
				{
					throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
				}
				catch (Exception e)
				{
					throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
				}
			}
			// Actualizo las Cant Mesanjes
			public void ActualizarSalidas(string pStCodProg)
			{

				try
				{
					// Every failure is turned into a COMException, and the lost-connection cases
					// carry the inactivity text.
					com.ActualizarSalidas(pStCodProg);
                }
                catch (System.ServiceModel.FaultException e)
                {
                    throw new System.Runtime.InteropServices.COMException(e.Message);
                }
                catch (System.ServiceModel.CommunicationException e)
                {
                    throw new System.Runtime.InteropServices.COMException(e.GetType().FullName  + "  " + Message);
                }
                catch (System.TimeoutException e)
				{
					throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " +  Message);
				}
				catch (Exception e)
				{
					throw new System.Runtime.InteropServices.COMException(e.GetType().FullName  + "  " +   e.Message);
				}
			}

			public void BuscarPathProgramaArreglo (object pArrPrograma, string pStParams, string pStTipUsua,string  pStCodUsua, out object pDataOUT)
			{
				try
				{
					object[] pDataOut1;
					// The cast is inside the try, so a non-array pArrPrograma ends in the generic
					// catch and reaches the caller as a COMException.
					com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua ,out pDataOut1);
					pDataOUT = pDataOut1;
				}
				catch (System.ServiceModel.FaultException e)
				{
					throw new System.Runtime.InteropServices.COMException(e.Message);
                }
                catch (System.ServiceModel.CommunicationException e)
                {
                    throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
                }
                catch (System.TimeoutException e)
				{
					throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
				}
				catch (Exception e)
				{
					throw new System.Runtime.InteropServices.COMException(e.GetType().FullName  + "  " + e.Message);
				}
			}


			// GenerarRMT

			public int GenerarRMT (object pDataIN)
			{
				try
				{
					// The integer the service returns is passed through unchanged; the same
					// cast-inside-try rule as in BuscarPathProgramaArreglo applies.
					return com.GenerarRMT((object[])pDataIN);
                }
                catch (System.ServiceModel.FaultException e)
                {
                    throw new System.Runtime.InteropServices.COMException(e.Message);
                }
                catch (System.ServiceModel.CommunicationException e)
                {
                    throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
                }
                catch (System.TimeoutException e)
				{
					throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
				}
				catch (Exception e)
				{
					throw new System.Runtime.InteropServices.COMException(e.GetType().FullName  + "  " +  e.Message);
				}
			}

			// Asigna Empresa

			public void AsignaEmpresa (object pDataIN )
			{
				try
				{
					// Forwards the input array without checking it, and reports failures with the
					// same messages as GenerarRMT.
					com.AsignaEmpresa((object[])pDataIN);
                }
                catch (System.ServiceModel.FaultException e)
                {
                    throw new System.Runtime.InteropServices.COMException(e.Message);
                }
                catch (System.ServiceModel.CommunicationException e)
                {
                    throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
                }
                catch (System.TimeoutException e)
				{
					throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
				}
				catch (Exception e)
				{
					throw new System.Runtime.InteropServices.COMException(e.GetType().FullName  + "  " + e.Message);
				}
			}

        #region Servicios agregados a partir de la Versión 2.1

			// ejecuta sentencias/Store procedures Genericos y devuelve datos desde el servidor de BD...
			public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
			{
				// Like AS_ApplyUpdates, this reconnects and repeats the call once on both
				// communication and timeout failures; pStError then comes from the repeated call.
				object[] pDataOut1;

				try
				{
					int ret_val1 =  com.EjecutarSQL((object[])pDataIN, out pDataOut1, out pStError);
					pDataOUT=pDataOut1;
					return ret_val1;
				}
                catch (System.ServiceModel.FaultException e)
                {
                    throw new System.Runtime.InteropServices.COMException(e.Message);
                }
                catch (System.ServiceModel.CommunicationException)
                {
                    // The stored login is replayed before the repeated call, because a rebuilt
                    // channel starts a new WCF session that the contract requires.
                    InicializaServer();

					object[] _pDataOut1;

					int _ret_val1 =  com.EjecutarSQL((object[])pDataIN, out _pDataOut1, out pStError);
					pDataOUT=_pDataOut1;

					return _ret_val1;
				}
				catch (System.TimeoutException)
				{
					InicializaServer();

					object[] _pDataOut1;

					int _ret_val1 =  com.EjecutarSQL((object[])pDataIN, out _pDataOut1, out pStError);
					pDataOUT=_pDataOut1;

					return _ret_val1;
				}
				catch (Exception e)
				{
					throw new System.Runtime.InteropServices.COMException(e.GetType().FullName  + "  " + e.Message);
				}
			}

        #endregion

        #endregion

        #region Miembros de IDisposable

        /// <summary>
        /// A faulted WCF channel must be aborted, because Close on it throws, and so must one
        /// whose Close fails. Only the current channel is released here.
        /// </summary>
        public void Dispose()
        {
            // Skips the release when no channel exists yet, which is the case on the first
            // Set_Appserver call.
            if (com != null)
            {
                System.ServiceModel.IClientChannel channel = (System.ServiceModel.IClientChannel)com;
                if (channel.State == System.ServiceModel.CommunicationState.Faulted)
                    channel.Abort();
                else
                    try
                    {
                        // Close lets pending work finish; a Close that throws falls back to Abort,
                        // so the channel is always released from this method.
                        channel.Close();
                    }
                    catch (Exception)
                    {
                        channel.Abort();
                    }
            }
        }

        #endregion

        /// <summary>
        /// Has the EventHandler signature used by ICommunicationObject.Faulted, and its body does
        /// nothing.
        /// </summary>
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
	}
}
