using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Clase que sirve para crear el canal cliente de un contrato WCF hacia el servidor de aplicaciones
    /// </summary>
    /// <typeparam name="T">Contrato del servicio</typeparam>
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// Canal cliente con sesión hacia net.tcp://valueA/valueB
        /// </summary>
        public T Channel { get; private set; }

        /// <summary>
        /// Metodo que sirve para crear el canal hacia el servidor
        /// </summary>
        /// <param name="valueA">Servidor y puerto (host:puerto)</param>
        /// <param name="valueB">Ruta del servicio en el servidor</param>
        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            Channel = factory.CreateChannel();
        }
    }
}
