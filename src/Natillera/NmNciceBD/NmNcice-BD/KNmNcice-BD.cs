/*
 * Wraps a sessionful WCF service in a COM-visible class so COM callers, including those using the
 * AS_ provider calls of Midas.IAppServer, can reach it. Set_Appserver must run first: it stores
 * the server and service names and opens the channel held in com, which every other method
 * forwards to. Incoming object arguments are cast or wrapped into object arrays to match the
 * service contract, and returned arrays go back as plain objects. Service faults become
 * COMException; on communication errors, and for some methods also on timeouts, the channel is
 * rebuilt, the last login is replayed through InicializaServer and the call is retried once, while
 * other methods report the error instead.
 */
using System;
using System.Runtime.InteropServices;
using KNmNciceBD.ServiceReference;
using KactusDiscovery;
using System.ServiceModel;

namespace KNmNciceBD
{
    /// <summary>
    /// The class GUID, ProgId and AutoDual interface are how COM clients locate and bind to this
    /// object, so changing any of them affects every registered client.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), Guid("572E18A8-3AE5-42D9-9215-9F5759C08809"), ProgId("KNmNciceBD.KNmNcice")]
	public class KNmNcice: IKNmNcice, Midas.IAppServer, IDisposable
	{
        /// <summary>
        /// Text appended after the exception type name when a communication error or timeout is
        /// reported instead of retried.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

		public KNmNcice()
		{
		}

        /// <summary>
        /// Channel to the remote service; it stays null until Set_Appserver runs, so a call made
        /// before then fails and is raised as a COMException.
        /// </summary>
        private IKNmNciceWCF com;
        /// <summary>
        /// Input of the last ProgramLogin call, replayed by InicializaServer to log in again on a
        /// fresh channel; it is null if ProgramLogin has not run.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receive the replayed login's outputs; only g_Txterror is read, as the message of the
        /// COMException raised when that login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Names from the last Set_Appserver call, reused to build a replacement channel.
        /// </summary>
        private string g_servidor;
        private string g_servicio;

