namespace KNmPoNovBD.ServiceReference
{
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContract(Namespace = "http://kactus", ConfigurationName = "ServiceReference.IKNmPoNovWCF", SessionMode = System.ServiceModel.SessionMode.Required)]
    public interface IKNmPoNovWCF
    {
        [System.ServiceModel.OperationContract(Action = "http://kactus/IKNmPoNovWCF/AS_ApplyUpdates", ReplyAction = "http://kactus/IKNmPoNovWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);

        [System.ServiceModel.OperationContract(Action = "http://kactus/IKNmPoNovWCF/AS_GetRecords", ReplyAction = "http://kactus/IKNmPoNovWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);

        [System.ServiceModel.OperationContract(Action = "http://kactus/IKNmPoNovWCF/AS_DataRequest", ReplyAction = "http://kactus/IKNmPoNovWCF/AS_DataRequestResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);

        [System.ServiceModel.OperationContract(Action = "http://kactus/IKNmPoNovWCF/AS_GetProviderNames", ReplyAction = "http://kactus/IKNmPoNovWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();

        [System.ServiceModel.OperationContract(Action = "http://kactus/IKNmPoNovWCF/AS_GetParams", ReplyAction = "http://kactus/IKNmPoNovWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);

        [System.ServiceModel.OperationContract(Action = "http://kactus/IKNmPoNovWCF/AS_RowRequest", ReplyAction = "http://kactus/IKNmPoNovWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);

        [System.ServiceModel.OperationContract(Action = "http://kactus/IKNmPoNovWCF/AS_Execute", ReplyAction = "http://kactus/IKNmPoNovWCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);

        [System.ServiceModel.OperationContract(Action = "http://kactus/IKNmPoNovWCF/ProgramLogin", ReplyAction = "http://kactus/IKNmPoNovWCF/ProgramLoginResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [System.ServiceModel.OperationContract(Action = "http://kactus/IKNmPoNovWCF/Generic", ReplyAction = "http://kactus/IKNmPoNovWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);

        [System.ServiceModel.OperationContract(Action = "http://kactus/IKNmPoNovWCF/BuscarFechaServidor", ReplyAction = "http://kactus/IKNmPoNovWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();

        [System.ServiceModel.OperationContract(Action = "http://kactus/IKNmPoNovWCF/ActualizarSalidas", ReplyAction = "http://kactus/IKNmPoNovWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);

        [System.ServiceModel.OperationContract(Action = "http://kactus/IKNmPoNovWCF/BuscarPathProgramaArreglo", ReplyAction = "http://kactus/IKNmPoNovWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);

        [System.ServiceModel.OperationContract(Action = "http://kactus/IKNmPoNovWCF/GenerarRMT", ReplyAction = "http://kactus/IKNmPoNovWCF/GenerarRMTResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);

        [System.ServiceModel.OperationContract(Action = "http://kactus/IKNmPoNovWCF/AsignaEmpresa", ReplyAction = "http://kactus/IKNmPoNovWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);

        [System.ServiceModel.OperationContract(Action = "http://kactus/IKNmPoNovWCF/EjecutarSQL", ReplyAction = "http://kactus/IKNmPoNovWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [System.ServiceModel.OperationContract(Action = "http://kactus/IKNmPoNovWCF/GenericMethod", ReplyAction = "http://kactus/IKNmPoNovWCF/GenericMethodResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int GenericMethod(object[] pDataIn, out object[] pDataOut, out string pStError);
    }
}
