using System;
using System.ServiceModel;
using System.Runtime.InteropServices;

using Midas;
using KactusDiscovery;



namespace KSoNivdeBD
{
    /// <summary>
    /// The AutoDual class interface lets late-bound COM clients call every public member. The Guid
    /// and ProgId are the identity clients register against, so changing them breaks existing
    /// clients.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("974499DC-FAE6-4AC8-8ED8-841EFBCBF185")]
    [ComVisible(true)]
    [ProgId("KSoNivdeBD.KSoNivde")]
    public class KSoNivde : IKSoNivde, IAppServer, IDisposable
    {
        /// <summary>
        /// Session-bound channel, since the contract requires a session. It is null until
        /// Set_Appserver runs, so any call made before that ends up in the general Exception
        /// handler.
        /// </summary>
        private ServiceReference.IKSoNivdeWCF com;
        /// <summary>
        /// User-facing text in Spanish that is added to timeout and communication errors. It tells
        /// the user the idle time ran out and asks them to enter again.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Inicializador con el constructor de la clase
        /// </summary>
        public KSoNivde()
        {
        }

        /// <summary>
        /// Metodo que reconecta con el servidor y repite el login con los datos guardados
        /// </summary>
        private void InicializaServer()
        {
            // Reconnection uses the last address values given to Set_Appserver and the last login
            // input stored by ProgramLogin. If ProgramLogin has never run, g_data_in is still null
            // when this login is replayed.
            Set_Appserver(g_valueA, g_valueB);
            // A status of 1 from the replayed login throws with its error text, so the retried
            // call never runs. A lost connection or timeout during this login also gives 1.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }


        }

