using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmVacxdBD;
using Xunit;

namespace KNmVacxdBD.Tests
{
    // All tests share one port, so they stay in this one class and xunit runs them one at a time.
    // Each test opens the in-process stand-in server and calls it before the server is closed:
    // Mono's ServiceHost.Close, right after Open, can wait a minute for its listener.
    public class KNmVacxdTests : IDisposable
    {
        /// <summary>
        /// Picked once for the whole class, so every test instance and every restart binds the same
        /// port the clients were pointed at.
        /// </summary>
        private static readonly int Port = FreePort();
        /// <summary>
        /// xunit builds a new instance for each test, so each test starts its own host and Dispose
        /// closes it.
        /// </summary>
        private ServiceHost host = AppServer.AppServer.Open(Port);

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            host.Close();
        }

        /// <summary>
        /// The login result is not checked, so Connect("") gives a client whose login failed, which
        /// the replay test relies on.
        /// </summary>
        private static KNmVacxd Connect(string user)
        {
            KNmVacxd server = new KNmVacxd();
            server.Set_Appserver("localhost", Port.ToString());
            object data;
            string error;
            server.ProgramLogin(new object[] { user, "clave" }, out data, out error);
            return server;
        }

        private void RestartServer()
        {
            host.Close();
            host = AppServer.AppServer.Open(Port);
        }

