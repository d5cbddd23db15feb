using System;
using System.Text;
using KSoNivdeBD;

namespace Example
{
    /// <summary>
    /// Ejemplo de uso de KSoNivde como lo haría un cliente COM
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Metodo que sirve para hacer login, asignar empresa, ejecutar SQL y usar un proveedor
        /// </summary>
        /// <param name="args">host:puerto, ruta del servicio, usuario y contraseña</param>
        public static void Main(string[] args)
        {
            using (KSoNivde cliente = new KSoNivde())
            {
                cliente.Set_Appserver(args[0], args[1]);
                object salida;
                string error;
                int estado = cliente.ProgramLogin(new object[] { args[2], args[3] }, out salida, out error);
                Mostrar("ProgramLogin", estado, salida, error);
                if (estado != 0)
                {
                    return;
                }
                Console.WriteLine("Fecha del servidor: " + cliente.BuscarFechaServidor());
                cliente.AsignaEmpresa(new object[] { "EMP01" });
                estado = cliente.EjecutarSQL(new object[] { "SELECT * FROM EMPLEADOS" }, out salida, out error);
                Mostrar("EjecutarSQL", estado, salida, error);
                int cantidad;
                object owner = null;
                object parametros = DBNull.Value;
                cliente.AS_ApplyUpdates("Empleados", Encoding.UTF8.GetBytes("1;Ana;Bogotá"), 0, out cantidad, ref owner);
                Console.WriteLine("AS_ApplyUpdates: errores: " + cantidad);
                object registros = cliente.AS_GetRecords("Empleados", 0, out cantidad, 0, "Ana", ref parametros, ref owner);
                Console.WriteLine("AS_GetRecords: registros: " + cantidad + ", datos: " + registros);
            }
        }

        /// <summary>
        /// Metodo que sirve para mostrar el estado, la salida y el texto de error de una llamada
        /// </summary>
        private static void Mostrar(string operacion, int estado, object salida, string error)
        {
            object[] datos = salida as object[];
            Console.WriteLine(operacion + ": estado: " + estado + ", salida: " + (datos == null ? Convert.ToString(salida) : string.Join(", ", datos)) + ", error: " + error);
        }
    }
}
