// Stand-in for the Kactus application server: each call of IKNmNciceWCF is written
// to the console, and its answer is made from what the call received.
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using KNmNciceBD.ServiceReference;

namespace KNmNciceServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmNciceService : IKNmNciceWCF
    {
        private string usuario;
        private string empresa = "";
        private List<string> proveedores = new List<string>();

        private static string Texto(object valor)
        {
            return valor is object[] arr ? "[" + string.Join(", ", arr) + "]" : Convert.ToString(valor);
        }

        private static void Escribe(string llamada, params object[] datos)
        {
            Console.WriteLine(llamada + ": " + string.Join(" ", Array.ConvertAll(datos, Texto)));
        }

        private void Recibe(string llamada, params object[] datos)
        {
            Escribe(llamada, datos);
            if (usuario == null)
            {
                throw new FaultException("Sesión no iniciada");
            }
        }

        private void Proveedor(string ProviderName)
        {
            if (!proveedores.Contains(ProviderName))
            {
                proveedores.Add(ProviderName);
            }
        }

        private static int Responde(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            if (pDataIN == null || pDataIN.Length == 0 || Convert.ToString(pDataIN[0]) == "")
            {
                pDataOUT = new object[0];
                pStError = "Datos vacíos";
                return 1;
            }
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Escribe("ProgramLogin", pDataIN);
            string usu = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            string clave = pDataIN != null && pDataIN.Length > 1 ? Convert.ToString(pDataIN[1]) : "";
            if (usu == "" || clave == "")
            {
                pDataOUT = new object[0];
                pStError = "Usuario o clave no válidos";
                return 1;
            }
            usuario = usu;
            pDataOUT = new object[] { usuario, DateTime.Now };
            pStError = "";
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            Escribe("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Recibe("AsignaEmpresa", pDataIN);
            empresa = Convert.ToString(pDataIN[0]);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Recibe("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Recibe("ActualizarSalidas", pStCodProg);
            if (string.IsNullOrEmpty(pStCodProg))
            {
                throw new FaultException("Programa vacío");
            }
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Recibe("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = new object[pArrPrograma.Length];
            for (int i = 0; i < pArrPrograma.Length; i++)
            {
                pDataOUT[i] = Path.Combine(empresa, pArrPrograma[i] + ".exe");
            }
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Recibe("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Recibe("EjecutarSQL", pDataIN);
            return Responde(pDataIN, out pDataOUT, out pStError);
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Recibe("Procesar", pDataIn);
            return Responde(pDataIn, out pDataOut, out pStError);
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Recibe("Progreso", pDataIn);
            return Responde(pDataIn, out pDataOut, out pStError);
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Recibe("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            Proveedor(ProviderName);
            RecsOut = Params.Length;
            return ProviderName + ": " + CommandText + " [" + string.Join("|", Params) + "]";
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Recibe("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            Proveedor(ProviderName);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetProviderNames()
        {
            Recibe("AS_GetProviderNames");
            return string.Join(";", proveedores);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Recibe("AS_GetParams", ProviderName, OwnerData);
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Recibe("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Recibe("AS_DataRequest", ProviderName, Data);
            return Data.Length;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Recibe("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            if (string.IsNullOrEmpty(CommandText))
            {
                throw new FaultException("Comando vacío");
            }
        }
    }
}
