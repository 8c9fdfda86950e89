/*
 * xUnit tests that run KNmComob against the AppServer stub hosted in the same process on a free
 * loopback port. xUnit builds a new instance for each test, so the constructor opens a fresh host
 * and points the client at it, and Dispose closes both. ReabrirServidor aborts the host and
 * reopens it on the same port, which breaks the client's open session. The session tests use it to
 * check that a call reconnects and replays the last login, or that it fails with a
 * TimeoutException. Server faults and closed channels are expected to reach callers as
 * COMException.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;

namespace KNmComobBD.Tests
{
    public class KNmComobTests : IDisposable
    {
        /// <summary>
        /// The port is chosen once per test and reused by ReabrirServidor, so the address the
        /// client was given stays valid after a restart.
        /// </summary>
        private readonly string g_puerto;
        private ServiceHost g_host;
        private readonly KNmComob g_kactus = new KNmComob();

        public KNmComobTests()
        {
            // Port 0 makes the OS pick a free port. The listener is stopped before Abrir so that
            // the host can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            g_puerto = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            g_host = KNmComobWCF.AppServer.Abrir(g_puerto);
            g_kactus.Set_Appserver("localhost", g_puerto);
        }

        public void Dispose()
        {
            // The client is disposed before the host is aborted.
            g_kactus.Dispose();
            g_host.Abort();
        }

        private void ReabrirServidor()
        {
            // Abort drops connections at once, so the client's session channel is dead. The stub's
            // static g_paquetes survive the restart because the process is the same.
            g_host.Abort();
            g_host = KNmComobWCF.AppServer.Abrir(g_puerto);
        }

        [Fact]
        public void ProgramLogin_DevuelveUsuarioOErrorDelServidor()
        {
            Object pDataOUT; string pStError;
            // The stub echoes the user as a one-element array with result 0, and gives 1 with
            // "Usuario no informado" for an empty user.
            Assert.Equal(0, g_kactus.ProgramLogin(new Object[] { "ana", "clave" }, out pDataOUT, out pStError));
            Assert.Equal(new Object[] { "ana" }, (Object[])pDataOUT);
            Assert.Equal(1, g_kactus.ProgramLogin(new Object[] { "", "clave" }, out pDataOUT, out pStError));
            Assert.Equal("Usuario no informado", pStError);
        }

        [Fact]
        public void Generic_DevuelveDatosYEnviaDBNullComoVacio()
        {
            Object pDataOUT;
            Assert.Equal(0, g_kactus.Generic(new Object[] { "a", 1 }, out pDataOUT));
            Assert.Equal(new Object[] { "a", 1 }, (Object[])pDataOUT);
            // Because the stub's Generic echoes its input, pDataOUT shows what was sent: DBNull is
            // expected to travel as { "" }.
            g_kactus.Generic(DBNull.Value, out pDataOUT);
            Assert.Equal(new Object[] { "" }, (Object[])pDataOUT);
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveFechaDelServidor()
        {
            // The server runs on the same clock, so a one-minute window on either side absorbs the
            // call time.
            Assert.InRange(g_kactus.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidasYAsignaEmpresa_LleganAlServidor()
        {
            // Console output is captured because the stub logs each call as Name(args), with
            // arrays in brackets, hence "[EMP01]".
            var salida = new StringWriter();
            Console.SetOut(salida);
            g_kactus.ActualizarSalidas("PRG01");
            g_kactus.AsignaEmpresa(new Object[] { "EMP01" });
            Assert.Contains("ActualizarSalidas(PRG01)", salida.ToString());
            Assert.Contains("AsignaEmpresa([EMP01])", salida.ToString());
        }

        [Fact]
        public void BuscarPathProgramaArreglo_DevuelveDatos()
        {
            Object pDataOUT;
            g_kactus.BuscarPathProgramaArreglo(new Object[] { "PRG01" }, "", "A", "ana", out pDataOUT);
            Assert.Equal(new Object[] { "PRG01" }, (Object[])pDataOUT);
        }

        [Fact]
        public void GenerarRMT_DevuelveResultado()
        {
            // The stub returns the array length, 2 here.
            Assert.Equal(2, g_kactus.GenerarRMT(new Object[] { "a", "b" }));
        }

        [Fact]
        public void EjecutarSQL_DevuelveDatos()
        {
            Object pDataOUT; string pStError;
            Assert.Equal(0, g_kactus.EjecutarSQL(new Object[] { "select 1" }, out pDataOUT, out pStError));
            Assert.Equal(new Object[] { "select 1" }, (Object[])pDataOUT);
        }

        [Fact]
        public void ServiciosMidas_GuardanYDevuelvenElPaquete()
        {
            Midas.IAppServer midas = g_kactus;
            byte[] paquete = { 1, 2, 3 };
            int ErrorCount, RecsOut;
            object OwnerData = null, Params = DBNull.Value;
            // The stub returns null here, and the test expects the client to hand that back as
            // DBNull.Value.
            Assert.Equal(DBNull.Value, midas.AS_ApplyUpdates("Clientes", paquete, -1, out ErrorCount, ref OwnerData));
            // The stored bytes come back unchanged, and RecsOut is their length, 3.
            Assert.Equal(paquete, midas.AS_GetRecords("Clientes", -1, out RecsOut, 0, null, ref Params, ref OwnerData));
            Assert.Equal(3, RecsOut);
            Assert.Equal(paquete, midas.AS_GetParams("Clientes", ref OwnerData));
            Assert.Equal(paquete, midas.AS_RowRequest("Clientes", 1, 0, ref OwnerData));
            Assert.Equal(paquete, midas.AS_DataRequest("Clientes", new Object[] { 1 }));
            // This uses Contains because the static store may also hold providers saved by other
            // tests in the same process, joined by commas.
            Assert.Contains("Clientes", (string)midas.AS_GetProviderNames());
            midas.AS_Execute("Clientes", "delete", ref Params, ref OwnerData);
            // The stub writes CommandText into OwnerData.
            Assert.Equal("delete", OwnerData);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            g_kactus.Dispose();
            // After Dispose, any call is expected to fail as a COMException, not a WCF exception.
            Assert.Throws<COMException>(() => g_kactus.BuscarFechaServidor());
        }

        [Fact]
        public void FallaDelServidor_LlegaComoCOMException()
        {
            object OwnerData = null;
            // For an unknown provider the stub throws a FaultException naming it, and its text is
            // expected in the COMException message.
            var ex = Assert.Throws<COMException>(() => ((Midas.IAppServer)g_kactus).AS_GetParams("NoExiste", ref OwnerData));
            Assert.Contains("NoExiste", ex.Message);
        }

        [Fact]
        public void SesionPerdida_SeReconectaYRepiteLaLlamada()
        {
            Object pDataOUT; string pStError;
            int ErrorCount, RecsOut;
            object OwnerData = null, Params = DBNull.Value;
            // This login is what the client is expected to replay after the session is lost.
            g_kactus.ProgramLogin(new Object[] { "ana" }, out pDataOUT, out pStError);
            ((Midas.IAppServer)g_kactus).AS_ApplyUpdates("Pedidos", new byte[] { 4 }, -1, out ErrorCount, ref OwnerData);
            ReabrirServidor();
            // The old session is gone, so GetRecords must reconnect, log in again and retry. { 4 }
            // is still there because the store is static.
            Assert.Equal(new byte[] { 4 }, ((Midas.IAppServer)g_kactus).AS_GetRecords("Pedidos", -1, out RecsOut, 0, "", ref Params, ref OwnerData));
        }

        [Fact]
        public void SesionPerdida_ConLoginFallido_LanzaElErrorDelLogin()
        {
            Object pDataOUT; string pStError;
            int RecsOut;
            object OwnerData = null, Params = DBNull.Value;
            // The empty user makes this login fail with result 1.
            g_kactus.ProgramLogin(new Object[] { "" }, out pDataOUT, out pStError);
            ReabrirServidor();
            // The replayed login fails, and its error text is expected as the message instead of a
            // result from the retried call.
            var ex = Assert.Throws<COMException>(() => ((Midas.IAppServer)g_kactus).AS_GetRecords("Pedidos", -1, out RecsOut, 0, "", ref Params, ref OwnerData));
            Assert.Equal("Usuario no informado", ex.Message);
        }

        [Fact]
        public void TiempoAgotado_NoRepiteAS_ApplyUpdatesNiEjecutarSQL()
        {
            Object pDataOUT; string pStError;
            int ErrorCount;
            object OwnerData = null;
            g_kactus.ProgramLogin(new Object[] { "ana" }, out pDataOUT, out pStError);
            ReabrirServidor();
            // After the lost session, EjecutarSQL is expected to fail with a
            // System.TimeoutException message instead of being retried.
            var ex = Assert.Throws<COMException>(() => g_kactus.EjecutarSQL(new Object[] { "insert" }, out pDataOUT, out pStError));
            Assert.StartsWith("System.TimeoutException", ex.Message);
            // The client is reconnected and logged in again so that the AS_ApplyUpdates half
            // starts from the same state.
            g_kactus.Set_Appserver("localhost", g_puerto);
            g_kactus.ProgramLogin(new Object[] { "ana" }, out pDataOUT, out pStError);
            ReabrirServidor();
            ex = Assert.Throws<COMException>(() => ((Midas.IAppServer)g_kactus).AS_ApplyUpdates("Pedidos", new byte[] { 4 }, -1, out ErrorCount, ref OwnerData));
            Assert.StartsWith("System.TimeoutException", ex.Message);
        }

        [Fact]
        public void ProgramLogin_SesionCerrada_DevuelveCeroYElError()
        {
            Object pDataOUT; string pStError;
            g_kactus.ProgramLogin(new Object[] { "ana" }, out pDataOUT, out pStError);
            // The host is not reopened. ProgramLogin is still expected to return 0, with the
            // failure reported only in pStError.
            g_host.Abort();
            Assert.Equal(0, g_kactus.ProgramLogin(new Object[] { "ana" }, out pDataOUT, out pStError));
            Assert.NotEmpty(pStError);
        }
    }
}
