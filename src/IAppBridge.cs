using System;
using System.Runtime.InteropServices;

namespace KNmVacxdBD
{
	/// <summary>
	/// The Guid and member order form the COM contract with the desktop client; reordering or
	/// renaming members breaks clients already built against it.
	/// </summary>
	[ComVisible(true)]
    [Guid("EC5384B2-4F29-48A0-94FA-1D9FAB4C41BC")]
    public interface IAppBridge
    {
        /// <summary>
        /// Must be called before any other member, because every call goes through the channel
        /// created here. valueA is the application server's host and valueB its port; the names
        /// are part of the COM contract.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
