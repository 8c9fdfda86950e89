/*
 * Declares the COM-visible contract, fixed by its Guid, that COM clients use to set the service
 * host and port, log in, and call the remote operations. Most payloads are typed Object so that
 * COM clients can pass arrays or DBNull.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmComobBD
{
    [Guid("49AC4AAF-C403-4259-A39E-11DE7B25321E"),
    ComVisible(true)]
    public interface IKNmComob
    {
        void Set_Appserver(string pStServidor, string pStPuerto);

        int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError);
        int Generic(Object pDataIN, out Object pDataOUT);

        System.DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua,
                           out Object pDataOUT);
        int GenerarRMT(Object pDataIN);

        void AsignaEmpresa(Object pDataIN);

        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError); 
    }
}
