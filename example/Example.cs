/*
 * Runs a sample session against the application server through KNmPoNov. It points the object at
 * the given address and logs in as the given user. It then stores two records under the "clientes"
 * provider and reads them back along with the provider names and the server time. Finally it runs
 * one SQL statement and disposes the object, returning 1 when login fails and 0 otherwise.
 */
using System;
using KNmPoNovBD;

namespace Example
{
    /// <summary>
    /// Does a COM caller's part: arguments are the server's address (localhost:8523 when none)
    /// and the user.
    /// </summary>
    public static class Example
    {
        public static int Main(string[] args)
        {
            string servidor = args.Length > 0 ? args[0] : "localhost:8523";
            string usuario = args.Length > 1 ? args[1] : "";

            KNmPoNov kn = new KNmPoNov();
            kn.Set_Appserver(servidor, "KNmPoNovWCF");

            object salida;
            string error;
            int retorno = kn.ProgramLogin(new object[] { usuario }, out salida, out error);
            if (retorno != 0)
            {
                Console.WriteLine("ProgramLogin failed: " + retorno + " " + error);
                kn.Dispose();
                return 1;
            }
            Console.WriteLine("ProgramLogin: " + string.Join(",", (object[])salida));

            int errores;
            object owner = null;
            foreach (string registro in new[] { "Ana;Bogotá", "Luis;Cali" })
            {
                object resultado = kn.AS_ApplyUpdates("clientes", registro, 0, out errores, ref owner);
                Console.WriteLine("AS_ApplyUpdates: " + (resultado is DBNull ? "DBNull" : resultado) + ", errors " + errores);
            }

            int registros;
            object parametros = DBNull.Value;
            object datos = kn.AS_GetRecords("clientes", -1, out registros, 0, null, ref parametros, ref owner);
            Console.WriteLine("AS_GetRecords: " + registros + " records\n" + datos);
            Console.WriteLine("AS_GetProviderNames: " + kn.AS_GetProviderNames());
            Console.WriteLine("BuscarFechaServidor: " + kn.BuscarFechaServidor());

            retorno = kn.EjecutarSQL(new object[] { "SELECT * FROM clientes" }, out salida, out error);
            Console.WriteLine("EjecutarSQL: " + retorno + " " + string.Join(",", (object[])salida) + " " + error);

            kn.Dispose();
            return 0;
        }
    }
}
