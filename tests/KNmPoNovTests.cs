using System;
using System.ServiceModel;
using KNmPoNovBD;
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
        private static int siguientePuerto = 18600;
        private readonly int puerto;
        private ServiceHost host;
        private readonly KNmPoNov kn = new KNmPoNov();

        public KNmPoNovTests()
        {
            puerto = siguientePuerto++;
            host = AppServer.AppServer.Open(puerto);
            kn.Set_Appserver("localhost:" + puerto, "KNmPoNovWCF");
        }

        public void Dispose()
        {
            host.Abort();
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
    }
}
