/*
 * Lets COM clients reach a remote WCF service through a single channel kept in com. Set_Appserver
 * must run first: it creates that channel and remembers the host and port. ProgramLogin then logs
 * in and remembers the login payload. Each public method casts COM-side Object values to the
 * arrays the service contract expects and forwards the call. Service faults, timeouts and other
 * errors are rethrown as COMException. Several methods react to a CommunicationException by
 * calling InicializaServer, which rebuilds the channel, replays the stored login and retries the
 * call once. Dispose closes the channel, or aborts it if it has faulted.
 */
using System;
using System.Runtime.InteropServices;
using KNmComobBD.ServiceReference;
using System.ServiceModel;

namespace KNmComobBD
{
    [ComVisible(true), Guid("99BD8AE3-F29C-4CE6-B101-6A129E0CCC8E"), ProgId("KNmComobBD.KNmComob"),
    ClassInterface(ClassInterfaceType.AutoDual)]
    public class KNmComob : IKNmComob, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Text appended after the exception type name when a timeout or communication failure is
        /// reported to the COM caller instead of being retried.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Null until Set_Appserver runs. Any forwarding call made before then fails with a
        /// NullReferenceException inside its try block, which the general catch wraps as a
        /// COMException.
        /// </summary>
        private IAppServiceContract com;
        /// <summary>
        /// Login payload kept by ProgramLogin so that InicializaServer can replay it on a new
        /// channel. g_data_out and g_Txterror only receive the results of that replay.
        /// </summary>
        private Object g_data_in;
        private Object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Host and port kept by Set_Appserver so that InicializaServer can reconnect to the same
        /// endpoint.
        /// </summary>
        private string g_servidor;
        private string g_puerto;

        public KNmComob()
        { }

