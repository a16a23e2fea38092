// Stand-in for the back end that KGnLoadX talks to over WCF (a database application server,
// which is not rebuilt here). It serves IKGnLoadXWCF on net.tcp, keeps its data in memory
// and computes every answer from what it was sent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KGnLoadXBD.ServiceReference;

namespace BackEnd
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class BackEndService : IKGnLoadXWCF
    {
        static readonly Dictionary<string, List<byte[]>> Packets = new Dictionary<string, List<byte[]>>();
        static readonly Dictionary<string, object> Params = new Dictionary<string, object>();
        public static readonly List<string> Salidas = new List<string>();

        string user;
        string company;

        void LoggedIn()
        {
            if (user == null) throw new FaultException("Debe iniciar sesión primero");
        }

        List<byte[]> Provider(string ProviderName)
        {
            LoggedIn();
            lock (Packets)
            {
                List<byte[]> packets;
                if (!Packets.TryGetValue(ProviderName, out packets))
                    throw new FaultException("Proveedor desconocido: " + ProviderName);
                return packets;
            }
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            LoggedIn();
            lock (Packets)
            {
                if (!Packets.ContainsKey(ProviderName)) Packets[ProviderName] = new List<byte[]>();
                Packets[ProviderName].Add((byte[])Delta);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            List<byte[]> packets = Provider(ProviderName);
            lock (Packets)
            {
                byte[][] records = (Count == -1 ? packets : packets.Take(Count)).ToArray();
                RecsOut = records.Length;
                return records.SelectMany(r => r).ToArray();
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            LoggedIn();
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            LoggedIn();
            lock (Packets) return string.Join(",", Packets.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            LoggedIn();
            lock (Params) return Params.ContainsKey(ProviderName) ? Params[ProviderName] : null;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            List<byte[]> packets = Provider(ProviderName);
            lock (Packets) return packets[Convert.ToInt32(Row)];
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            LoggedIn();
            lock (BackEndService.Params) BackEndService.Params[ProviderName] = Params;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string login = pDataIN[0] as string, password = pDataIN[1] as string;
            if (string.IsNullOrEmpty(login) || string.IsNullOrEmpty(password))
            {
                pDataOUT = new object[0];
                pStError = "Usuario o clave vacíos";
                return 1;
            }
            user = login;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            LoggedIn();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            LoggedIn();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            LoggedIn();
            lock (Salidas) Salidas.Add(pStCodProg);
            Console.WriteLine("Salida del programa " + pStCodProg + " (" + user + ")");
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            LoggedIn();
            pDataOUT = pArrPrograma.Select(p => (object)(company + "/" + p)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            LoggedIn();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            LoggedIn();
            company = (string)pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            LoggedIn();
            if (string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pDataOUT = new object[0];
                pStError = "Sentencia SQL vacía";
                return 1;
            }
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }

    public static class Program
    {
        public static ServiceHost Start(int port)
        {
            ServiceHost host = new ServiceHost(typeof(BackEndService));
            host.AddServiceEndpoint(typeof(IKGnLoadXWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/" + typeof(IKGnLoadXWCF).Name);
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
            ServiceHost host = Start(port);
            Console.WriteLine("Escuchando en " + host.Description.Endpoints[0].Address);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
