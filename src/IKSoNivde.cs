using System;
using System.Runtime.InteropServices;

namespace KSoNivdeBD
{
  /// <summary>
    /// Interfaz COM del cliente del servicio
    /// </summary>
  [Guid("C03559F2-2636-4E74-A1CA-A0F1FDADE024")]
  [ComVisible(true)]
  public interface IKSoNivde
    {
        /// <summary>
        /// Método que sirve para setear los valores del Server
        /// </summary>
        /// <param name="valueA">Primer valor de conexión al servidor</param>
        /// <param name="valueB">Segundo valor de conexión al servidor</param>
      void Set_Appserver(string valueA, string valueB);

        /// <summary>
        /// Método que sirve para realizar el login de un programa que maneja el app server
        /// </summary>
        /// <param name="p_data_in">Valor que llega desde el cliente de los programas</param>
        /// <param name="p_data_out">Valor que regresa la ejecución del servidor app de servidor</param>
        /// <param name="p_txtError">Valor del error que pude presentarse en el App server</param>
        /// <returns></returns>
      int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        /// <summary>
        /// Metodo que sirve para obtener datos de salida a partir de ciertas datos de entrada
        /// </summary>
        /// <param name="pDataIN">Valor que llega desde el cliente de los programas</param>
        /// <param name="pDataOUT">Valor que regresa la ejecución del servidor app de servidor</param>

      int Generic(object pDataIN, out object pDataOUT);

        /// <summary>
        /// Método que que sirve para obtener la referencia a la fecha del servidor
        /// </summary>
        /// <returns>Fecha del servidor</returns>
        DateTime BuscarFechaServidor();

        /// <summary>
        /// Método que sirve para actualizar salidas de un programa
        /// </summary>
        /// <param name="pStCodProg">Código del programa a actualizar</param>
        void ActualizarSalidas(string pStCodProg);

        /// <summary>
        /// Método que sirve para buscar la ruta de un programa
        /// </summary>
        /// <param name="pArrPrograma">Datos del programa</param>
        /// <param name="pStParams">Código de los parámetros referente a los valores específicos</param>
        /// <param name="pStTipUsua">Tipo de usuario</param>
        /// <param name="pStCodUsua">Código Usuario</param>
        /// <param name="pDataOUT">Retorno de datos</param>
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        /// <summary>
        /// Metodo que se encarga de generar un RMT
        /// </summary>
        /// <param name="pDataIN">Datos de entrada arreglo con la informacion necesaria para ejecutar_RMT</param>
        /// <returns>Devuelve varable entera</returns>
        int GenerarRMT(object pDataIN);

        /// <summary>
        /// Metodo que se encarga de asignar la empresa
        /// </summary>
        /// <param name="pDataIN">Datos de entrada</param>
        void AsignaEmpresa(object pDataIN);

        /// <summary>
        /// Metodo que se encarga de ejecutar sentencias SQL en el servidor
        /// </summary>
        /// <param name="pDataIN">Lista de Entrada de datos</param>
        /// <param name="pDataOUT">Lista de Salida de datos</param>
        /// <param name="pStError">Texto de salida de error, donde devuelve el proceso de error</param>
        /// <returns></returns>
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
  }
}
