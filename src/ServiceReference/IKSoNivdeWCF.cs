namespace KSoNivdeBD.ServiceReference {
    
    
    /// <summary>
    /// Representa la interfaz del servicio
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKSoNivdeWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IKSoNivdeWCF {
        
        /// <summary>
        /// La operación contrato AS_ApplyUpdates
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoNivdeWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKSoNivdeWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);

        /// <summary>
        /// La operación contrato AS_GetRecords
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoNivdeWCF/AS_GetRecords", ReplyAction="http://kactus/IKSoNivdeWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);

        /// <summary>
        /// La operación contrato AS_DataRequest
        /// </summary>
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoNivdeWCF/AS_DataRequest", ReplyAction="http://kactus/IKSoNivdeWCF/AS_DataRequestResponse")]
        object AS_DataRequest(string ProviderName, object[] Data);

        /// <summary>
        /// La operación contrato AS_GetProviderNames
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoNivdeWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKSoNivdeWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();

        /// <summary>
        /// La operación contrato AS_GetParams
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoNivdeWCF/AS_GetParams", ReplyAction="http://kactus/IKSoNivdeWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);

        /// <summary>
        /// La operación contrato AS_RowRequest
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoNivdeWCF/AS_RowRequest", ReplyAction="http://kactus/IKSoNivdeWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);

        /// <summary>
        /// La operación contrato AS_Execute
        /// </summary>
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoNivdeWCF/AS_Execute", ReplyAction="http://kactus/IKSoNivdeWCF/AS_ExecuteResponse")]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);

        /// <summary>
        /// La operación contrato ProgramLogin
        /// </summary>
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoNivdeWCF/ProgramLogin", ReplyAction="http://kactus/IKSoNivdeWCF/ProgramLoginResponse")]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);

        /// <summary>
        /// La operación contrato Generic
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoNivdeWCF/Generic", ReplyAction="http://kactus/IKSoNivdeWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoNivdeWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKSoNivdeWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoNivdeWCF/ActualizarSalidas", ReplyAction="http://kactus/IKSoNivdeWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);

        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoNivdeWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKSoNivdeWCF/BuscarPathProgramaArregloResponse")]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);

        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoNivdeWCF/GenerarRMT", ReplyAction="http://kactus/IKSoNivdeWCF/GenerarRMTResponse")]
        int GenerarRMT(object[] pDataIN);

        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoNivdeWCF/AsignaEmpresa", ReplyAction="http://kactus/IKSoNivdeWCF/AsignaEmpresaResponse")]
        void AsignaEmpresa(object[] pDataIN);

        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoNivdeWCF/EjecutarSQL", ReplyAction="http://kactus/IKSoNivdeWCF/EjecutarSQLResponse")]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}
