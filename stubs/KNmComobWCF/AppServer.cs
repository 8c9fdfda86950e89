// Stand-in for the Kactus application server (WCF service IKNmComobWCF): plain answers computed from the inputs.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using KNmComobBD.ServiceReference;

namespace KNmComobWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServer : IAppServiceContract
    {
        private static readonly Dictionary<string, byte[]> g_paquetes = new Dictionary<string, byte[]>();

        public static void Main(string[] args)
        {
            Console.WriteLine("Servidor Kactus en " + Abrir(args[0]).Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Abrir(string pStPuerto)
        {
            var host = new ServiceHost(typeof(AppServer));
            host.AddServiceEndpoint(typeof(IAppServiceContract), new NetTcpBinding(SecurityMode.Transport),
                "net.tcp://localhost:" + pStPuerto + "/" + typeof(IAppServiceContract).Name);
            host.Open();
            return host;
        }

        private static void Imprimir(string pStOperacion, params object[] pArgs)
        {
            Console.WriteLine(pStOperacion + "(" + string.Join(", ", Array.ConvertAll(pArgs, Texto)) + ")");
        }

        private static string Texto(object pValor)
        {
            if (pValor is byte[])
            {
                return "byte[" + ((byte[])pValor).Length + "]";
            }
            if (pValor is object[])
            {
                return "[" + string.Join(", ", Array.ConvertAll((object[])pValor, Texto)) + "]";
            }
            return pValor == null ? "null" : pValor.ToString();
        }

        private static byte[] Paquete(string ProviderName)
        {
            lock (g_paquetes)
            {
                if (!g_paquetes.ContainsKey(ProviderName))
                {
                    throw new FaultException("Proveedor desconocido: " + ProviderName);
                }
                return g_paquetes[ProviderName];
            }
        }

        public System.Object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Imprimir("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (g_paquetes)
            {
                g_paquetes[ProviderName] = (byte[])Delta;
            }
            ErrorCount = 0;
            return null;
        }

        public System.Object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Imprimir("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            byte[] paquete = Paquete(ProviderName);
            RecsOut = paquete.Length;
            return paquete;
        }

        public System.Object AS_DataRequest(string ProviderName, object[] Data)
        {
            Imprimir("AS_DataRequest", ProviderName, Data);
            return Paquete(ProviderName);
        }

        public System.Object AS_GetProviderNames()
        {
            Imprimir("AS_GetProviderNames");
            lock (g_paquetes)
            {
                return string.Join(",", g_paquetes.Keys);
            }
        }

        public System.Object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Imprimir("AS_GetParams", ProviderName, OwnerData);
            return Paquete(ProviderName);
        }

        public System.Object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Imprimir("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Paquete(ProviderName);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Imprimir("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            OwnerData = CommandText;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Imprimir("ProgramLogin", (object)pDataIN);
            string pStUsuario = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            if (pStUsuario == "")
            {
                pDataOUT = null;
                pStError = "Usuario no informado";
                return 1;
            }
            pDataOUT = new object[] { pStUsuario };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Imprimir("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return 0;
        }

        public System.DateTime BuscarFechaServidor()
        {
            Imprimir("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Imprimir("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Imprimir("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Imprimir("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Imprimir("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Imprimir("EjecutarSQL", (object)pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }
}
