/*
 * Exposes a COM-visible object that forwards each call from a COM client to a WCF service channel,
 * casting variant arguments to object[] where the contract needs arrays and turning failures into
 * COMException. Set_Appserver must run first, since it builds the channel held in com that every
 * other method uses. ProgramLogin records its input so that a later reconnect can replay it.
 * AS_ApplyUpdates, AS_GetRecords and EjecutarSQL rebuild the channel, log in again and repeat the
 * call once after a communication or timeout failure. AS_DataRequest, AS_GetProviderNames,
 * AS_GetParams and AS_RowRequest do this only after a communication failure; the rest report such
 * failures with the inactivity message.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmPoNovBD
{
    #region Interfaz de la Clase
    /// <summary>
    /// Interfaz de la clase KNmPoNov
    /// </summary>
    [Guid("9158957C-0123-46DE-BB4A-053A9A76B3AC")]
    [ComVisible(true)]
    public interface IKNmPoNov
    {
        /// <summary>
        /// COM clients see these signatures, so array inputs are declared as object and cross as
        /// variants; the class casts them to the object[] the service contract expects.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        /// <summary>
        /// The only method of this interface that also accepts DBNull as its input.
        /// </summary>
        int Generic(object pDataIN, out object pDataOUT); //Generico por Código
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int GenericMethod(object pDataIn, out object pDataOut, out string pStError);
    }
    #endregion

    #region Clase Principal (KNmPoNov)
    /// <summary>
    /// Clase principal de KNmPoNov
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("61FA04C4-42EC-4570-A1CD-79DFD415BA97")]
    [ProgId("KNmPoNovBD.KNmPoNov")]


    public class KNmPoNov : IKNmPoNov, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Null until Set_Appserver runs, replaced on each later Set_Appserver, and closed or
        /// aborted by Dispose; InicializaServer's reconnect goes through the same path.
        /// </summary>
        private KNmPoNovBD.ServiceReference.IKNmPoNovWCF com;

        /// <summary>
        /// Appended after the exception's type name when a communication failure or timeout is
        /// reported instead of retried.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        // Global Vars required for re-login
        private object g_data_in; 
        /// <summary>
        /// Written by the login that InicializaServer replays; g_Txterror becomes the COMException
        /// text when that login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;

        private string g_address;
        private string g_serviceName;  


        /// <summary>
        /// Creates no channel, so com stays null until Set_Appserver; a call made before that fails
        /// inside its try block with a NullReferenceException, which the general catch turns into a
        /// COMException.
        /// </summary>
        public KNmPoNov()
        {
        }


        /// <summary>
        /// Re-creates the channel and replays the last login. It needs a prior Set_Appserver and
        /// ProgramLogin on this instance, because it reuses g_address, g_serviceName and g_data_in;
        /// with none stored it passes nulls through. A login result of 1 becomes a COMException
        /// that carries the service's error text.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_address, g_serviceName);

            // The out arguments write straight into the fields, so after a reconnect g_data_out
            // holds the fresh login output.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }


        public void Set_Appserver(string valueA, string valueB)
        {
            // Stored before the channel is built so that InicializaServer can rebuild a channel to
            // the same endpoint later.
            g_address = valueA;
            g_serviceName = valueB;      


            // Each call closes the previous channel, as Dispose does, before replacing it; the new
            // channel is what every later call and Dispose use.
            Dispose();
            com = new KactusDiscovery.ServiceWrapper<ServiceReference.IKNmPoNovWCF>
                (valueA,valueB).Channel;
        }


        #region Metodos de Midas.AppServer
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value, which COM interop hands to the caller as a
                // null variant.
                return (res == null) ? DBNull.Value : res;
            }
            catch (System.ServiceModel.FaultException e)
            {
                // FaultException derives from CommunicationException and is matched first, so a
                // fault raised by the service is rethrown with its own message and never triggers
                // the reconnect below.
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Rebuilds the channel and replays the stored login, then repeats the call once;
                // if the repeat also fails, that exception leaves the catch block as thrown,
                // without COMException wrapping.
                InicializaServer();
                object res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (res == null) ? DBNull.Value : res;
            }
            catch (TimeoutException)
            {
                // Timeouts take the same reconnect-and-repeat path as communication failures here.
                InicializaServer();
                object res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (res == null) ? DBNull.Value : res;
            }
            catch (Exception eg)
            {
                // Any other failure keeps its type in the text: the full type name is joined to
                // the message with no separator, so the type name runs directly into the message.
                throw new COMException(eg.GetType().FullName + eg.Message);
            }
        }


        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                // A null command text is sent to the service as an empty string.
                CommandText = "";
            }
            if (Params is DBNull)
            {
                // DBNull becomes "", which the else branch below then wraps as the one-element
                // array {""}.
                Params = "";
            }

            object[] Parametros;
            
            // Only a real object[] is passed through unwrapped.
            if (Params is object[])
            {
                Parametros = (object[])Params;
            }
            else
            {
                // Any other single value is wrapped, so the integer 5 travels as {5}.
                Parametros = new object[1];
                Parametros[0] = Params;
            }
            try
            {
                // Parametros is passed by ref, but nothing the service writes back into it is
                // copied to Params; Params is overwritten with "" after every successful call.
                object lretorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parametros, ref OwnerData);
                Params = "";//Devuelve el parámetro vacio para que no produzca error en el cliente cuando no necesita parámetros.
                return lretorno;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                object lretorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parametros, ref OwnerData);
                Params = "";//Devuelve el parámetro vacio para que no produzca error en el cliente cuando no necesita parámetros.
                return lretorno;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object lretorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parametros, ref OwnerData);
                Params = "";//Devuelve el parámetro vacio para que no produzca error en el cliente cuando no necesita parámetros.
                return lretorno;
            }
            catch (Exception eg)
            {
                throw new COMException(eg.GetType().FullName + eg.Message);
            }
        }


        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] Parametros;

            // A DBNull argument is sent as the one-element array {""}; any other value is cast to
            // object[] as it stands.
            if (!(Data is DBNull))
            {
                Parametros = (object[])Data;
            }
            else
            {
                Parametros = new object[1];
                Parametros[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, Parametros);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, Parametros);
            }
            catch (TimeoutException time)
            {
                // Timeouts here are not retried: the caller gets the exception's type name
                // followed directly by the inactivity message.
                throw new COMException(time.GetType().FullName + this.Message);
            }
            catch (Exception eg)
            {
                throw new COMException(eg.GetType().FullName + eg.Message);
            }
        }


        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Only communication failures reconnect in this method; a timeout falls through to
                // the inactivity message.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + this.Message);
            }
            catch (Exception eg)
            {
                throw new COMException(eg.GetType().FullName + eg.Message);
            }
        }


        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                // OwnerData is passed by ref, so any value the service sends back in it reaches
                // the COM caller.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + this.Message);
            }
            catch (Exception eg)
            {
                throw new COMException(eg.GetType().FullName + eg.Message);
            }
        }


        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + this.Message);
            }
            catch (Exception eg)
            {
                throw new COMException(eg.GetType().FullName + eg.Message);
            }
        }


        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                // AS_Execute never reconnects: a communication failure is rethrown with only its
                // own message, and a timeout with its type name and the inactivity text.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.Message);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + this.Message);
            }
            catch (Exception eg)
            {
                throw new COMException(eg.GetType().FullName + eg.Message);
            }
        }
        #endregion  


        #region Metodos de la interfaz
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast and the call, so InicializaServer replays this input even
                // when this login throws or returns 1.
                g_data_in = p_data_in;

                // The input must be an object[]; any other value makes the cast throw, and the
                // last catch turns that into a COMException carrying only the message.
                object[] Params = (object[])p_data_in;
                object[] Data;
                Int32 Retorno = com.ProgramLogin(Params, out Data, out p_txtError);
                // The returned array is handed back as a plain object so it crosses to COM as a
                // variant.
                p_data_out = Data;
                return Retorno;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // Communication and timeout failures are reported through the return code and
                // p_txtError rather than thrown: they return 1, a failed login, so InicializaServer
                // raises them during reconnect.
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (System.TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }


        public int Generic(object pDataIN, out object pDataOUT) //Generico por Código
        {
            object[] Params;

            // DBNull is sent as {""}, as AS_DataRequest does; anything else must be an object[].
            if (pDataIN is DBNull)
            {
                Params = new object[1];
                Params[0] = "";
            }
            else
            {
                Params = (object[])pDataIN;
            }
            
            try
            {
                object[] Data;
                Int32 Retorno = com.Generic(Params, out Data);
                pDataOUT = Data;
                return Retorno;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException fe)
            {
                // Generic does not reconnect: communication failures and timeouts both return the
                // type name joined directly to the inactivity message.
                throw new COMException(fe.GetType().FullName + this.Message);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }


        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException fe)
            {
                // From here on, the type name and the message are separated by two spaces.
                throw new COMException(fe.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + "  " + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException fe)
            {
                throw new COMException(fe.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + "  " + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The program array must be an object[]; the three strings pass through unchanged,
                // and the service's output array is returned through pDataOUT.
                object[] Params = (object[])pArrPrograma;
                object[] Data;
                com.BuscarPathProgramaArreglo(Params, pStParams, pStTipUsua, pStCodUsua, out Data);
                pDataOUT = Data;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException fe)
            {
                throw new COMException(fe.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + "  " + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] Params = (object[])pDataIN;
                // The service's return value is passed back to the caller unchanged.
                return com.GenerarRMT(Params);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException fe)
            {
                throw new COMException(fe.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + "  " + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] Params = (object[])pDataIN;
                com.AsignaEmpresa(Params);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException fe)
            {
                throw new COMException(fe.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + "  " + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        public Int32 EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] Params = (object[])pDataIN;
                object[] Data;
                // The return code and error text come from the service as they are; this method
                // sets neither of them itself.
                Int32 Retorno = com.EjecutarSQL(Params, out Data, out pStError);
                pDataOUT = Data;
                return Retorno;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // EjecutarSQL is the only method of this interface that reconnects, on
                // communication and timeout failures alike, then casts pDataIN again and repeats
                // the call once.
                InicializaServer();
                object[] Params = (object[])pDataIN;
                object[] Data;
                Int32 Retorno = com.EjecutarSQL(Params, out Data, out pStError);
                pDataOUT = Data;
                return Retorno;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] Params = (object[])pDataIN;
                object[] Data;
                Int32 Retorno = com.EjecutarSQL(Params, out Data, out pStError);
                pDataOUT = Data;
                return Retorno;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        public int GenericMethod(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] Params = (object[])pDataIn;
                object[] Data;
                // GenericMethod does not reconnect; its error text comes only from the service,
                // and its failures are thrown as COMException.
                Int32 Retorno = com.GenericMethod(Params, out Data, out pStError);
                pDataOut = Data;
                return Retorno;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException fe)
            {
                throw new COMException(fe.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + "  " + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        #endregion

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }


        #region IDisposable
        /// <summary>
        /// com still refers to the closed channel afterwards, until a later Set_Appserver replaces
        /// it.
        /// </summary>
        public void Dispose()
        {
            if (this.com != null)
            {
                // A faulted channel is aborted because Close on a faulted WCF channel throws; any
                // other state is closed normally, ending the session the contract requires.
                if (((System.ServiceModel.IClientChannel)this.com).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)this.com).Abort();
                }
                else
                {
                    ((System.ServiceModel.IClientChannel)this.com).Close();
                }
            }
        }
        #endregion
    }
    #endregion
}
