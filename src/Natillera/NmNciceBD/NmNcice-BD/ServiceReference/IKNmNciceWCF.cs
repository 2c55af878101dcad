namespace KNmNciceBD.ServiceReference
{
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKNmNciceWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IKNmNciceWCF
    {
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNciceWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmNciceWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNciceWCF/AS_GetRecords", ReplyAction="http://kactus/IKNmNciceWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmNciceWCF/AS_DataRequest", ReplyAction = "http://kactus/IKNmNciceWCF/AS_DataRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNciceWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmNciceWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmNciceWCF/AS_GetParams", ReplyAction = "http://kactus/IKNmNciceWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNciceWCF/AS_RowRequest", ReplyAction="http://kactus/IKNmNciceWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNciceWCF/AS_Execute", ReplyAction="http://kactus/IKNmNciceWCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNciceWCF/ProgramLogin", ReplyAction="http://kactus/IKNmNciceWCF/ProgramLoginResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmNciceWCF/Generic", ReplyAction = "http://kactus/IKNmNciceWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNciceWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKNmNciceWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNciceWCF/ActualizarSalidas", ReplyAction="http://kactus/IKNmNciceWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNciceWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKNmNciceWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNciceWCF/GenerarRMT", ReplyAction="http://kactus/IKNmNciceWCF/GenerarRMTResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmNciceWCF/AsignaEmpresa", ReplyAction = "http://kactus/IKNmNciceWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNciceWCF/EjecutarSQL", ReplyAction="http://kactus/IKNmNciceWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNciceWCF/Procesar", ReplyAction="http://kactus/IKNmNciceWCF/ProcesarResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError);
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNciceWCF/Progreso", ReplyAction="http://kactus/IKNmNciceWCF/ProgresoResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError);
    }
}