        [Fact]
        public void ProgramLogin_GivesUserBack_OrErrorForEmptyUser()
        {
            KNmVacxd server = new KNmVacxd();
            server.Set_Appserver("localhost", Port.ToString());
            object data;
            string error;
            Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "clave" }, out data, out error));
            Assert.Equal(new object[] { "ana" }, data);
            Assert.Equal(1, server.ProgramLogin(new object[] { "", "clave" }, out data, out error));
            Assert.Equal("Usuario no valido", error);
        }

        [Fact]
        public void EjecutarSQL_AnswersWithSessionUserAndCompany_OrErrorForEmptySql()
        {
            KNmVacxd server = Connect("ana");
            server.AsignaEmpresa(new object[] { "EMP01" });
            object data;
            string error;
            Assert.Equal(0, server.EjecutarSQL(new object[] { "select 1" }, out data, out error));
            Assert.Equal(new object[] { "select 1", "ana", "EMP01" }, data);
            Assert.Equal(1, server.EjecutarSQL(new object[] { "" }, out data, out error));
            Assert.Equal("Sentencia SQL vacia", error);
        }

        [Fact]
        public void Generic_SendsArray_AndDBNullAsEmptyText()
        {
            KNmVacxd server = Connect("ana");
            object data;
            Assert.Equal(2, server.Generic(new object[] { "a", 7 }, out data));
            Assert.Equal(new object[] { "a", 7 }, data);
            // DBNull reaches the server as a one-item array holding empty text, so the count is 1.
            Assert.Equal(1, server.Generic(DBNull.Value, out data));
            Assert.Equal(new object[] { "" }, data);
        }

        [Fact]
        public void BuscarFechaServidor_GivesServerClock()
        {
            Assert.InRange(Connect("ana").BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void BuscarPathProgramaArreglo_GivesOnePathPerProgram()
        {
            object data;
            Connect("ana").BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "/p", "A", "ana", out data);
            Assert.Equal(new object[] { "/A/ana/NM001.exe /p", "/A/ana/NM002.exe /p" }, data);
        }

        [Fact]
        public void GenerarRMT_GivesItemCount()
        {
            Assert.Equal(3, Connect("ana").GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void ActualizarSalidas_ReachesServer()
        {
            KNmVacxd server = Connect("ana");
            TextWriter console = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                server.ActualizarSalidas("NM001");
            }
            finally
            {
                // Restored in finally so a failing call does not leave later output going to the
                // writer.
                Console.SetOut(console);
            }
            Assert.Contains("ActualizarSalidas(NM001)", printed.ToString());
        }

        [Fact]
        public void AS_ApplyUpdates_RowsComeBackThroughGetRecordsAndProviderNames()
        {
            KNmVacxd server = Connect("ana");
            int errors;
            object owner = "";
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("Empleados", "fila 1", 0, out errors, ref owner));
            server.AS_ApplyUpdates("Empleados", "fila 2", 0, out errors, ref owner);
            object parameters = "EMP01";
            int recs;
            Assert.Equal("fila 1\nfila 2", server.AS_GetRecords("Empleados", -1, out recs, 0, null, ref parameters, ref owner));
            Assert.Equal(2, recs);
            // The ref argument comes back as empty text, not as it was sent.
            Assert.Equal("", parameters);
            // Providers are shared by every session and test, so other tests' names may be present
            // too.
            Assert.Contains("Empleados", ((string)server.AS_GetProviderNames()).Split(';'));
        }

        [Fact]
        public void AS_Execute_ParamsComeBackThroughGetParams()
        {
            KNmVacxd server = Connect("ana");
            object parameters = "EMP01";
            object owner = "";
            server.AS_Execute("Cargos", "update cargos", ref parameters, ref owner);
            Assert.Equal("EMP01", server.AS_GetParams("Cargos", ref owner));
        }

        [Fact]
        public void AS_RowRequest_GivesRowBack()
        {
            object owner = "";
            Assert.Equal("fila", Connect("ana").AS_RowRequest("Empleados", "fila", 1, ref owner));
        }

        [Fact]
        public void AS_DataRequest_SendsItems_AndDBNullAsEmptyText()
        {
            KNmVacxd server = Connect("ana");
            Assert.Equal("a;b", server.AS_DataRequest("Empleados", new object[] { "a", "b" }));
            Assert.Equal("", server.AS_DataRequest("Empleados", DBNull.Value));
        }

        [Fact]
        public void Fault_ReachesCallerAsCOMExceptionWithItsReason()
        {
            int recs;
            object parameters = DBNull.Value;
            object owner = "";
            COMException e = Assert.Throws<COMException>(() => Connect("ana").AS_GetRecords("SinFilas", -1, out recs, 0, "", ref parameters, ref owner));
            Assert.Contains("SinFilas", e.Message);
        }

        [Fact]
        public void LostConnection_ReconnectsReplaysLogin_RetriesReadsButNotUpdatesOrSql()
        {
            KNmVacxd server = Connect("ana");
            int errors;
            object owner = "";
            server.AS_ApplyUpdates("Sedes", "Bogota", 0, out errors, ref owner);
            RestartServer();
            object parameters = DBNull.Value;
            int recs;
            // The first read on the lost channel reconnects, replays the login and is sent again.
            Assert.Equal("Bogota", server.AS_GetRecords("Sedes", -1, out recs, 0, "", ref parameters, ref owner));
            // Under Mono the first call on a lost channel times out, as a call whose answer comes
            // too late does; the server may have run that one, so it is not sent again.
            RestartServer();
            // An update may already have run on the server, so it is not sent again and the
            // failure reaches the caller.
            Assert.Throws<COMException>(() => server.AS_ApplyUpdates("Sedes", "Cali", 0, out errors, ref owner));
            RestartServer();
            object data;
            string error;
            // SQL is not repeated either; the call after it runs on the reconnected session.
            Assert.Throws<COMException>(() => server.EjecutarSQL(new object[] { "select 1" }, out data, out error));
            Assert.Equal(0, server.EjecutarSQL(new object[] { "select 1" }, out data, out error));
            // The user comes from the replayed login; the company is null because none was
            // assigned in this session.
            Assert.Equal(new object[] { "select 1", "ana", null }, data);
        }

        [Fact]
        public void LostConnection_ReplayedLoginFailure_EndsInCOMException()
        {
            KNmVacxd server = Connect("");
            RestartServer();
            object data;
            string error;
            // The failed replay's error text becomes the exception message instead of an error
            // code.
            COMException e = Assert.Throws<COMException>(() => server.EjecutarSQL(new object[] { "select 1" }, out data, out error));
            Assert.Equal("Usuario no valido", e.Message);
        }

        [Fact]
        public void ServerGone_LoginReturnsOne_OtherCallsFail_DisposeDoesNotThrow()
        {
            KNmVacxd login = Connect("ana");
            KNmVacxd generic = Connect("ana");
            // Closed without reopening, so no reconnect can succeed.
            host.Close();
            object data;
            string error;
            // Login reports a lost server as return code 1 with error text, while the other calls
            // throw.
            Assert.Equal(1, login.ProgramLogin(new object[] { "ana", "clave" }, out data, out error));
            Assert.False(string.IsNullOrEmpty(error));
            COMException e = Assert.Throws<COMException>(() => generic.Generic(new object[] { "a" }, out data));
            Assert.Contains("El tiempo de inactividad ha sido superado", e.Message);
            login.Dispose();
            generic.Dispose();
        }
    }
}
