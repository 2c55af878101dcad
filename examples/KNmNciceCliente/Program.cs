// Example: does the COM host's part with KNmNcice: connects, logs in and makes each call.
// Arguments: server (localhost:8523), service (KNmNcice), user, password.
using System;
using System.Runtime.InteropServices;
using KNmNciceBD;

namespace KNmNciceCliente
{
    /// <summary>
    /// Runs the COM host's side against a live server, printing one line per call; the calls go
    /// through KNmNcice and then through its Midas.IAppServer interface.
    /// </summary>
    class Program
    {
        static string Texto(object valor)
        {
            // Arrays print as their elements in brackets, so { "a", 1 } gives "[a, 1]". Any other
            // value goes through Convert.ToString, which turns null into an empty string.
            return valor is object[] arr ? "[" + string.Join(", ", arr) + "]" : Convert.ToString(valor);
        }

        /// <summary>
        /// Catches only COMException, so a call that fails is printed and the calls after it still
        /// run. Any other exception type ends the program.
        /// </summary>
        static void Llama(string llamada, Func<object> accion)
        {
            try
            {
                Console.WriteLine(llamada + ": " + Texto(accion()));
            }
            catch (COMException ex)
            {
                Console.WriteLine(llamada + ": COMException " + ex.Message);
            }
        }

        static int Main(string[] args)
        {
            string servidor = args.Length > 0 ? args[0] : "localhost:8523";
            string servicio = args.Length > 1 ? args[1] : "KNmNcice";
            string usuario = args.Length > 2 ? args[2] : "";
            string clave = args.Length > 3 ? args[3] : "";

            var knmncice = new KNmNcice();
            knmncice.Set_Appserver(servidor, servicio);
            object datos;
            string error;
            int retorno = knmncice.ProgramLogin(new object[] { usuario, clave }, out datos, out error);
            Console.WriteLine("ProgramLogin: " + retorno + " " + Texto(datos) + " " + error);
            // A nonzero login code becomes the process exit code, after the component has been
            // disposed.
            if (retorno != 0)
            {
                knmncice.Dispose();
                return retorno;
            }

            // Calls that return nothing give "" to Llama, so only the call's name and a colon are
            // printed.
            Llama("AsignaEmpresa", () => { knmncice.AsignaEmpresa(new object[] { "Kactus" }); return ""; });
            Llama("BuscarFechaServidor", () => knmncice.BuscarFechaServidor());
            Llama("Generic", () => { object salida; return knmncice.Generic(new object[] { "a", 1 }, out salida) + " " + Texto(salida); });
            Llama("ActualizarSalidas", () => { knmncice.ActualizarSalidas("NMNCICE"); return ""; });
            Llama("BuscarPathProgramaArreglo", () => { object salida; knmncice.BuscarPathProgramaArreglo(new object[] { "NmNcice", "NmEmple" }, "", "U", usuario, out salida); return salida; });
            Llama("GenerarRMT", () => knmncice.GenerarRMT(new object[] { "RMT", 2026 }));
            Llama("EjecutarSQL", () => { object salida; string err; return knmncice.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out err) + " " + Texto(salida) + " " + err; });
            Llama("Procesar", () => { object salida; string err; return knmncice.Procesar(new object[] { "NOMINA" }, out salida, out err) + " " + Texto(salida) + " " + err; });
            Llama("Progreso", () => { object salida; string err; return knmncice.Progreso(new object[] { "NMNCICE", 50 }, out salida, out err) + " " + Texto(salida) + " " + err; });

            // owner is passed by ref to several AS_ calls, so whatever one call writes back into
            // it is what the next call sends.
            Midas.IAppServer appServer = knmncice;
            object owner = "";
            Llama("AS_GetRecords", () => { object parametros = DBNull.Value; int recs; object res = appServer.AS_GetRecords("dspEmpleados", -1, out recs, 0, "SELECT * FROM EMPLEADOS", ref parametros, ref owner); return res + " " + recs; });
            // DBNull is printed by name because concatenating it adds an empty string.
            Llama("AS_ApplyUpdates", () => { int errores; object res = appServer.AS_ApplyUpdates("dspNomina", new byte[] { 1, 2, 3 }, -1, out errores, ref owner); return (res is DBNull ? "DBNull" : res) + " " + errores; });
            Llama("AS_GetProviderNames", () => appServer.AS_GetProviderNames());
            Llama("AS_GetParams", () => appServer.AS_GetParams("dspEmpleados", ref owner));
            Llama("AS_RowRequest", () => appServer.AS_RowRequest("dspEmpleados", "fila 1", 0, ref owner));
            Llama("AS_DataRequest", () => appServer.AS_DataRequest("dspEmpleados", new object[] { "a", "b" }));
            Llama("AS_Execute", () => { object parametros = ""; appServer.AS_Execute("dspEmpleados", "", ref parametros, ref owner); return ""; });

            knmncice.Dispose();
            // Returns 0 even when some calls failed, because Llama reports those failures instead
            // of rethrowing them.
            return 0;
        }
    }
}
