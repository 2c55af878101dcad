using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmNciceBD;
using Xunit;

namespace KNmNciceBD.Tests
{
    public class KNmNciceTests : IDisposable
    {
        private readonly int puerto;
        private ServiceHost host;
        private readonly KNmNcice knmncice = new KNmNcice();
        private readonly Midas.IAppServer appServer;
        private readonly int retornoLogin;
        private readonly object datosLogin;
        private object owner = "";

        public KNmNciceTests()
        {
            // Port 0 lets the system pick a free port. The listener is then stopped so the host
            // can bind that port.
            var libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = KNmNciceServer.Program.Abre(puerto);
            knmncice.Set_Appserver("localhost:" + puerto, "KNmNcice");
            string error;
            // Only ConectaEIniciaSesion checks this result, but the other tests need it to be 0.
            // The server faults every call that goes through Recibe while its session has no user.
            retornoLogin = knmncice.ProgramLogin(new object[] { "ana", "secreta" }, out datosLogin, out error);
            appServer = knmncice;
        }

        public void Dispose()
        {
            host.Abort();
        }

        [Fact]
        public void ConectaEIniciaSesion()
        {
            Assert.Equal(0, retornoLogin);
            Assert.Equal("ana", ((object[])datosLogin)[0]);
            Assert.IsType<DateTime>(((object[])datosLogin)[1]);

            object datos;
            string error;
            // The server returns 1 before it assigns usuario, so the failed login leaves "ana" as
            // the session's user.
            Assert.Equal(1, knmncice.ProgramLogin(new object[] { "", "secreta" }, out datos, out error));
            Assert.Equal("Usuario o clave no válidos", error);
        }

        [Fact]
        public void BuscaFechaServidor()
        {
            // Both times come from this machine's clock, read moments apart, so a one-minute
            // margin is enough.
            Assert.True(Math.Abs((knmncice.BuscarFechaServidor() - DateTime.Now).TotalMinutes) < 1);
        }

        [Fact]
        public void AsignaEmpresaYBuscaPathProgramas()
        {
            knmncice.AsignaEmpresa(new object[] { "Kactus" });
            object salida;
            knmncice.BuscarPathProgramaArreglo(new object[] { "NmNcice", "NmEmple" }, "", "U", "ana", out salida);
            // The server builds each path with Path.Combine(empresa, name + ".exe"), using the
            // company set just before in the same session. The expected values are built the same
            // way, so they use the platform's separator.
            Assert.Equal(new object[] { Path.Combine("Kactus", "NmNcice.exe"), Path.Combine("Kactus", "NmEmple.exe") }, (object[])salida);
        }

        [Fact]
        public void Generic()
        {
            object salida;
            Assert.Equal(2, knmncice.Generic(new object[] { "a", 1 }, out salida));
            Assert.Equal(new object[] { "a", 1 }, (object[])salida);
            // DBNull is expected to reach the server as { "" }. The server returns its length, 1,
            // and echoes it back.
            Assert.Equal(1, knmncice.Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "" }, (object[])salida);
        }

        [Fact]
        public void ActualizaSalidasYGeneraRMT()
        {
            knmncice.ActualizarSalidas("NMNCICE");
            // The server's FaultException "Programa vacío" is expected to surface as a
            // COMException with that message.
            Assert.Equal("Programa vacío", Assert.Throws<COMException>(() => knmncice.ActualizarSalidas("")).Message);
            Assert.Equal(2, knmncice.GenerarRMT(new object[] { "RMT", 2026 }));
        }