        /// <summary>
        /// Rebuilds the channel from the stored host and port and replays the last login. Only a
        /// login result of 1 raises an error here. ProgramLogin returns 0 when the replay itself
        /// hits a communication failure or timeout, so that case passes through, and the caller's
        /// retry runs on the new channel.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        #region Servicios Midas
        public System.Object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            System.Object myResult;
            // The FaultException catch must stay ahead of the CommunicationException catch,
            // because WCF's FaultException derives from CommunicationException. If the order were
            // swapped, faults raised by the service would trigger a reconnect and retry instead of
            // being reported.
            try
            {
                myResult = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is mapped to DBNull.Value before it reaches the COM caller.
                if (myResult == null)
                {
                    return (DBNull.Value);
                }
                else
                {
                    return (myResult);
                }
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // The retry runs inside a catch block, so an exception it throws leaves this
                // method unwrapped instead of going through the catches below.
                InicializaServer();
                myResult = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (myResult == null)
                {
                    return (DBNull.Value);
                }
                else
                {
                    return (myResult);
                }
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Normalizes the COM arguments to the contract's object[] Params. Unlike most other
        /// methods, it retries after a timeout as well as after a communication failure.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            object[] pDataIN; System.Object result;
            // A null CommandText becomes "" before it is sent.
            if (CommandText == null) { CommandText = ""; }
            if (Params is DBNull) { Params = ""; }
            // An object[] is passed through as is, and any other value is wrapped in a one-element
            // array. For example, Params = 5 becomes {5}, and Params = DBNull becomes "" on the
            // previous line and then {""}.
            if (Params is object[] && (Params != DBNull.Value))
            {
                pDataIN = (object[])Params;
            }
            else
            {
                pDataIN = new object[1];
                pDataIN[0] = Params;
            }
            try
            {
                result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pDataIN, ref OwnerData);
                // The caller's Params is reset to "" after each successful call. The array the
                // service may have updated in pDataIN is not copied back.
                Params = "";
                return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                result= com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pDataIN, ref OwnerData);
                Params = "";
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                result= com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pDataIN, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Wraps a DBNull Data value as {""}. Any other value is cast to object[] before the try
        /// block, so a value that is not an array raises InvalidCastException directly rather than
        /// a COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] pDataIN;
            if (!(Data is DBNull))
            {
                pDataIN = (object[])Data;
            } 
            else
            {
                pDataIN = new object[1];
                pDataIN[0] = "";
            }
            try
            {
                return (com.AS_DataRequest(ProviderName, pDataIN));
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return (com.AS_DataRequest(ProviderName, pDataIN));
            } 
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Uses the same pattern as AS_ApplyUpdates: a service fault becomes a COMException, a
        /// communication failure triggers a reconnect and one retry, and a timeout is reported with
        /// Message.
        /// </summary>
        public System.Object AS_GetProviderNames()
        {
            try
            {
                return (com.AS_GetProviderNames());
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return (com.AS_GetProviderNames());
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            } 
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public System.Object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public System.Object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// This method never reconnects. A communication failure is reported with only its own
        /// message, without the type name or Message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Every call made after this one uses the channel exposed by the wrapper. The previous
        /// channel in com is simply replaced.
        /// </summary>
        public void Set_Appserver(string pStServidor, string pStPuerto)
        {
            g_servidor = pStServidor;
            g_puerto = pStPuerto;
            var serviceWrapper = new KactusDiscovery.ServiceWrapper<IAppServiceContract>(pStServidor, pStPuerto);
            com = serviceWrapper.Channel;
        }

        /// <summary>
        /// Returns the service's login result and passes its output array and error text back to
        /// the caller. On a communication failure or timeout it returns 0 instead of throwing.
        /// </summary>
        public int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError)
        {
            try
            {
                // The payload is stored before the cast, so it is kept even if the cast then
                // fails.
                g_data_in = p_data_in;
                Object[] pdatain = (Object[])p_data_in;
                Object[] pdataout; int result;
                result = com.ProgramLogin(pdatain, out pdataout , out p_txtError);
                p_data_out = pdataout; //salida
                return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // The output is the boxed integer 0 rather than an array, so callers must check
                // p_txtError before reading p_data_out as an array.
                p_data_out = 0; //salida
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;    //salida
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }

        /// <summary>
        /// Forwards a generic request. A DBNull input becomes {""}. Any other input is cast to
        /// Object[] outside the try block, so a value that is not an array raises
        /// InvalidCastException directly.
        /// </summary>
        public int Generic(Object pDataIN, out Object pDataOUT)
        {
            Object[] pData;
            if (pDataIN is DBNull)
            {
                pData = new Object[1];
                pData[0]="";
            }
            else
            {
                pData = (Object[])pDataIN;
            }
            try
            {
                Object[] pDataout; int result;
                result = com.Generic(pData, out pDataout);
                pDataOUT = pDataout; //salida
                return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // A communication failure here is not retried. It is reported as the exception
                // type name followed by Message.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// This and the methods below it do not reconnect. Communication failures and timeouts are
        /// reported as the type name, two spaces, and Message. Other errors keep their own message.
        /// </summary>
        public System.DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Casts the program array inside the try block, so a value that is not an array reaches
        /// the general catch and comes back as a COMException carrying the type name.
        /// </summary>
        public void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua,
                           out Object pDataOUT)
        {
            try
            {
                Object[] pArrPro;
                pArrPro = (Object[])pArrPrograma;
                Object[] pDataout;
                com.BuscarPathProgramaArreglo(pArrPro, pStParams, pStTipUsua, pStCodUsua, out pDataout);
                pDataOUT = pDataout; //salida
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(Object pDataIN)
        {
            try
            {
                Object[] pData;
                pData = (Object[])pDataIN;
                return com.GenerarRMT(pData); //salida
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(Object pDataIN)
        {
            try
            {
                Object[] pData;
                pData = (Object[])pDataIN;
                com.AsignaEmpresa(pData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Like AS_ApplyUpdates, this reconnects and retries once after a communication failure,
        /// and an error from the retry is not wrapped.
        /// </summary>
        public int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError)
        {
            object[] pData;
            object[] pDataout;
            int result;
            try
            {
                pData = (Object[])pDataIN;
                result = com.EjecutarSQL(pData, out pDataout, out pStError);
                pDataOUT = pDataout; //salida
                return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The input is cast again because, under C# definite-assignment rules, the
                // assignment to pData inside the try block does not count as done inside the
                // catch.
                pData = (Object[])pDataIN;
                
                result = com.EjecutarSQL(pData, out pDataout, out pStError);
                pDataOUT = pDataout; //salida
                return result;
                
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            } 
        }

        #region "dispose"

        private void OnChannelFaulted(object sender, EventArgs e)
        {
            
        }	

        /// <summary>
        /// Does nothing if Set_Appserver never ran. The proxy is treated as a WCF IClientChannel.
        /// </summary>
        public void Dispose()
        {
            if (com!=null)
            {
                // A faulted channel is aborted because closing a WCF channel in the Faulted state
                // throws. Any other state gets a normal Close.
                if (((System.ServiceModel.IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)com).Abort();
                }
                else
                {
                    ((System.ServiceModel.IClientChannel)com).Close();
                }
            } 
        }

      #endregion

    }
}