        /// <summary>
        /// Rebuilds the channel from the saved names, then logs in again with the saved input so
        /// the new session matches the old one. Only a login result of 1 counts as failure and is
        /// thrown with the service's text. If the server is still unreachable, ProgramLogin returns
        /// 0 instead of throwing, so the failure shows up in the caller's retried call.
        /// </summary>
        private void InicializaServer()
		{
            Set_Appserver(g_servidor, g_servicio);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
		}
        /// <summary>
        /// Saves the names for later reconnects, then replaces com with the channel built by
        /// ServiceWrapper; this must run before any other member.
        /// </summary>
        public void Set_Appserver(string pStServidor, string pStServicio)
        {
            g_servidor = pStServidor;
            g_servicio = pStServicio;
            var se = new ServiceWrapper<IKNmNciceWCF>(pStServidor, pStServicio);
            com = se.Channel;
        }
        /// <summary>
        /// Forwards a provider update. A communication error or timeout leads to one reconnect and
        /// retry; the retry is not guarded, so a second failure reaches the caller as the original
        /// exception type rather than a COMException.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // FaultException derives from CommunicationException, so its catch must stay ahead of
            // that one; otherwise a service-side fault would trigger a reconnect instead of being
            // reported.
            try
            {
                object objRes = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);                
                // A null reply is returned as DBNull.Value so the COM caller receives a null
                // variant.
                if (objRes == null)
                {
                    return DBNull.Value;
                }
                return objRes;
            }
            catch (FaultException ex1)
            {
                throw new COMException(ex1.Message);
            }
            catch (CommunicationException ex2)
            {
                InicializaServer();
                object objRes = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (objRes == null)
                {
                    return DBNull.Value;
                }
                return objRes;
            }
            catch (TimeoutException ex3)
            {
                InicializaServer();
                object objRes = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (objRes == null)
                {
                    return DBNull.Value;
                }
                return objRes;
            }
            catch (Exception Ex)
            {
                // Other errors carry the exception's full type name directly followed by its
                // message, with no separator.
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        /// <summary>
        /// Brings the COM arguments into the shapes the contract expects: non-null command text and
        /// an object array of parameters.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }
            // Worked cases: DBNull becomes an empty string and is then wrapped, giving new
            // object[] { "" }; a single value 5 becomes new object[] { 5 }; an object array is
            // passed as it is.
            if (Params is DBNull)
            {
                Params = "";
            }
            object[] arrEntrada;
            if ((Params is object[]) && !(Params is DBNull))
            {
                arrEntrada = (object[])Params;
            }
            else
            {
                arrEntrada = new object[1];
                arrEntrada[0] = Params;
            }
            try
            {
                object objRes = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrEntrada, ref OwnerData);
                // Params is reset to an empty string after the call, so anything the service
                // writes back into arrEntrada is not returned to the caller.
                Params = "";
                return objRes;
            }
            catch (FaultException ex1)
            {
                throw new COMException(ex1.Message);
            }
            catch (CommunicationException ex2)
            {
                InicializaServer();
                object objRes = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrEntrada, ref OwnerData);
                Params = "";
                return objRes;
            }
            catch (TimeoutException ex3)
            {
                InicializaServer();
                object objRes = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrEntrada, ref OwnerData);
                Params = "";
                return objRes;
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        /// <summary>
        /// Anything but DBNull must already be an object array; the cast runs before the try, so a
        /// scalar reaches the caller as InvalidCastException rather than COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] arrEntrada;
            if (!(Data is DBNull))
            {
                arrEntrada = (object[])Data;
            }
            else
            {
                // DBNull becomes a one-element array holding an empty string.
                arrEntrada = new object[1];
                arrEntrada[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, arrEntrada);
            }
            catch (FaultException ex1)
            {
                throw new COMException(ex1.Message);
            }
            catch (CommunicationException ex2)
            {
                // Only communication errors are retried here; a timeout is reported with the type
                // name and the inactivity text.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, arrEntrada);
            }
            catch (TimeoutException Ex1)
            {
                throw new COMException(Ex1.GetType().FullName + Message);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's provider names, with the same retry-on-communication-error
        /// handling as AS_DataRequest.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex1)
            {
                throw new COMException(ex1.Message);
            }
            catch (CommunicationException ex2)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException Ex1)
            {
                throw new COMException(Ex1.GetType().FullName + Message);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        /// <summary>
        /// Passes OwnerData by reference in both directions; the retry path is the same as in
        /// AS_DataRequest.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex1)
            {
                throw new COMException(ex1.Message);
            }
            catch (CommunicationException ex2)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException Ex1)
            {
                throw new COMException(Ex1.GetType().FullName + Message);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        /// <summary>
        /// Forwards a single-row request; Row and RequestType go unchanged to the service, with the
        /// same error handling as AS_GetParams.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex1)
            {
                throw new COMException(ex1.Message);
            }
            catch (CommunicationException ex2)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException Ex1)
            {
                throw new COMException(Ex1.GetType().FullName + Message);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        /// <summary>
        /// Never reconnects: every failure, including a broken channel, is raised as COMException,
        /// and communication errors carry only their own message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex1)
            {
                throw new COMException(ex1.Message);
            }
            catch (CommunicationException ex2)
            {
                throw new COMException(ex2.Message);
            }
            catch (TimeoutException Ex1)
            {
                throw new COMException(Ex1.GetType().FullName + Message);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }

        }

		/// <summary>
		/// Stores the input before calling, so InicializaServer can repeat the same login later;
		/// the input must be an object array, otherwise the cast fails inside the try and is raised
		/// as a COMException carrying only the message.
		/// </summary>
		public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
		{
            try
            {
                g_data_in = p_data_in;
                object[] arrEntrada = (object[])p_data_in;
                object[] p_data_out1;
                // The service's return code is handed back unchanged; InicializaServer treats 1 as
                // a failed login.
                int retorno = com.ProgramLogin(arrEntrada, out p_data_out1, out p_txtError);
                p_data_out = p_data_out1;
                return retorno;
            }
            catch (FaultException ex1)
            {
                throw new COMException(ex1.Message);
            }
            catch (CommunicationException ex2)
            {
                // Communication errors and timeouts are reported in-band: the output becomes the
                // integer 0, the error text is the exception message and 0 is returned, which
                // InicializaServer does not treat as failure.
                p_data_out = 0;
                p_txtError = ex2.Message;
                return 0;
            }
            catch (TimeoutException ex3)
            {
                p_data_out = 0;
                p_txtError = ex3.Message;
                return 0;
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.Message);
            }
		}

		/// <summary>
		/// DBNull becomes new object[] { "" }; any other value must be an object array, and since
		/// the cast is outside the try, a wrong type reaches the caller as InvalidCastException.
		/// There is no retry: broken channels and timeouts both give the type name plus the
		/// inactivity text.
		/// </summary>
		public int Generic(object pDataIN, out object pDataOUT)
		{
            object[] arrEntrada;
            if (pDataIN is DBNull)
            {
                arrEntrada = new object[1];
                arrEntrada[0] = "";
            }
            else
            {
                arrEntrada = (object[])pDataIN;
            }            
            try
            {
                object[] pDataOUT1;
                int retorno = com.Generic(arrEntrada, out pDataOUT1);
                pDataOUT = pDataOUT1;
                return retorno;
            }
            catch (FaultException ex1)
            {
                throw new COMException(ex1.Message);
            }
            catch (CommunicationException ex2)
            {
                throw new COMException(ex2.GetType().FullName + Message);
            }
            catch (TimeoutException Ex1)
            {
                throw new COMException(Ex1.GetType().FullName + Message);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
		}

        /// <summary>
        /// Returns the server's date and time. This method and the next four never reconnect, and
        /// their error messages put two spaces between the exception type name and the text.
        /// </summary>
        public System.DateTime BuscarFechaServidor()
		{
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex1)
            {
                throw new COMException(ex1.Message);
            }
            catch (CommunicationException ex2)
            {
                throw new COMException(ex2.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Ex1)
            {
                throw new COMException(Ex1.GetType().FullName + "  " + Message);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }

        /// <summary>
        /// Sends a program code to the service; nothing comes back.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
		{
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex1)
            {
                throw new COMException(ex1.Message);
            }
            catch (CommunicationException ex2)
            {
                throw new COMException(ex2.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Ex1)
            {
                throw new COMException(Ex1.GetType().FullName + "  " + Message);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
		}

        /// <summary>
        /// pArrPrograma must be an object array; the cast runs inside the try, so a wrong type
        /// becomes a COMException. The returned array is handed out as a plain object.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
		{
            try
            {
                object[] arrEntrada = (object[])pArrPrograma;
                object[] pDataOUT1;
                com.BuscarPathProgramaArreglo(arrEntrada, pStParams, pStTipUsua, pStCodUsua, out pDataOUT1);
                pDataOUT = pDataOUT1;                
            }
            catch (FaultException ex1)
            {
                throw new COMException(ex1.Message);
            }
            catch (CommunicationException ex2)
            {
                throw new COMException(ex2.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Ex1)
            {
                throw new COMException(Ex1.GetType().FullName + "  " + Message);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
		}

        /// <summary>
        /// Returns the service's integer result unchanged.
        /// </summary>
        public int GenerarRMT(object pDataIN)
		{
            try
            {
                object[] arrEntrada = (object[])pDataIN;
                int retorno = com.GenerarRMT(arrEntrada);
                return retorno;
            }
            catch (FaultException ex1)
            {
                throw new COMException(ex1.Message);
            }
            catch (CommunicationException ex2)
            {
                throw new COMException(ex2.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Ex1)
            {
                throw new COMException(Ex1.GetType().FullName + "  " + Message);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
		}

        /// <summary>
        /// Sends the input array to the service; no result is returned.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
		{
            try
            {
                object[] arrEntrada = (object[])pDataIN;
                com.AsignaEmpresa(arrEntrada);
            }
            catch (FaultException ex1)
            {
                throw new COMException(ex1.Message);
            }
            catch (CommunicationException ex2)
            {
                throw new COMException(ex2.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Ex1)
            {
                throw new COMException(Ex1.GetType().FullName + "  " + Message);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
		}

        /// <summary>
        /// Reconnects and retries once on a communication error or timeout, casting the input again
        /// for the retry. The retry resends the same input, so a statement the server had already
        /// run before the error would run a second time.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] arrEntrada;
            try
            {
                arrEntrada = (object[])pDataIN;
                object[] pDataOUT1;
                int retorno = com.EjecutarSQL(arrEntrada, out pDataOUT1, out pStError);
                pDataOUT = pDataOUT1;
                return retorno;
            }
            catch (FaultException ex1)
            {
                throw new COMException(ex1.Message);
            }
            catch (CommunicationException ex2)
            {
                InicializaServer();
                arrEntrada = (object[])pDataIN;
                object[] pDataOUT1;
                int retorno = com.EjecutarSQL(arrEntrada, out pDataOUT1, out pStError);
                pDataOUT = pDataOUT1;
                return retorno;
            }
            catch (TimeoutException ex3)
            {
                InicializaServer();
                arrEntrada = (object[])pDataIN;
                object[] pDataOUT1;
                int retorno = com.EjecutarSQL(arrEntrada, out pDataOUT1, out pStError);
                pDataOUT = pDataOUT1;
                return retorno;
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }

        /// <summary>
        /// Never reconnects: a communication error or timeout is returned in-band, as in
        /// ProgramLogin, with the output set to the integer 0, pStError holding the exception
        /// message and a result of 0.
        /// </summary>
        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
		{
            try
            {
                object[] arrEntrada = (object[])pDataIn;
                object[] pDataOut1;
                int retorno = com.Procesar(arrEntrada, out pDataOut1, out pStError);
                pDataOut = pDataOut1;
                return retorno;
            }
            catch (FaultException ex1)
            {
                throw new COMException(ex1.Message);
            }
            catch (CommunicationException ex2)
            {                
                pDataOut = 0;
                pStError = ex2.Message;
                return 0;
            }
            catch (TimeoutException ex3)
            {
                pDataOut = 0;
                pStError = ex3.Message;
                return 0;
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
		}

        /// <summary>
        /// Same reconnect-and-retry handling as EjecutarSQL; the answer after a reconnect comes
        /// from the new session opened by InicializaServer.
        /// </summary>
        public int Progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            object[] arrEntrada;
            try
            {
                arrEntrada = (object[])pDataIn;
                object[] pDataOut1;
                int retorno = com.Progreso(arrEntrada, out pDataOut1, out pStError);
                pDataOut = pDataOut1;
                return retorno;
            }
            catch (FaultException ex1)
            {
                throw new COMException(ex1.Message);
            }
            catch (CommunicationException ex2)
            {
                InicializaServer();
                arrEntrada = (object[])pDataIn;
                object[] pDataOut1;
                int retorno = com.Progreso(arrEntrada, out pDataOut1, out pStError);
                pDataOut = pDataOut1;
                return retorno;
            }
            catch (TimeoutException ex3)
            {
                InicializaServer();
                arrEntrada = (object[])pDataIn;
                object[] pDataOut1;
                int retorno = com.Progreso(arrEntrada, out pDataOut1, out pStError);
                pDataOut = pDataOut1;
                return retorno;
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Releases the channel: a faulted WCF channel throws on Close, so it is aborted instead;
        /// the cast requires com to implement IClientChannel.
        /// </summary>
        public void Dispose() 
        { 
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
            }
        }
	}
}
