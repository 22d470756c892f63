// Stand-in for the application server, which can't be had here: it hosts IKNmVacxdWCF on
// net.tcp and answers every call from what the calls send, kept in memory. No database.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmVacxdBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServer : IKNmVacxdWCF
    {
        // Providers are the server's, shared by all sessions; the user and company are the session's.
        private static readonly Dictionary<string, List<object>> Rows = new Dictionary<string, List<object>>();
        private static readonly Dictionary<string, object> ExecutedParams = new Dictionary<string, object>();
        private string user;
        private string company;

        public static void Main(string[] args)
        {
            ServiceHost host = Open(args.Length > 0 ? int.Parse(args[0]) : 8523);
            Console.WriteLine("Listening on " + host.BaseAddresses[0] + "KNmVacxdWCF");
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Open(int port)
        {
            ServiceHost host = new ServiceHost(typeof(AppServer), new Uri("net.tcp://localhost:" + port + "/"));
            host.AddServiceEndpoint(typeof(IKNmVacxdWCF), new NetTcpBinding(SecurityMode.None), "KNmVacxdWCF");
            host.Open();
            return host;
        }

        private static void Log(string call, params object[] args)
        {
            Console.WriteLine(call + "(" + string.Join(", ", args.Select(Show)) + ")");
        }

        private static string Show(object value)
        {
            object[] items = value as object[];
            return items == null ? Convert.ToString(value) : "{" + string.Join(", ", items.Select(Show)) + "}";
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Log("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (Rows)
            {
                if (!Rows.ContainsKey(ProviderName))
                    Rows[ProviderName] = new List<object>();
                Rows[ProviderName].Add(Delta);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Log("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            List<object> rows;
            lock (Rows)
            {
                if (!Rows.TryGetValue(ProviderName, out rows))
                    throw new FaultException("El proveedor " + ProviderName + " no tiene registros");
                rows = Count == -1 ? rows.ToList() : rows.Take(Count).ToList();
            }
            RecsOut = rows.Count;
            return string.Join("\n", rows);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Log("AS_DataRequest", ProviderName, Data);
            return string.Join(";", Data);
        }

        public object AS_GetProviderNames()
        {
            Log("AS_GetProviderNames");
            lock (Rows)
                return string.Join(";", Rows.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Log("AS_GetParams", ProviderName, OwnerData);
            object kept;
            lock (ExecutedParams)
                ExecutedParams.TryGetValue(ProviderName, out kept);
            return kept;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Log("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Log("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            lock (ExecutedParams)
                ExecutedParams[ProviderName] = Params;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("ProgramLogin", pDataIN);
            pDataOUT = null;
            pStError = "";
            string name = Convert.ToString(pDataIN[0]);
            if (name == "")
            {
                pStError = "Usuario no valido";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Log("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Log("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Log("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Log("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(code => (object)string.Format("/{0}/{1}/{2}.exe {3}", pStTipUsua, pStCodUsua, code, pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Log("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Log("AsignaEmpresa", pDataIN);
            company = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("EjecutarSQL", pDataIN);
            pDataOUT = null;
            pStError = "";
            string sql = Convert.ToString(pDataIN[0]);
            if (sql == "")
            {
                pStError = "Sentencia SQL vacia";
                return 1;
            }
            pDataOUT = new object[] { sql, user, company };
            return 0;
        }
    }
}
