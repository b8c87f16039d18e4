// Stand-in for the application server, a whole host program that can't be had here. It serves
// IKNmPoNovWCF over net.tcp with a per-session login and an in-memory store of providers, prints
// one line per call, and has no database.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmPoNovBD.ServiceReference;

namespace AppServer
{
    /// <summary>
    /// One instance per session: it remembers the session's user and company.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServer : IKNmPoNovWCF
    {
        // Shared by all sessions, so that data outlives a reconnect.
        private static readonly Dictionary<string, List<string>> Records = new Dictionary<string, List<string>>();
        private static readonly Dictionary<string, object> ProviderParams = new Dictionary<string, object>();

        private string usuario;
        private string empresa;

        /// <summary>
        /// Starts the stand-in on the port given as first argument (8523 when none) until its
        /// process is ended.
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8523;
            Open(port);
            Console.WriteLine("AppServer listening on net.tcp://localhost:" + port + "/KNmPoNovWCF");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Opens the host at net.tcp://localhost:port/KNmPoNovWCF.
        /// </summary>
        public static ServiceHost Open(int port)
        {
            ServiceHost host = new ServiceHost(typeof(AppServer));
            host.AddServiceEndpoint(typeof(IKNmPoNovWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/KNmPoNovWCF");
            host.Open();
            return host;
        }

        private void Recibido(string operacion, params object[] entradas)
        {
            Console.WriteLine(operacion + " " + string.Join(" ", entradas) + " (user=" + usuario + " empresa=" + empresa + ")");
            if (usuario == null)
            {
                throw new FaultException(operacion + ": the session has not logged in (ProgramLogin)");
            }
        }

        private static List<string> Registros(string provider)
        {
            List<string> lista;
            if (!Records.TryGetValue(provider, out lista))
            {
                lista = new List<string>();
                Records[provider] = lista;
            }
            return lista;
        }

        private static string Lista(object[] valores)
        {
            return valores == null ? "null" : "{" + string.Join(",", valores.Select(v => "\"" + v + "\"")) + "}";
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string user = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] as string : null;
            Console.WriteLine("ProgramLogin user=" + user);
            pDataOUT = new object[0];
            if (string.IsNullOrEmpty(user))
            {
                pStError = "ProgramLogin: no user given";
                return 1;
            }
            usuario = user;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Recibido("AS_ApplyUpdates", ProviderName, Delta, MaxErrors);
            lock (Records)
            {
                Registros(ProviderName).Add(Convert.ToString(Delta));
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Recibido("AS_GetRecords", ProviderName, Count, Options, "\"" + CommandText + "\"", Lista(Params));
            lock (Records)
            {
                List<string> lista = Registros(ProviderName);
                List<string> salida = Count == -1 ? lista : lista.Take(Count).ToList();
                RecsOut = salida.Count;
                return string.Join("\n", salida);
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Recibido("AS_DataRequest", ProviderName, Lista(Data));
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Recibido("AS_GetProviderNames");
            lock (Records)
            {
                return string.Join(",", Records.Keys);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Recibido("AS_GetParams", ProviderName);
            lock (Records)
            {
                object valor;
                return ProviderParams.TryGetValue(ProviderName, out valor) ? valor : null;
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Recibido("AS_RowRequest", ProviderName, Row, RequestType);
            lock (Records)
            {
                return Registros(ProviderName)[Convert.ToInt32(Row)];
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Recibido("AS_Execute", ProviderName, "\"" + CommandText + "\"", Params);
            lock (Records)
            {
                ProviderParams[ProviderName] = Params;
            }
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Recibido("Generic", Lista(pDataIN));
            pDataOUT = pDataIN;
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            Recibido("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Recibido("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Recibido("BuscarPathProgramaArreglo", Lista(pArrPrograma), pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Recibido("GenerarRMT", Lista(pDataIN));
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Recibido("AsignaEmpresa", Lista(pDataIN));
            empresa = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Recibido("EjecutarSQL", Lista(pDataIN));
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public int GenericMethod(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Recibido("GenericMethod", Lista(pDataIn));
            pDataOut = pDataIn;
            pStError = "";
            return 0;
        }
    }
}
