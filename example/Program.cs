// Plays the desktop client: creates KNmVacxd as its CreateObject would, logs in and runs each job once.
// Arguments: host port user password company provider sql
using System;
using System.Runtime.InteropServices;
using KNmVacxdBD;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Needs all seven arguments in the order given at the top; a shorter list throws
            // IndexOutOfRangeException before anything is sent.
            string provider = args[5];
            // What the client's CreateObject("KNmVacxdBD.KNmVacxd") creates; there is no COM here.
            KNmVacxd server = new KNmVacxd();
            server.Set_Appserver(args[0], args[1]);
            object data;
            string error;
            // Every later job needs a logged-in session, so a nonzero code ends the run with exit
            // code 1.
            int code = server.ProgramLogin(new object[] { args[2], args[3] }, out data, out error);
            Console.WriteLine("ProgramLogin: " + code + " " + Show(data) + " " + error);
            if (code != 0)
                return 1;

            Run("AsignaEmpresa", () => { server.AsignaEmpresa(new object[] { args[4] }); return "ok"; });
            Run("BuscarFechaServidor", () => server.BuscarFechaServidor());
            Run("BuscarPathProgramaArreglo", () => { server.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "/p", "A", args[2], out data); return data; });
            Run("ActualizarSalidas", () => { server.ActualizarSalidas("NM001"); return "ok"; });
            Run("GenerarRMT", () => server.GenerarRMT(new object[] { args[4], DateTime.Today.Year }));
            Run("Generic", () => server.Generic(new object[] { "eco", 42, new byte[] { 1, 2 } }, out data) + " " + Show(data));
            Run("EjecutarSQL", () => server.EjecutarSQL(new object[] { args[6] }, out data, out error) + " " + Show(data) + " " + error);
            int errors;
            // One owner object goes by ref through every provider call, so whatever a call leaves
            // in it is what the next call sends.
            object owner = "";
            // Both updates share one out variable, so only the second call's error count is shown.
            Run("AS_ApplyUpdates", () => Show(server.AS_ApplyUpdates(provider, "fila 1 de " + args[2], 0, out errors, ref owner)) + " "
                + Show(server.AS_ApplyUpdates(provider, "fila 2 de " + args[2], 0, out errors, ref owner)) + ", " + errors + " errors");
            Run("AS_GetProviderNames", () => server.AS_GetProviderNames());
            object parameters = DBNull.Value;
            int recs;
            Run("AS_GetRecords", () => server.AS_GetRecords(provider, -1, out recs, 0, args[6], ref parameters, ref owner) + " (" + recs + " rows)");
            // Set only after AS_GetRecords has run, so AS_Execute sends the company and
            // AS_GetParams can give it back.
            parameters = args[4];
            Run("AS_Execute", () => { server.AS_Execute(provider, args[6], ref parameters, ref owner); return "ok"; });
            Run("AS_GetParams", () => server.AS_GetParams(provider, ref owner));
            Run("AS_RowRequest", () => server.AS_RowRequest(provider, args[2], 1, ref owner));
            Run("AS_DataRequest", () => server.AS_DataRequest(provider, new object[] { args[2], args[4] }));
            server.Dispose();
            return 0;
        }

        /// <summary>
        /// Only COMException is caught and printed, so any other exception ends the program.
        /// </summary>
        private static void Run(string call, Func<object> job)
        {
            try
            {
                Console.WriteLine(call + ": " + Show(job()));
            }
            catch (COMException e)
            {
                Console.WriteLine(call + " failed: " + e.Message);
            }
        }

        private static string Show(object value)
        {
            object[] items = value as object[];
            // Convert.ToString gives empty text for DBNull, so it is named here to tell it apart
            // from an empty string.
            if (value is DBNull)
                return "DBNull";
            return items == null ? Convert.ToString(value) : "{" + string.Join(", ", Array.ConvertAll(items, Show)) + "}";
        }
    }
}
