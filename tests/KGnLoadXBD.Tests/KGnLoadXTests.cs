/*
 * Runs KGnLoadX against a BackEnd service hosted in this process on a free local port, with a
 * fresh host for each test, and checks the round trip of each call. It also checks how back-end
 * faults and a dropped connection reach the caller as COMException. Most tests start through
 * Login, since the back end faults any call made by a session that has not logged in. The back end
 * keeps packets, parameters and program exits in static collections, so they outlast a host
 * restart within the process; the reconnect test depends on this.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KGnLoadXBD;
using Xunit;

namespace KGnLoadXBD.Tests
{
    public class KGnLoadXTests : IDisposable
    {
        readonly int port;
        ServiceHost host;

        public KGnLoadXTests()
        {
            // Binding to port 0 lets the OS pick a free port. The listener is stopped at once so
            // that the service host can take the port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = BackEnd.Program.Start(port);
        }

        public void Dispose()
        {
            // xUnit calls Dispose after each test. Abort tears the host down without waiting for
            // open sessions.
            host.Abort();
        }

        /// <summary>
        /// The client is returned even when login fails, so a test can go on using a refused
        /// client.
        /// </summary>
        KGnLoadX Connect(string user, string password, out int login, out object dataOut, out string error)
        {
            KGnLoadX server = new KGnLoadX();
            server.Set_Appserver("localhost", port.ToString());
            login = server.ProgramLogin(new object[] { user, password }, out dataOut, out error);
            return server;
        }

        KGnLoadX Login()
        {
            int login;
            object dataOut;
            string error;
            KGnLoadX server = Connect("ana", "clave", out login, out dataOut, out error);
            Assert.Equal(0, login);
            return server;
        }

        [Fact]
        public void ProgramLogin_ReturnsUserOrError()
        {
            int login;
            object dataOut;
            string error;
            Connect("ana", "clave", out login, out dataOut, out error);
            Assert.Equal(0, login);
            // The back end echoes the login name as the only item of dataOut.
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);

            Connect("ana", "", out login, out dataOut, out error);
            Assert.Equal(1, login);
            Assert.Equal("Usuario o clave vacíos", error);
        }

        [Fact]
        public void ApplyUpdates_ThenGetRecordsRowRequestAndProviderNames()
        {
            KGnLoadX server = Login();
            int errorCount, recsOut;
            object ownerData = null, parameters = DBNull.Value;
            // The back end returns null here, and the client is expected to hand back DBNull.Value
            // instead.
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("Saved", new byte[] { 1, 2 }, 0, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
            server.AS_ApplyUpdates("Saved", new byte[] { 3 }, 0, out errorCount, ref ownerData);

            // Count -1 takes every packet, so {1,2} and {3} come back joined as {1,2,3}, with
            // recsOut 2.
            Assert.Equal(new byte[] { 1, 2, 3 }, server.AS_GetRecords("Saved", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            Assert.Equal(2, recsOut);
            // The parameters went in as DBNull.Value and are expected back as an empty string.
            Assert.Equal("", parameters);
            // Row 1 indexes the packet list from zero, so it picks the second packet, {3}.
            Assert.Equal(new byte[] { 3 }, server.AS_RowRequest("Saved", 1, 0, ref ownerData));
            // The provider list is static and may hold names from other tests, so only membership
            // is checked.
            Assert.Contains("Saved", ((string)server.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void Execute_ThenGetParams()
        {
            KGnLoadX server = Login();
            object ownerData = null, parameters = "fecha=2026";
            // The back end stores the parameters object under the provider name, and AS_GetParams
            // returns it unchanged.
            server.AS_Execute("Params", "UPDATE", ref parameters, ref ownerData);
            Assert.Equal("fecha=2026", server.AS_GetParams("Params", ref ownerData));
        }

        [Fact]
        public void DataRequest_WithItemsOrDBNull()
        {
            KGnLoadX server = Login();
            Assert.Equal("a,1", server.AS_DataRequest("Datos", new object[] { "a", 1 }));
            // The back end joins the items with commas, so an empty result fits either no items or
            // a single empty item.
            Assert.Equal("", server.AS_DataRequest("Datos", DBNull.Value));
        }

        [Fact]
        public void Generic_WithItemsOrDBNull_AndGenerarRMT()
        {
            KGnLoadX server = Login();
            object dataOut;
            Assert.Equal(2, server.Generic(new object[] { "a", "b" }, out dataOut));
            Assert.Equal(new object[] { "a", "b" }, (object[])dataOut);
            // A count of 1 and a dataOut holding one empty string show that DBNull.Value reaches
            // the back end as a one-item array.
            Assert.Equal(1, server.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, (object[])dataOut);
            Assert.Equal(3, server.GenerarRMT(new object[] { "x", "y", "z" }));
        }

        [Fact]
        public void AsignaEmpresa_ThenPathsCarryCompany()
        {
            KGnLoadX server = Login();
            object dataOut;
            // The company is a per-session field, so it must be set on the same client before
            // paths are asked for.
            server.AsignaEmpresa(new object[] { "ACME" });
            server.BuscarPathProgramaArreglo(new object[] { "nomina", "ventas" }, "", "U", "ana", out dataOut);
            Assert.Equal(new object[] { "ACME/nomina", "ACME/ventas" }, (object[])dataOut);
        }

        [Fact]
        public void ActualizarSalidas_IsRecorded()
        {
            Login().ActualizarSalidas("PRG42");
            // The host runs in this process, so the back end's static Salidas list is read
            // directly.
            Assert.Contains("PRG42", BackEnd.BackEndService.Salidas);
        }

        [Fact]
        public void EjecutarSQL_RunsOrReportsEmptyStatement()
        {
            KGnLoadX server = Login();
            object dataOut;
            string error;
            Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(1, server.EjecutarSQL(new object[] { "" }, out dataOut, out error));
            Assert.Equal("Sentencia SQL vacía", error);
        }

        [Fact]
        public void BuscarFechaServidor_ReturnsServerDate()
        {
            // Client and back end share this machine's clock, so a one-minute window on each side
            // is enough.
            Assert.InRange(Login().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void Fault_ReachesCallerAsCOMException()
        {
            KGnLoadX server = Login();
            int recsOut;
            object ownerData = null, parameters = DBNull.Value;
            // The back end's FaultException is expected to reach the caller as a COMException with
            // the same message.
            COMException e = Assert.Throws<COMException>(() => server.AS_GetRecords("Nadie", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            Assert.Equal("Proveedor desconocido: Nadie", e.Message);
        }

        [Fact]
        public void DroppedConnection_LogsInAgainBeforeRetrying()
        {
            // Four separate clients, each with its own session, so that each meets the dropped
            // connection on a different path.
            KGnLoadX server = Login(), updater = Login(), executor = Login(), again = Login();
            int login, errorCount, recsOut;
            object dataOut, ownerData = null, parameters = DBNull.Value;
            string error;
            server.AS_ApplyUpdates("Reconnect", new byte[] { 7 }, 0, out errorCount, ref ownerData);
            KGnLoadX refused = Connect("ana", "", out login, out dataOut, out error);
            // Restarting the host on the same port drops every open session. Sessions on the new
            // host start with no user.
            host.Abort();
            host = BackEnd.Program.Start(port);

            // A new session faults until it logs in, so getting {7} back shows that the client
            // logged in again and retried. The packet survived because the packet store is static.
            Assert.Equal(new byte[] { 7 }, server.AS_GetRecords("Reconnect", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            COMException e = Assert.Throws<COMException>(() => refused.AS_GetRecords("Reconnect", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            // The retry login reuses the empty password, so the back end's login error is what
            // reaches the caller.
            Assert.Equal("Usuario o clave vacíos", e.Message);
            // Under Mono the dropped connection times out: an update or a statement that timed out is not sent again.
            Assert.Throws<COMException>(() => updater.AS_ApplyUpdates("Reconnect", new byte[] { 8 }, 0, out errorCount, ref ownerData));
            Assert.Throws<COMException>(() => executor.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            // The back end accepts this user and password, yet login on the dropped connection is
            // expected to return 1.
            Assert.Equal(1, again.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            KGnLoadX server = Login();
            server.Dispose();
            // Calls on a disposed client are expected to throw COMException.
            Assert.Throws<COMException>(() => server.BuscarFechaServidor());
        }
    }
}
