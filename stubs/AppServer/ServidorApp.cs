// Stand-in for the application server that KSoNivde calls, which can't be had here: it hosts the
// contract ServiceReference.IKSoNivdeWCF over net.tcp and computes each reply from its request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using KSoNivdeBD.ServiceReference;

namespace AppServer
{
    /// <summary>
    /// Servidor de aplicaciones de reemplazo: una instancia por sesión, proveedores comunes a todas
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorApp : IKSoNivdeWCF
    {
        /// <summary>
        /// Proveedores con sus registros de texto, compartidos por todas las sesiones
        /// </summary>
        private static readonly Dictionary<string, List<string>> proveedores = new Dictionary<string, List<string>>();
        private string usuario;
        private string empresa;
        private readonly List<string> salidas = new List<string>();

        /// <summary>
        /// Metodo que sirve para iniciar el servidor con los argumentos host:puerto y ruta del servicio
        /// </summary>
        /// <param name="args">Los mismos dos valores que recibe Set_Appserver</param>
        public static void Main(string[] args)
        {
            Console.WriteLine("Servidor de aplicaciones en " + Abrir(args[0], args[1]).Description.Endpoints[0].Address.Uri);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Metodo que sirve para abrir el host del servicio en net.tcp://valueA/valueB
        /// </summary>
        /// <param name="valueA">Servidor y puerto (host:puerto)</param>
        /// <param name="valueB">Ruta del servicio</param>
        /// <returns>Host abierto</returns>
        public static ServiceHost Abrir(string valueA, string valueB)
        {
            ServiceHost host = new ServiceHost(typeof(ServidorApp));
            host.AddServiceEndpoint(typeof(IKSoNivdeWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://" + valueA + "/" + valueB);
            host.Open();
            return host;
        }

        /// <summary>
        /// Metodo que sirve para escribir una línea por cada llamada recibida
        /// </summary>
        private static void Registrar(string operacion, object entrada)
        {
            Console.WriteLine(operacion + " " + entrada);
        }

        /// <summary>
        /// Metodo que sirve para obtener el texto de un elemento del arreglo, o "" si no existe
        /// </summary>
        private static string Texto(object[] datos, int indice)
        {
            return datos != null && datos.Length > indice ? Convert.ToString(datos[indice]) : "";
        }

        /// <summary>
        /// Metodo que sirve para exigir una sesión con login
        /// </summary>
        private void ValidarSesion()
        {
            if (usuario == null)
            {
                throw new FaultException("La sesión no ha iniciado: ejecute ProgramLogin primero");
            }
        }

        /// <summary>
        /// Metodo que sirve para obtener los registros de un proveedor que los tiene
        /// </summary>
        private static List<string> Registros(string ProviderName)
        {
            List<string> registros;
            if (ProviderName == null || !proveedores.TryGetValue(ProviderName, out registros) || registros.Count == 0)
            {
                throw new FaultException("El proveedor " + ProviderName + " no tiene registros");
            }
            return registros;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string usuarioEntrada = Texto(pDataIN, 0);
            Registrar("ProgramLogin", usuarioEntrada);
            pDataOUT = null;
            if (usuarioEntrada == "" || Texto(pDataIN, 1) == "")
            {
                pStError = "Debe indicar el usuario y la contraseña";
                return 1;
            }
            usuario = usuarioEntrada;
            pDataOUT = new object[] { usuario, OperationContext.Current.SessionId };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Registrar("Generic", Texto(pDataIN, 0));
            ValidarSesion();
            pDataOUT = pDataIN;
            return pDataIN == null ? 0 : pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Registrar("BuscarFechaServidor", "");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registrar("ActualizarSalidas", pStCodProg);
            ValidarSesion();
            if (string.IsNullOrEmpty(pStCodProg))
            {
                throw new FaultException("El código del programa está vacío");
            }
            salidas.Add(pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            string programa = Texto(pArrPrograma, 0);
            Registrar("BuscarPathProgramaArreglo", programa);
            ValidarSesion();
            pDataOUT = new object[] { Path.Combine("Programas", programa + ".exe"), pStParams, pStTipUsua, pStCodUsua };
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registrar("GenerarRMT", Texto(pDataIN, 0));
            ValidarSesion();
            return pDataIN == null ? 0 : pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            string empresaEntrada = Texto(pDataIN, 0);
            Registrar("AsignaEmpresa", empresaEntrada);
            ValidarSesion();
            if (empresaEntrada == "")
            {
                throw new FaultException("La empresa está vacía");
            }
            empresa = empresaEntrada;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string sql = Texto(pDataIN, 0);
            Registrar("EjecutarSQL", sql);
            ValidarSesion();
            pDataOUT = null;
            if (sql == "")
            {
                pStError = "La sentencia SQL está vacía";
                return 1;
            }
            pDataOUT = new object[] { empresa, sql };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Registrar("AS_ApplyUpdates", ProviderName);
            ValidarSesion();
            string registro = Delta is byte[] ? Encoding.UTF8.GetString((byte[])Delta) : Convert.ToString(Delta);
            lock (proveedores)
            {
                if (!proveedores.ContainsKey(ProviderName))
                {
                    proveedores[ProviderName] = new List<string>();
                }
                proveedores[ProviderName].Add(registro);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Registrar("AS_GetRecords", ProviderName + " " + CommandText);
            ValidarSesion();
            lock (proveedores)
            {
                List<string> registros = Registros(ProviderName).Where(r => r.Contains(CommandText ?? "")).ToList();
                if (Count > 0)
                {
                    registros = registros.Take(Count).ToList();
                }
                RecsOut = registros.Count;
                return string.Join("\n", registros);
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Registrar("AS_DataRequest", ProviderName);
            ValidarSesion();
            return string.Join(",", Data ?? new object[0]);
        }

        public object AS_GetProviderNames()
        {
            Registrar("AS_GetProviderNames", "");
            ValidarSesion();
            lock (proveedores)
            {
                return string.Join(";", proveedores.Keys.OrderBy(n => n, StringComparer.Ordinal));
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Registrar("AS_GetParams", ProviderName);
            ValidarSesion();
            lock (proveedores)
            {
                return Registros(ProviderName).Count;
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Registrar("AS_RowRequest", ProviderName + " " + Row);
            ValidarSesion();
            lock (proveedores)
            {
                return Registros(ProviderName).IndexOf(Convert.ToString(Row));
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Registrar("AS_Execute", ProviderName + " " + CommandText);
            ValidarSesion();
            if (string.IsNullOrEmpty(CommandText))
            {
                throw new FaultException("El texto del comando está vacío");
            }
            lock (proveedores)
            {
                Registros(ProviderName).RemoveAll(r => r.Contains(CommandText));
            }
        }
    }
}