        /// <summary>
        /// Metodo que setea la dirección del servidor.
        /// </summary>
        /// <param name="valueA">Primer valor de conexión al servidor</param>
        /// <param name="valueB">Segundo valor de conexión al servidor</param>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            // Each call builds a new wrapper and channel and swaps it into com. The channel it
            // replaces is aborted, since after a lost connection it can no longer be closed.
            ServiceWrapper<KSoNivdeBD.ServiceReference.IKSoNivdeWCF> sw = new ServiceWrapper<KSoNivdeBD.ServiceReference.IKSoNivdeWCF>(valueA, valueB);
            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }
            com = sw.Channel;
        }
        /// <summary>
        /// This handler is never attached to any channel event in this class.
        /// </summary>
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        private string g_valueA;
        private string g_valueB;
        #region Miembros de IAppServer

        /// <summary>
        /// Metodo que sirve para aplicar la actualizacion de un proveedor en el servidor
        /// </summary>
        /// <param name="ProviderName">Valor del nombre del proveedor</param>
        /// <param name="Delta">Valor de la actualización</param>
        /// <param name="MaxErrors">Valor de la cantidad de errores</param>
        /// <param name="ErrorCount">Valor de salida máximos de errores</param>
        /// <param name="OwnerData">Valor del dueño de los datos</param>
        /// <returns>Valor obtenido a partir del método</returns>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                // A null result is sent back as DBNull.Value, so a COM caller receives a Variant
                // Null and not an empty reference.
                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (obj == null)
                    return DBNull.Value;

                return obj;
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                // A lost connection triggers one reconnect and re-login, then the same call is
                // repeated once. If the repeat fails, the exception is not wrapped in
                // COMException.
                InicializaServer();        
                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (obj == null)
                    return DBNull.Value;

                return obj;
            }
            catch (TimeoutException to)
            {
                // Unlike most other operations, a timeout here also reconnects. The update is not
                // sent again, because the server may already have applied it; the caller gets the
                // idle-time message.
                InicializaServer();
                throw new COMException(to.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Metodo que sirve para obtener registros de un proveedor en el servidor
        /// </summary>
        /// <param name="ProviderName">Valor del nombre del proveedor</param>
        /// <param name="Count">Valor de la cantidad de registros solicitados</param>
        /// <param name="RecsOut">Valor referente a la cantidad de resultados</param>
        /// <param name="Options">Valor de opción</param>
        /// <param name="CommandText">Valor del texto del comando</param>
        /// <param name="Params">Valor de los parámetros</param>
        /// <param name="OwnerData">Valor del dueño de los datos</param>
        /// <returns>Valor obtenido a partir del método</returns>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }

            // DBNull is changed to "" before the array check. So a DBNull from the caller reaches
            // the service as a one-element array holding an empty string.
            if (Params == DBNull.Value)
            {
                Params = "";
            }

            object[] obParams;
            if (Params is object[] && !(Params is System.DBNull))
            {
                // Params is a COM Variant. If it is already an object[], it goes to the service as
                // it is. Any other value, including the "" put in place of DBNull, is wrapped as
                // the only element of a one-element array, because the contract takes ref
                // object[].
                obParams = ((object[])Params);              
            }
            else
            {
                obParams = new object[1]; obParams[0] = Params;
            }

            try
            {
                object obj;
                obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref obParams, ref OwnerData);
                // After the call, the caller's Params is set to "", so nothing the service wrote
                // back into obParams gets back to the COM caller.
                Params = "";
                return obj;

            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                InicializaServer();
                object obj;
                obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref obParams, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (TimeoutException to)
            {
                InicializaServer();
                object obj;
                obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref obParams, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Metodo que sirve para enviar una solicitud de datos a un proveedor en el servidor
        /// </summary>
        /// <param name="ProviderName">Valor del nombre del proveedor</param>
        /// <param name="Data">Valor de la consulta</param>
        /// <returns>Valor obtenido a partir del método</returns>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] obData;
            if (Data != DBNull.Value)
            {
                // Any non-DBNull value must already be an object[]. A scalar causes an
                // InvalidCastException, which is thrown before the try block, so it reaches the
                // caller unwrapped.
                obData = ((object[])Data);
            }
            else
            {
                obData = new object[1]; obData[0] = "";
            }


            try
            {
                return com.AS_DataRequest(ProviderName, obData);

            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, obData);
            }
            catch (TimeoutException to)
            {
                // A timeout does not retry here. It is reported with the idle-time message.
                throw new COMException(to.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Metodo que sirve para obtener los nombres de los diferentes proveedores
        /// </summary>
        /// <returns>Valor obtenido a partir del método</returns>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                // The single retry happens outside any handler, so a second failure reaches COM
                // unwrapped.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException to)
            {
                throw new COMException(to.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Metodo que sirve para obtener los parámetros de un proveedor
        /// </summary>
        /// <param name="ProviderName">Valor del nombre del proveedor</param>
        /// <param name="OwnerData">Valor del dueño de los datos</param>
        /// <returns>Valor obtenido a partir del método</returns>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException to)
            {
                throw new COMException(to.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Metodo que sirve para enviar una solicitud sobre una fila a un proveedor
        /// </summary>
        /// <param name="ProviderName">Valor del nombre del proveedor</param>
        /// <param name="Row">Valor de la fila</param>
        /// <param name="RequestType">Valor del tipo de solicitud</param>
        /// <param name="OwnerData">Valor del dueño de los datos</param>
        /// <returns>Valor obtenido a partir del método</returns>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException to)
            {
                throw new COMException(to.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Metodo que sirve para ejecutar un comando de un proveedor a partir de los parámetros
        /// </summary>
        /// <param name="ProviderName">Valor del nombre del proveedor</param>
        /// <param name="CommandText">Valor del texto del comando</param>
        /// <param name="Params">Valor de los parámetros</param>
        /// <param name="OwnerData">Valor del dueño de los datos</param>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                // No reconnect happens for Execute. A lost connection is only reported, using the
                // transport's own message.
                throw new COMException(cex.Message);
            }
            catch (TimeoutException to)
            {
                throw new COMException(to.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #endregion

        #region Clases Implementadas de la Interface
        /// <summary>
        /// Metodo que sirve para ejecutar el login del programa para el caso en particular
        /// </summary>
        /// <param name="p_data_in">Valores de entrada del login</param>
        /// <param name="p_data_out">Valores de salida del login</param>
        /// <param name="p_txtError">Valor del texto que contiene el error</param>
        /// <returns>Valor obtenido a partir del método</returns>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The login input is stored before the call so InicializaServer can replay it
                // after a reconnect, even if this login fails.
                g_data_in = p_data_in;
                object[] pDataIN = ((object[])p_data_in);
                object[] pDataOUT;

                // The login result code is passed back as is. InicializaServer treats 1 as
                // failure.
                int status = com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return status;
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                // Transport failures and timeouts do not throw here. They return status 1, as a
                // failed login does, with the exception text in p_txtError and p_data_out set to 0.
                p_data_out = 0;
                p_txtError = cex.Message; 
                return 1;
            }
            catch (TimeoutException to)
            {
                p_data_out = 0;
                p_txtError = to.Message; 
                return 1;
            }
            catch (Exception ex)
            {
                // Unlike the other operations, this wraps only the message, without the exception
                // type name.
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// Metodo que sirve para obtener datos de salida del sistema a partir de los datos ingresados
        /// </summary>
        /// <param name="pDataIN">Valor de los datos de entrada</param>
        /// <param name="pDataOUT">Valor de los datos de salida</param>
        /// <returns>Valor obtenido a partir del método</returns>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] obData;
            // DBNull becomes a one-element array holding "". Any other value must be an object[],
            // or the cast throws before the try block.
            if (pDataIN == DBNull.Value)
            {
                obData = new object[1]; obData[0] = "";
            }
            else
            {
                obData = ((object[])pDataIN);
            }

            try
            {
                object[] pDataInt;

                int status = com.Generic(obData, out pDataInt);
                pDataOUT = pDataInt;
                return status;
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                // Communication failures are not retried here. They are reported with the
                // idle-time message.
                throw new COMException(cex.GetType().FullName + Message);
            }
            catch (TimeoutException to)
            {
                throw new COMException(to.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                // Communication failures and timeouts for this call are never retried. They are
                // reported as the type name plus the idle-time message.
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException to)
            {
                throw new COMException(to.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException to)
            {
                throw new COMException(to.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The program data must be an object[]. Any other Variant fails the cast and is
                // reported through the general handler.
                object[] obPrograma = (object[])pArrPrograma;
                object[] pDataOUTInt;
                com.BuscarPathProgramaArreglo(obPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOUTInt);

                pDataOUT = pDataOUTInt;

            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException to)
            {
                throw new COMException(to.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // The input must be an object[]. Any other value is reported as an
                // InvalidCastException wrapped in COMException.
                object[] obData = (object[])pDataIN;

                return com.GenerarRMT(obData);
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException to)
            {
                throw new COMException(to.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] obData = (object[])pDataIN;

                com.AsignaEmpresa(obData);
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException to)
            {
                throw new COMException(to.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] obData;
            int status;

            try
            {
                obData = (object[])pDataIN;
                object[] pDataOUTInt;

                status = com.EjecutarSQL(obData, out pDataOUTInt, out pStError);
                pDataOUT = pDataOUTInt;
                return status;
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                // EjecutarSQL is the only operation in the region below that reconnects, both after
                // a communication failure and after a timeout, and it retries once only after a
                // communication failure. Local variables are used in the retry because the out
                // parameters have to be assigned again.
                InicializaServer();
                obData = (object[])pDataIN;
                string pStErrorInt;
                object[] pDataOUTInt;

                status = com.EjecutarSQL(obData, out pDataOUTInt, out pStErrorInt);
                pDataOUT = pDataOUTInt;
                pStError = pStErrorInt;
                return status;
            }
            catch (TimeoutException to)
            {
                // The statement is not run again: the server may have completed it.
                InicializaServer();
                throw new COMException(to.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            if (com != null)
            {
                // A faulted channel can only be aborted, because Close would throw on it. Channels
                // in any other state are closed.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }

        #endregion
    }
}
