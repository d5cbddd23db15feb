/*
 * Tests drive the KSoNivde client against a ServidorApp host opened on a free loopback port.
 * Servidor is an xUnit class fixture, so every test shares one host and the provider table that
 * ServidorApp keeps in a static field. Conectar hands out a client that has already passed
 * ProgramLogin, because the server rejects every call except ProgramLogin and BuscarFechaServidor
 * until a login succeeds. Server faults and lost channels are expected to reach the caller as
 * COMException carrying the server's text. The last test closes and reopens the host to check
 * which calls the client repeats after reconnecting.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using AppServer;
using Xunit;

namespace KSoNivdeBD.Tests
{
    /// <summary>
    /// Servidor de reemplazo abierto en un puerto libre de loopback
    /// </summary>
    public class Servidor : IDisposable
    {
        public readonly string Direccion;
        /// <summary>
        /// Not readonly because the reconnect test closes this host and replaces it with a new one
        /// on the same address.
        /// </summary>
        public ServiceHost Host;

        public Servidor()
        {
            // Port 0 makes the operating system pick an unused port; the listener is stopped right
            // after reading it so that ServiceHost can bind that port.
            TcpListener escucha = new TcpListener(IPAddress.Loopback, 0);
            escucha.Start();
            Direccion = "127.0.0.1:" + ((IPEndPoint)escucha.LocalEndpoint).Port;
            escucha.Stop();
            Host = ServidorApp.Abrir(Direccion, "KSoNivdeWCF");
        }

        /// <summary>
        /// Metodo que sirve para crear un cliente conectado y con login
        /// </summary>
        public KSoNivde Conectar()
        {
            KSoNivde cliente = new KSoNivde();
            cliente.Set_Appserver(Direccion, "KSoNivdeWCF");
            object salida;
            string error;
            // The assert fails the calling test at this point if the login is refused.
            Assert.Equal(0, cliente.ProgramLogin(new object[] { "ana", "clave" }, out salida, out error));
            return cliente;
        }

        public void Dispose()
        {
            Host.Close();
        }
    }

    public class KSoNivdeTests : IClassFixture<Servidor>
    {
        private readonly Servidor servidor;
        /// <summary>
        /// xUnit builds a new instance of this class for each test, so these out and ref targets
        /// never carry values from one test to another.
        /// </summary>
        private object salida;
        private string error;
        private object owner;
        private int cantidad;

        public KSoNivdeTests(Servidor servidor)
        {
            this.servidor = servidor;
        }

        [Fact]
        public void LlamadaAntesDeSetAppserverLanzaCOMException()
        {
            // No Set_Appserver call means no channel exists, and the call must fail with
            // COMException.
            Assert.Throws<COMException>(() => new KSoNivde().BuscarFechaServidor());
        }

        [Fact]
        public void ProgramLoginDevuelveElUsuarioOElError()
        {
            using (KSoNivde cliente = new KSoNivde())
            {
                cliente.Set_Appserver(servidor.Direccion, "KSoNivdeWCF");
                // With only the user given, the server reads the password as "" and returns 1; the
                // same client then logs in, so a refused login leaves the client usable.
                Assert.Equal(1, cliente.ProgramLogin(new object[] { "ana" }, out salida, out error));
                Assert.Contains("contraseña", error);
                Assert.Equal(0, cliente.ProgramLogin(new object[] { "ana", "clave" }, out salida, out error));
                Assert.Equal("ana", ((object[])salida)[0]);
            }
        }

        [Fact]
        public void GenericDevuelveLosDatosDelServidor()
        {
            using (KSoNivde cliente = servidor.Conectar())
            {
                // Generic echoes its input and returns its length, here 2.
                Assert.Equal(2, cliente.Generic(new object[] { "a", 5 }, out salida));
                Assert.Equal(new object[] { "a", 5 }, (object[])salida);
            }
        }

        [Fact]
        public void BuscarFechaServidorDevuelveLaFechaDelServidor()
        {
            using (KSoNivde cliente = servidor.Conectar())
            {
                // The server runs on the same machine and clock, so one second either side is
                // enough.
                DateTime antes = DateTime.Now.AddSeconds(-1);
                Assert.InRange(cliente.BuscarFechaServidor(), antes, DateTime.Now.AddSeconds(1));
            }
        }

        [Fact]
        public void ActualizarSalidasLlegaAlServidor()
        {
            using (KSoNivde cliente = servidor.Conectar())
            {
                cliente.ActualizarSalidas("NOM001");
                // An empty code makes the server throw a FaultException, which must arrive with
                // its text inside the COMException.
                COMException ex = Assert.Throws<COMException>(() => cliente.ActualizarSalidas(""));
                Assert.Contains("código del programa", ex.Message);
            }
        }

        [Fact]
        public void BuscarPathProgramaArregloDevuelveLaRuta()
        {
            using (KSoNivde cliente = servidor.Conectar())
            {
                cliente.BuscarPathProgramaArreglo(new object[] { "NOM001" }, "P1", "A", "ana", out salida);
                Assert.Equal(new object[] { Path.Combine("Programas", "NOM001.exe"), "P1", "A", "ana" }, (object[])salida);
            }
        }

        [Fact]
        public void GenerarRMTDevuelveElResultadoDelServidor()
        {
            using (KSoNivde cliente = servidor.Conectar())
            {
                Assert.Equal(3, cliente.GenerarRMT(new object[] { "a", "b", "c" }));
            }
        }

        [Fact]
        public void AsignaEmpresaSeUsaEnEjecutarSQL()
        {
            using (KSoNivde cliente = servidor.Conectar())
            {
                cliente.AsignaEmpresa(new object[] { "EMP01" });
                Assert.Equal(0, cliente.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
                // The output pairs the company from AsignaEmpresa in this session with the SQL
                // text.
                Assert.Equal(new object[] { "EMP01", "SELECT 1" }, (object[])salida);
                Assert.Equal("", error);
            }
        }

        [Fact]
        public void ProveedorGuardaYDevuelveRegistros()
        {
            // The Guid suffix keeps this provider apart from those of other tests, since all
            // sessions share the provider table.
            string proveedor = "Clientes" + Guid.NewGuid().ToString("N");
            object parametros = new object[] { "x" };
            using (KSoNivde cliente = servidor.Conectar())
            {
                // The server returns null here, so the client must hand back DBNull.Value; the
                // UTF-8 bytes are decoded to text on the server.
                Assert.Equal(DBNull.Value, cliente.AS_ApplyUpdates(proveedor, Encoding.UTF8.GetBytes("1;Bogotá"), 0, out cantidad, ref owner));
                cliente.AS_ApplyUpdates(proveedor, "2;Cali", 0, out cantidad, ref owner);
                // Only the second record contains "Cali", and Count 0 means no limit, so one
                // record comes back with RecsOut 1.
                Assert.Equal("2;Cali", cliente.AS_GetRecords(proveedor, 0, out cantidad, 0, "Cali", ref parametros, ref owner));
                Assert.Equal(1, cantidad);
                Assert.Equal("a,1", cliente.AS_DataRequest(proveedor, new object[] { "a", 1 }));
                // The names are joined with ';' and include providers from other tests, so only
                // membership is checked.
                Assert.Contains(proveedor, ((string)cliente.AS_GetProviderNames()).Split(';'));
            }
        }

        [Fact]
        public void ProveedorCuentaBuscaYBorraRegistros()
        {
            string proveedor = "Cuentas" + Guid.NewGuid().ToString("N");
            object parametros = null;
            using (KSoNivde cliente = servidor.Conectar())
            {
                cliente.AS_ApplyUpdates(proveedor, "1;Bogotá", 0, out cantidad, ref owner);
                cliente.AS_ApplyUpdates(proveedor, "2;Cali", 0, out cantidad, ref owner);
                // RowRequest gives the index of the exact record, and "2;Cali" was added second.
                Assert.Equal(1, cliente.AS_RowRequest(proveedor, "2;Cali", 0, ref owner));
                // Execute deletes every record containing "Bogotá", so one record is left to
                // count.
                cliente.AS_Execute(proveedor, "Bogotá", ref parametros, ref owner);
                Assert.Equal(1, cliente.AS_GetParams(proveedor, ref owner));
            }
        }

        [Fact]
        public void DisposeCierraElCanal()
        {
            KSoNivde cliente = servidor.Conectar();
            cliente.Dispose();
            // After Dispose the channel is closed, and calls must fail with COMException.
            Assert.Throws<COMException>(() => cliente.BuscarFechaServidor());
        }

        [Fact]
        public void FallaDelServidorLlegaComoCOMExceptionConSuTexto()
        {
            using (KSoNivde cliente = new KSoNivde())
            {
                cliente.Set_Appserver(servidor.Direccion, "KSoNivdeWCF");
                // This client never logged in, so the server's session check faults with a message
                // that names ProgramLogin.
                COMException ex = Assert.Throws<COMException>(() => cliente.Generic(new object[] { "a" }, out salida));
                Assert.Contains("ProgramLogin", ex.Message);
            }
        }

        [Fact]
        public void DBNullYNullSeConviertenAntesDeEnviarse()
        {
            string proveedor = "Notas" + Guid.NewGuid().ToString("N");
            object parametros = DBNull.Value;
            using (KSoNivde cliente = servidor.Conectar())
            {
                // DBNull.Value reaches the server as a one-element array holding "", as the echo
                // and the count of 1 show.
                Assert.Equal(1, cliente.Generic(DBNull.Value, out salida));
                Assert.Equal(new object[] { "" }, (object[])salida);
                Assert.Equal("", cliente.AS_DataRequest(proveedor, DBNull.Value));
                cliente.AS_ApplyUpdates(proveedor, "1;Bogotá", 0, out cantidad, ref owner);
                cliente.AS_ApplyUpdates(proveedor, "2;Cali", 0, out cantidad, ref owner);
                // A null filter matches both records, which come back in insertion order joined by
                // a newline.
                Assert.Equal("1;Bogotá\n2;Cali", cliente.AS_GetRecords(proveedor, 0, out cantidad, 0, null, ref parametros, ref owner));
                // The DBNull parameters come back through the ref argument as an empty string.
                Assert.Equal("", parametros);
            }
        }

        [Fact]
        public void ConexionPerdidaReconectaSinRepetirEscriturasYRepiteASGetRecords()
        {
            string proveedor = "Pagos" + Guid.NewGuid().ToString("N");
            object parametros = null;
            // A separate host is used so that restarting it does not disturb the shared fixture.
            using (Servidor propio = new Servidor())
            {
                KSoNivde generico = propio.Conectar();
                KSoNivde sql = propio.Conectar();
                KSoNivde actualizar = propio.Conectar();
                KSoNivde registros = propio.Conectar();
                // Written before the restart; the provider table is static, so it outlives the
                // host.
                registros.AS_ApplyUpdates(proveedor, "1;Bogotá", 0, out cantidad, ref owner);
                propio.Host.Close();
                // The sessions of the four clients existed only in the closed host.
                propio.Host = ServidorApp.Abrir(propio.Direccion, "KSoNivdeWCF");

                // Generic is not repeated after the lost connection; the caller gets the timeout
                // text instead.
                COMException ex = Assert.Throws<COMException>(() => generico.Generic(new object[] { "a" }, out salida));
                Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
                ex = Assert.Throws<COMException>(() => sql.EjecutarSQL(new object[] { "INSERT 1" }, out salida, out error));
                Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
                // This succeeds only if the client opened a new session and logged in again, since
                // a new session rejects EjecutarSQL until ProgramLogin runs; the failed INSERT is
                // not repeated.
                Assert.Equal(0, sql.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
                Assert.Equal("SELECT 1", ((object[])salida)[1]);
                // Writes through AS_ApplyUpdates are not repeated either.
                ex = Assert.Throws<COMException>(() => actualizar.AS_ApplyUpdates(proveedor, "2;Cali", 0, out cantidad, ref owner));
                Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
                // AS_GetRecords is repeated on the new session and returns the record written
                // before the restart.
                Assert.Equal("1;Bogotá", registros.AS_GetRecords(proveedor, 0, out cantidad, 0, "", ref parametros, ref owner));
                generico.Dispose();
                sql.Dispose();
                actualizar.Dispose();
                registros.Dispose();
            }
        }
    }
}
