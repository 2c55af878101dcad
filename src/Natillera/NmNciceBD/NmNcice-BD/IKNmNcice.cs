/*
 * Declares the COM-visible contract, under a fixed GUID, through which COM clients call the remote
 * operations; arguments travel as untyped objects, which the implementing class casts or wraps
 * into object arrays.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmNciceBD
{
    [ComVisible(true)]
    [Guid("D4F37AC6-DDA2-4DF7-A3C7-E411C6291477")]
    public interface IKNmNcice
    {
        /// <summary>
        /// The implementing class must have this called first, because it creates the channel that
        /// all other members use.
        /// </summary>
        void Set_Appserver(string pStServidor, string pStServicio);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int Procesar(object pDataIn, out object pDataOut, out string pStError);
        int Progreso(object pDataIn, out object pDataOut, out string pStError);
    }
}
