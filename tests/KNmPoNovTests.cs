using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KNmPoNovBD.Tests
{
    /// <summary>
    /// Each test opens the stand-in application server in this process on its own port and
    /// reaches it through KNmPoNov over a real net.tcp channel.
    /// </summary>
    public class KNmPoNovTests : IDisposable
    {
        /// <summary>
        /// Static because xUnit builds a new instance per test; the first instance takes 18600, the
        /// next 18601, so no test reopens a port an earlier one aborted.
        /// </summary>
        private static int siguientePuerto = 18600;
        private readonly int puerto;
        private ServiceHost host;
        private readonly KNmPoNov kn = new KNmPoNov();
        private readonly TextWriter consola = Console.Out;
        private readonly StringWriter impreso = new StringWriter();

        public KNmPoNovTests()
        {
            puerto = siguientePuerto++;
            host = AppServer.AppServer.Open(puerto);
            kn.Set_Appserver("localhost:" + puerto, "KNmPoNovWCF");
            // Redirected after the host opens, so each per-call line the in-process server prints
            // lands in impreso for the Contains checks.
            Console.SetOut(impreso);
        }

        public void Dispose()
        {
            Console.SetOut(consola);
            host.Abort();
        }

        /// <summary>
        /// Stops the stand-in and opens it again on the same port, which drops the session.
        /// </summary>
        private void Reiniciar()
        {
            host.Abort();
            host = AppServer.AppServer.Open(puerto);
        }

        private void Login(string user)
        {
            object salida;
            string error;
            Assert.Equal(0, kn.ProgramLogin(new object[] { user }, out salida, out error));
        }

        [Fact]
        public void ProgramLogin_ReturnsUserOrFailsWithoutOne()
        {
            object salida;
            string error;
            Assert.Equal(0, kn.ProgramLogin(new object[] { "ana" }, out salida, out error));
            Assert.Equal(new object[] { "ana" }, (object[])salida);

            Assert.Equal(1, kn.ProgramLogin(new object[] { "" }, out salida, out error));
            Assert.False(string.IsNullOrEmpty(error));
        }

        [Fact]
        public void Records_ApplyUpdatesThenGetRecordsRowRequestAndProviderNames()
        {
            Login("ana");
            int errores, registros;
            object owner = null;
            Assert.Equal(DBNull.Value, kn.AS_ApplyUpdates("reg", "uno", 0, out errores, ref owner));
            kn.AS_ApplyUpdates("reg", "dos", 0, out errores, ref owner);
            Assert.Equal(0, errores);

            object parametros = DBNull.Value;
            Assert.Equal("uno\ndos", kn.AS_GetRecords("reg", -1, out registros, 0, null, ref parametros, ref owner));
            Assert.Equal(2, registros);
            // A null CommandText reaches the server as "" and a DBNull Params as a one-element
            // array printed {""}; the next line expects the ref argument back as "".
            Assert.Contains("AS_GetRecords reg -1 0 \"\" {\"\"}", impreso.ToString());
            Assert.Equal("", parametros);

            parametros = new object[] { "p1", "p2" };
            // Count 1 makes the server Take(1), so only "uno" returns and RecsOut is 1.
            Assert.Equal("uno", kn.AS_GetRecords("reg", 1, out registros, 0, "q", ref parametros, ref owner));
            Assert.Equal(1, registros);
            Assert.Contains("AS_GetRecords reg 1 0 \"q\" {\"p1\",\"p2\"}", impreso.ToString());

            Assert.Contains("reg", ((string)kn.AS_GetProviderNames()).Split(','));
            // Row is a zero-based index into the provider's list, so 1 picks "dos".
            Assert.Equal("dos", kn.AS_RowRequest("reg", 1, 0, ref owner));
        }

        [Fact]
        public void DataRequestAndExecuteWithGetParams()
        {
            Login("ana");
            // A DBNull Data comes back as "", the server's comma join of what it received.
            Assert.Equal("", kn.AS_DataRequest("dat", DBNull.Value));
            Assert.Equal("a,b", kn.AS_DataRequest("dat", new object[] { "a", "b" }));

            object owner = null;
            object parametros = "x=1";
            kn.AS_Execute("dat", "UPDATE t", ref parametros, ref owner);
            Assert.Equal("x=1", kn.AS_GetParams("dat", ref owner));
        }

        [Fact]
        public void ServerCalls_GiveBackWhatTheServerComputed()
        {
            Login("ana");
            object[] entrada = { "a", "b", "c" };
            object salida;
            string error;
            Assert.Equal(0, kn.Generic(entrada, out salida));
            Assert.Equal(entrada, (object[])salida);
            Assert.Equal(0, kn.Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "" }, (object[])salida);
            Assert.Equal(0, kn.GenericMethod(entrada, out salida, out error));
            Assert.Equal(entrada, (object[])salida);
            Assert.Equal(0, kn.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal(new object[] { "SELECT 1" }, (object[])salida);
            Assert.Equal("", error);
            Assert.Equal(3, kn.GenerarRMT(entrada));
            kn.BuscarPathProgramaArreglo(entrada, "p", "t", "u", out salida);
            Assert.Equal(entrada, (object[])salida);
            Assert.InRange(kn.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void AsignaEmpresaAndActualizarSalidas_ReachTheSession()
        {
            Login("ana");
            kn.AsignaEmpresa(new object[] { "07" });
            kn.ActualizarSalidas("NOM01");
            Assert.Contains("ActualizarSalidas NOM01 (user=ana empresa=07)", impreso.ToString());
        }

        [Fact]
        public void CallBeforeLogin_IsCOMExceptionWithServerFault()
        {
            // The server's FaultException for a session without ProgramLogin surfaces as a
            // COMException that keeps the fault text.
            COMException e = Assert.Throws<COMException>(() => kn.AS_GetProviderNames());
            Assert.Contains("has not logged in", e.Message);
        }

        [Fact]
        public void DroppedLink_ReconnectsAndReplaysLoginWhereTheRuleSays()
        {
            Login("ana");
            int errores, registros;
            object owner = null, parametros = DBNull.Value, salida;
            string error;
            kn.AS_ApplyUpdates("rec", "uno", 0, out errores, ref owner);

            Reiniciar();
            Assert.Equal("uno", kn.AS_GetRecords("rec", -1, out registros, 0, null, ref parametros, ref owner));
            Reiniciar();
            Assert.Equal(DBNull.Value, kn.AS_ApplyUpdates("rec", "dos", 0, out errores, ref owner));
            Reiniciar();
            Assert.Equal(0, kn.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));

            Reiniciar();
            // Unlike the three calls above, Generic is expected to fail after a restart instead of
            // reconnecting with a replayed login.
            Assert.Throws<COMException>(() => kn.Generic(new object[] { "a" }, out salida));
        }

        [Fact]
        public void ProgramLogin_ReturnsOneWhenTheLinkIsDown()
        {
            Login("ana");
            host.Abort();
            object salida;
            string error;
            // With the host gone, ProgramLogin reports failure as 1 plus an error text instead of
            // throwing.
            Assert.Equal(1, kn.ProgramLogin(new object[] { "ana" }, out salida, out error));
            Assert.False(string.IsNullOrEmpty(error));
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            Login("ana");
            kn.Dispose();
            // After Dispose, a further call is expected to throw COMException rather than reopen
            // the channel.
            Assert.Throws<COMException>(() => kn.BuscarFechaServidor());
        }
    }
}
