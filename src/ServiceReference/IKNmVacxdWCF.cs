using System;
using System.ServiceModel;

namespace KNmVacxdBD.ServiceReference
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "http://kactus", ConfigurationName = "ServiceReference.IKNmVacxdWCF", SessionMode = SessionMode.Required)]
    public interface IKNmVacxdWCF
    {

        [OperationContract(Action = "http://kactus/IKNmVacxdWCF/AS_ApplyUpdates", ReplyAction = "http://kactus/IKNmVacxdWCF/AS_ApplyUpdatesResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);

        [OperationContract(Action = "http://kactus/IKNmVacxdWCF/AS_GetRecords", ReplyAction = "http://kactus/IKNmVacxdWCF/AS_GetRecordsResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);

        [OperationContract(Action = "http://kactus/IKNmVacxdWCF/AS_DataRequest", ReplyAction = "http://kactus/IKNmVacxdWCF/AS_DataRequestResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);

        [OperationContract(Action = "http://kactus/IKNmVacxdWCF/AS_GetProviderNames", ReplyAction = "http://kactus/IKNmVacxdWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();

        [OperationContract(Action = "http://kactus/IKNmVacxdWCF/AS_GetParams", ReplyAction = "http://kactus/IKNmVacxdWCF/AS_GetParamsResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);

        [OperationContract(Action = "http://kactus/IKNmVacxdWCF/AS_RowRequest", ReplyAction = "http://kactus/IKNmVacxdWCF/AS_RowRequestResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);

        [OperationContract(Action = "http://kactus/IKNmVacxdWCF/AS_Execute", ReplyAction = "http://kactus/IKNmVacxdWCF/AS_ExecuteResponse")]
        [ServiceKnownType(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);

        [OperationContract(Action = "http://kactus/IKNmVacxdWCF/ProgramLogin", ReplyAction = "http://kactus/IKNmVacxdWCF/ProgramLoginResponse")]
        [ServiceKnownType(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [OperationContract(Action = "http://kactus/IKNmVacxdWCF/Generic", ReplyAction = "http://kactus/IKNmVacxdWCF/GenericResponse")]
        [ServiceKnownType(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);

        [OperationContract(Action = "http://kactus/IKNmVacxdWCF/BuscarFechaServidor", ReplyAction = "http://kactus/IKNmVacxdWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();

        [OperationContract(Action = "http://kactus/IKNmVacxdWCF/ActualizarSalidas", ReplyAction = "http://kactus/IKNmVacxdWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);

        [OperationContract(Action = "http://kactus/IKNmVacxdWCF/BuscarPathProgramaArreglo", ReplyAction = "http://kactus/IKNmVacxdWCF/BuscarPathProgramaArregloResponse")]
        [ServiceKnownType(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);

        [OperationContract(Action = "http://kactus/IKNmVacxdWCF/GenerarRMT", ReplyAction = "http://kactus/IKNmVacxdWCF/GenerarRMTResponse")]
        [ServiceKnownType(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);

        [OperationContract(Action = "http://kactus/IKNmVacxdWCF/AsignaEmpresa", ReplyAction = "http://kactus/IKNmVacxdWCF/AsignaEmpresaResponse")]
        [ServiceKnownType(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);

        [OperationContract(Action = "http://kactus/IKNmVacxdWCF/EjecutarSQL", ReplyAction = "http://kactus/IKNmVacxdWCF/EjecutarSQLResponse")]
        [ServiceKnownType(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}