        [Fact]
        public void EjecutaSQLProcesaYProgreso()
        {
            object salida;
            string error;
            Assert.Equal(0, knmncice.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal(new object[] { "SELECT 1" }, (object[])salida);
            // Responde treats an empty first element as no data and returns 1 with "Datos vacíos".
            Assert.Equal(1, knmncice.Procesar(new object[] { "" }, out salida, out error));
            Assert.Equal("Datos vacíos", error);
            Assert.Equal(0, knmncice.Progreso(new object[] { "NMNCICE", 50 }, out salida, out error));
            Assert.Equal(new object[] { "NMNCICE", 50 }, (object[])salida);
        }

        [Fact]
        public void LeeRegistros()
        {
            int recs;
            object parametros = DBNull.Value;
            // DBNull params reach the server as { "" }. Joining that gives "[]" and its length
            // gives recs 1. Afterwards the ref argument is expected to hold "".
            Assert.Equal("dspEmpleados: SELECT 1 []", appServer.AS_GetRecords("dspEmpleados", -1, out recs, 0, "SELECT 1", ref parametros, ref owner));
            Assert.Equal(1, recs);
            Assert.Equal("", parametros);
            parametros = 7;
            // A null CommandText concatenates as nothing, which leaves the two spaces, and the
            // scalar 7 is expected to arrive as { 7 }.
            Assert.Equal("dspEmpleados:  [7]", appServer.AS_GetRecords("dspEmpleados", -1, out recs, 0, null, ref parametros, ref owner));
            Assert.Equal("", parametros);
            parametros = new object[] { "a", "b" };
            Assert.Equal("dspEmpleados: SELECT 1 [a|b]", appServer.AS_GetRecords("dspEmpleados", -1, out recs, 0, "SELECT 1", ref parametros, ref owner));
            Assert.Equal(2, recs);
        }

        [Fact]
        public void AplicaCambios()
        {
            int errores;
            // The server returns null, which the caller is expected to receive as DBNull.Value.
            Assert.Equal(DBNull.Value, appServer.AS_ApplyUpdates("dspNomina", new byte[] { 1, 2 }, -1, out errores, ref owner));
            Assert.Equal(0, errores);
        }

        [Fact]
        public void ProveedoresParametrosFilasYDatos()
        {
            int errores;
            appServer.AS_ApplyUpdates("dspNomina", new byte[] { 1 }, -1, out errores, ref owner);
            appServer.AS_ApplyUpdates("dspEmpleados", new byte[] { 1 }, -1, out errores, ref owner);
            // Proveedor appends only names not seen before, so the names come back in the order of
            // first use within this session.
            Assert.Equal("dspNomina;dspEmpleados", appServer.AS_GetProviderNames());
            Assert.Equal("dspNomina", appServer.AS_GetParams("dspNomina", ref owner));
            Assert.Equal("fila 1", appServer.AS_RowRequest("dspNomina", "fila 1", 0, ref owner));
            Assert.Equal(2, appServer.AS_DataRequest("dspNomina", new object[] { "a", "b" }));
            // A DBNull Data argument is expected to arrive as one element, which gives a length of
            // 1.
            Assert.Equal(1, appServer.AS_DataRequest("dspNomina", DBNull.Value));
        }

        [Fact]
        public void EjecutaComandoYFallaDelServidor()
        {
            object parametros = "";
            appServer.AS_Execute("dspNomina", "UPDATE NOMINA", ref parametros, ref owner);
            Assert.Equal("Comando vacío", Assert.Throws<COMException>(() => appServer.AS_Execute("dspNomina", "", ref parametros, ref owner)).Message);
        }

        [Fact]
        public void ReconectaAlPerderLaConexion()
        {
            object salida;
            string error;
            // A reopened host starts a new session with no user, and in that session Recibe would
            // fault with "Sesión no iniciada". The expected 0 therefore depends on KNmNcice
            // reconnecting and logging in again on its own.
            host.Abort();
            host = KNmNciceServer.Program.Abre(puerto);
            Assert.Equal(0, knmncice.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal(new object[] { "SELECT 1" }, (object[])salida);

            host.Abort();
            // A second restart checks that calls made through IAppServer recover in the same way.
            host = KNmNciceServer.Program.Abre(puerto);
            int recs;
            object parametros = "x";
            Assert.Equal("dspEmpleados: SELECT 1 [x]", appServer.AS_GetRecords("dspEmpleados", -1, out recs, 0, "SELECT 1", ref parametros, ref owner));
        }

        [Fact]
        public void DisposeCierraElCanal()
        {
            knmncice.Dispose();
            object salida;
            // After Dispose, any call is expected to fail with a COMException.
            Assert.Throws<COMException>(() => knmncice.Generic(new object[] { "a" }, out salida));
        }
    }
}
